/*
 * Pops up a small notice showing a tuning profile's picture and name, plays a show animation, then
 * hides itself when that animation ends. The constructor sizes and places the window near the
 * bottom-right of the primary screen and wires the hide-on-completion handler. Setting
 * CurrentImagePath always refreshes and replays the popup, and setting CurrentProfileStatus to
 * false does too. Both replays read the status, name and image-path fields as they stand at that
 * moment, so set the status and name before the image path. CurrentProfileName also pushes the
 * name into the main window's mode text.
 */
using System;
using System.ServiceProcess;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace Dragon_Center.Controls.TuneMgr.TuneMarSubControl

{
    /// <summary>
    /// ProfileChangeWindow.xaml 的互動邏輯
    /// </summary>
    public partial class ProfileChangeWindow : Window
    {        
        Storyboard startStoryboard, closeStoryboard;

        private string imagePath;
        private bool isProfileStatus;
        public ProfileChangeWindow()
        {
            
            InitializeComponent();
            SizeChange();   //MUF-0206
            startStoryboard = this.FindResource("Storyboard_Show") as Storyboard;
            closeStoryboard = this.FindResource("Storyboard_Close") as Storyboard;
            // Because the show animation's completion hides the window, each replay leaves the
            // popup visible only for the length of that animation.
            startStoryboard.Completed += new EventHandler(startStoryboard_Completed);

        }
        /// <summary>
        /// 被傳出的CurrenImagrPath
        /// </summary>
        /// <returns></returns>
        private string currentImagePath;
        public string CurrentImagePath
        {

            get
            {
                 return currentImagePath;
            }
            set
            {
                currentImagePath = value;
                start_Storyboard();
            }
        }
        /// <summary>
        /// 被傳出的CurrentProfileStatus
        /// </summary>
        /// <returns></returns>
        private bool currentProfileStatus;
        public bool CurrentProfileStatus
        {
            get
            {
                return currentProfileStatus;
            }
            set
            {
                currentProfileStatus = value;
                if (value == false)
                {
                    start_Storyboard();
                }
            }
        }
        /// <summary>
        /// 被傳出的CurrentProfileName
        /// </summary>
        /// <returns></returns>
        private string currentProfileName;
        public string CurrentProfileName
        {
            get
            {
                return currentProfileName;
            }

            set
            {
                currentProfileName = value;
                // The cast requires the application's main window to be a MainWindow; any other
                // window type throws here.
                MainWindow main = (MainWindow)Application.Current.MainWindow;
                main.currentMode_TB.Text = value;
                // Lets the main window update its title image after the mode text changes.
                main.TitleImage();
            }
        }

        private void start_Storyboard()
        {
            //判斷設定值
            if (currentProfileStatus==false)
            {
                // A false status shows the current-profile marker; true hides it while keeping its
                // layout space.
                this.___PELRAVEL_Command_Center_component_Images_tune_ic_current_png.Visibility = Visibility.Visible;
            }
            else
            {
                this.___PELRAVEL_Command_Center_component_Images_tune_ic_current_png.Visibility = Visibility.Hidden;
            }

            ProfileName.Text = currentProfileName;
            uxPofileImageEllipse.Fill = new ImageBrush
            {
                ImageSource = new BitmapImage(new Uri(currentImagePath,UriKind.Absolute))

            };
            ProfileName.Text = currentProfileName;

            // Stopping first makes Begin restart from the first frame even if the animation is
            // still running.
            startStoryboard.Stop();
            startStoryboard.Begin();
        }

        // Storyboard Complete()
        private void closeStoryboard_Completed(object sender, EventArgs e)
        {
            // Hides rather than closes, so the same window instance can be shown again.
            this.Hide();
        }
        //MUF-0206 added for sizechange
        private void SizeChange()
        {
            double factorX, factorY, physicalScreenHeight, physicalScreenWidth;
            double logicalScreenHeight, logicalScreenWidth;
            double widthRatio, heightRatio;

            physicalScreenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            physicalScreenHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            logicalScreenWidth = SystemParameters.PrimaryScreenWidth;
            logicalScreenHeight = SystemParameters.PrimaryScreenHeight;

            widthRatio = physicalScreenWidth / logicalScreenWidth;
            heightRatio = physicalScreenHeight / logicalScreenHeight;

            // The physical terms cancel, so width is 252 × logical width / 1920: a 3840-pixel
            // screen at 200% scaling (1920 logical) gives 252.
            this.Width = 252 * (physicalScreenWidth / 1920) / widthRatio;
            this.Height = 216 * (physicalScreenHeight / 1080) / heightRatio;

            // With 1920 logical width and 252 width, Left is 1638, leaving a 30-unit right margin;
            // Top on a 1080-high screen is 750.
            this.Left = logicalScreenWidth - this.Width - 30;
            this.Top = logicalScreenHeight - 330; 
        }
 // Storyboard Complete()
        private void startStoryboard_Completed(object sender, EventArgs e)
        {
            this.Hide();
        }

 
    }
}
