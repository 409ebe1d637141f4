/*
 * A notice window that shows one of five status panels and sizes itself to the primary screen.
 * Setting M_VR_Status shows the window, makes only the matching grid visible and starts an
 * animation. The constructor fetches the two storyboards that setter uses, so the setter relies on
 * construction having completed. SizeChange runs once, at construction, to place the window near
 * the top-right corner.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Dragon_Center.Controls;

namespace Dragon_Center.Controls.TuneMgr.TuneMarSubControl
{
    /// <summary>
    /// VR_Notice_Window.xaml 的互動邏輯
    /// </summary>
    public partial class VR_Notice_Window : Window
    {
        /// <summary>
        /// Backing field for M_VR_Status; it is written only by that setter.
        /// </summary>
        private VR_Status m_VR_Status;
        /// <summary>
        /// Entrance animation shared by every status except None.
        /// </summary>
        private Storyboard startStoryboard;
        private Storyboard Storyboard_None_Win;
        private TuneMgr tuneMer;
        /// <summary>
        /// Each value maps to exactly one grid in the setter below.
        /// </summary>
        public enum VR_Status
        {
            None,
            Only_VR_Ready,
            VR_ON_NahimicON,
            VR_ON_NahimicOFF,
            VR_OFF_NahimicON
        }
        public VR_Status M_VR_Status
        {
            get
            {
                return m_VR_Status;
            }
            set
            {
                // Show is called before any grid is switched, so assigning a status also makes the
                // window appear, even if it was hidden.
                this.Show();
                m_VR_Status = value;
                switch (m_VR_Status)
                {
                    // None is the only case that plays Storyboard_None_Win instead of
                    // startStoryboard.
                    case VR_Status.None:
                        Only_Ready_Grid.Visibility = Visibility.Hidden;
                        None_Grid.Visibility = Visibility.Visible;
                        VR_OFF_Nahimic_ON_Grid.Visibility = Visibility.Hidden;
                        VR_ON_Nahimic_OFF_Grid.Visibility = Visibility.Hidden;
                        VR_ON_Nahimic_ON_Grid.Visibility = Visibility.Hidden;
                        Storyboard_None_Win.Begin();
                        break;
                    case VR_Status.Only_VR_Ready:
                        Only_Ready_Grid.Visibility = Visibility.Visible;
                        None_Grid.Visibility = Visibility.Hidden;
                        VR_OFF_Nahimic_ON_Grid.Visibility = Visibility.Hidden;
                        VR_ON_Nahimic_OFF_Grid.Visibility = Visibility.Hidden;
                        VR_ON_Nahimic_ON_Grid.Visibility = Visibility.Hidden;
                        startStoryboard.Begin();
                        break;
                    case VR_Status.VR_ON_NahimicON:
                        Only_Ready_Grid.Visibility = Visibility.Hidden;
                        None_Grid.Visibility = Visibility.Hidden;
                        VR_OFF_Nahimic_ON_Grid.Visibility = Visibility.Hidden;
                        VR_ON_Nahimic_OFF_Grid.Visibility = Visibility.Hidden;
                        VR_ON_Nahimic_ON_Grid.Visibility = Visibility.Visible;
                        startStoryboard.Begin();
                        break;
                    case VR_Status.VR_ON_NahimicOFF:
                        Only_Ready_Grid.Visibility = Visibility.Hidden;
                        None_Grid.Visibility = Visibility.Hidden;
                        VR_OFF_Nahimic_ON_Grid.Visibility = Visibility.Hidden;
                        VR_ON_Nahimic_OFF_Grid.Visibility = Visibility.Visible;
                        VR_ON_Nahimic_ON_Grid.Visibility = Visibility.Hidden;
                        startStoryboard.Begin();
                        break;
                    case VR_Status.VR_OFF_NahimicON:
                        Only_Ready_Grid.Visibility = Visibility.Hidden;
                        None_Grid.Visibility = Visibility.Hidden;
                        VR_OFF_Nahimic_ON_Grid.Visibility = Visibility.Visible;
                        VR_ON_Nahimic_OFF_Grid.Visibility = Visibility.Hidden;
                        VR_ON_Nahimic_ON_Grid.Visibility = Visibility.Hidden;
                        startStoryboard.Begin();
                        break;
                }
            }
        }
        public VR_Notice_Window()
        {
            InitializeComponent();
            tuneMer = Application.Current.FindResource("TuneMgrDataSource") as TuneMgr;
            SizeChange();
            // FindResource throws if the key is missing, and the as cast yields null if the
            // resource is not a Storyboard; either way the M_VR_Status setter would then fail at
            // Begin.
            startStoryboard = this.FindResource("Storyboard_Start") as Storyboard;
            Storyboard_None_Win = this.FindResource("Storyboard_None_Win") as Storyboard;
        }

        /// <summary>
        /// Hides the element named window without changing M_VR_Status.
        /// </summary>
        public void iniSetWindow()
        {
            window.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Scales a 170 by 80 base size from a 1920 by 1080 design to the screen, then divides out
        /// the DPI ratio to get WPF units.
        /// </summary>
        private void SizeChange()
        {
            double now_width, now_height, old_width, old_height;
            double newRatio,oldRatio;

            var screen = System.Windows.Forms.Screen.PrimaryScreen;

            now_width = screen.Bounds.Width;  //取得目前螢幕解析度之寬度
            now_height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;  //取得目前螢幕解析度的高度
            old_width = SystemParameters.PrimaryScreenWidth;  //取得WPF邏輯單位之寬度
            old_height = SystemParameters.PrimaryScreenHeight;  //取得WPF邏輯單位之高度
            // Ratio of reported screen pixels to WPF units, for example 3840 / 1920 = 2 at 200%
            // scaling.
            newRatio = now_width / old_width;
            oldRatio = now_height / old_height;

            

            // At 3840 wide with newRatio 2: 170 * 2 / 2 * 1.4 = 238; at 1920 wide and 100%, also
            // 238.
            this.Width = 170 * (now_width / 1920) / newRatio * 1.4;
            this.Height = 80 * (now_height / 1080) / oldRatio * 1.4;
            // Measured in WPF units, so at 1920 wide: 1920 - 238 - 30 = 1652, leaving a 30-unit
            // margin on the right.
            this.Left = old_width - this.Width - 30;
            this.Top = 30;

        }


    }
}
