/*
 * Shows a small window reporting the webcam state. Setting WebCame_Status makes one of two icons
 * visible and starts the ShowOSD_SB storyboard, and isRunStoryboard stays true until the keyframe
 * animation completes. SizeChange sizes the window and centres it horizontally near the bottom of
 * the primary screen, at construction and again on every system preference change.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace Dragon_Center.Controls.TuneMgr.TuneMarSubControl
{
    /// <summary>
    /// FnKeyOSD.xaml 的互動邏輯
    /// </summary>
    public partial class OSD_FnKey : Window
    {
        public Boolean isRunStoryboard = false;
        private Storyboard sbShow = new Storyboard();

        public OSD_FnKey()
        {
            InitializeComponent();
            sbShow = FindResource("ShowOSD_SB") as Storyboard;
            Microsoft.Win32.SystemEvents.UserPreferenceChanged += new Microsoft.Win32.UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);
            SizeChange();
        }

        private bool webCame_Status;
        public bool WebCame_Status
        {
            get
            {
                return this.webCame_Status;
            }
            set
            {
                this.isRunStoryboard = true;
                this.webCame_Status = value;
                // False makes webCam_on visible and true makes webCam_off visible, so exactly one
                // of the two icons is shown.
                if (value == false)
                {
                    this.webCam_off.Visibility = Visibility.Collapsed;
                    this.webCam_on.Visibility = Visibility.Visible;
                }
                else
                {
                    this.webCam_off.Visibility = Visibility.Visible;
                    this.webCam_on.Visibility = Visibility.Collapsed;
                }

                // Begin restarts the storyboard if it is already running, so each assignment
                // replays the display.
                this.sbShow.Begin();
            }
        }
        void SystemEvents_UserPreferenceChanged(Object sender, Microsoft.Win32.UserPreferenceChangedEventArgs e)
        {
            SizeChange();

        }
        private void SizeChange()
        {
            double endingX, endingY, DefaultX, DefaultY, ScaleX, ScaleY;
            endingX = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            endingY = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            DefaultX = SystemParameters.PrimaryScreenWidth;
            DefaultY = SystemParameters.PrimaryScreenHeight;
            // The screen-bounds value cancels out, leaving Width = 140 × PrimaryScreenWidth /
            // 1920: a width of 1536 gives 112 and 1920 gives 140. Height works the same way from
            // 135 and 1080.
            ScaleX = endingX / DefaultX;
            ScaleY = endingY / DefaultY;
            this.Width = 140 * (endingX / 1920) / ScaleX;
            this.Height = 135 * (endingY / 1080) / ScaleY;
            this.Left = (DefaultX - this.Width) / 2;
            // Puts the top edge 1.77 heights above the screen bottom, which leaves a gap of 0.77
            // heights under the window; at a height of 1080 this gives 1080 − 238.95 = 841.05.
            this.Top = DefaultY - (this.Height * 1.77);

        }

        private void DoubleAnimationUsingKeyFrames_Completed(object sender, EventArgs e)
        {
            this.isRunStoryboard = false;
        }
    }
}
