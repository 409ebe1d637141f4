/*
 * A small WPF message window whose content panel is chosen by Style_Status. The setter first
 * resizes and repositions the window, then shows one of six grids and hides the rest. The size
 * comes from comparing the primary screen's Forms pixel size with WPF's screen size, so the window
 * scales with resolution and DPI, and it is recomputed whenever Windows raises
 * UserPreferenceChanged. On Loaded the native window gets the tool-window extended style. One
 * button logs off the Windows session through ExitWindowsEx; the other marks the window hidden in
 * the shared TuneMgr resource and closes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Dragon_Center.Controls.TuneMgr
{
    /// <summary>
    /// MessageWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MessageWindow : Window
    {
        #region 去掉小視窗ALT+Tab顯示

        /// <summary>
        /// Index passed to GetWindowLong/SetWindowLong to address the extended window style rather
        /// than the basic style.
        /// </summary>
        public const int GWL_EXSTYLE = -20;
        /// <summary>
        /// Extended style bit for a tool window, which Windows leaves out of the taskbar and the
        /// Alt+Tab list.
        /// </summary>
        public const int WS_EX_TOOLWINDOW = 0x80;    //Tool bar

        /// <summary>
        /// With uFlags 0 this call asks Windows to log off the current user session; dwReason is
        /// passed as 0.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int ExitWindowsEx(int uFlags, int dwReason);

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        /// <summary>
        /// The native handle exists only once the window has been created for display, which is why
        /// the style is applied on Loaded instead of in the constructor.
        /// </summary>
        private void MessageWindow_Loaded(object sender, RoutedEventArgs e)
        {
            IntPtr _windowPtr = new WindowInteropHelper(this).Handle;
            // Read-modify-write: the current extended style is read and the tool-window bit is
            // ORed in, so the other extended style bits are kept.
            SetWindowLong(_windowPtr, GWL_EXSTYLE, new IntPtr(GetWindowLong(_windowPtr, GWL_EXSTYLE) | WS_EX_TOOLWINDOW));
        }
        #endregion
        /// <summary>
        /// Starts as Warning (value 0) until Style_Status is set, and SizeChange already reads it
        /// from the constructor before that.
        /// </summary>
        private styleyStatus style_Status;

        /// <summary>
        /// 自定義訊息Enum
        /// </summary>
        public enum styleyStatus
        {
            //失敗
            Warning =0,
            //成功
            Successful = 1,
            //預覽
            Preview = 2,
            //DPI模式
            DPI = 3,
            //EDID模式
            EDID =4,
            //交換切換通知
            Graphics_switch =5
        }

        //訊息類型
        public styleyStatus Style_Status
        {
            get { return style_Status; }
            set
            {
                style_Status = value;
                // Resize and reposition before switching grids, so the Graphics_switch check
                // inside SizeChange sees the new value.
                SizeChange();
                // Each branch shows one grid and hides the other five; Hidden keeps the grids'
                // layout space, unlike Collapsed. A value outside the six named members leaves
                // every grid as it was.
                if (style_Status == styleyStatus.Successful)
                {
                    this.PreviewGrid.Visibility = Visibility.Hidden;
                    this.SuccessfulGrid.Visibility = Visibility.Visible;
                    this.WarmingGrid.Visibility = Visibility.Hidden;
                    this.DPIGrid.Visibility = Visibility.Hidden;
                    this.EDIDGrid.Visibility = Visibility.Hidden;
                    this.GraphicsGrid.Visibility = Visibility.Hidden;
                }
                else if (style_Status == styleyStatus.Warning)
                {
                    this.WarmingGrid.Visibility = Visibility.Visible;
                    this.SuccessfulGrid.Visibility =Visibility.Hidden;
                    this.PreviewGrid.Visibility = Visibility.Hidden;
                    this.DPIGrid.Visibility = Visibility.Hidden;
                    this.EDIDGrid.Visibility = Visibility.Hidden;
                    this.GraphicsGrid.Visibility = Visibility.Hidden;
                }
                else if (style_Status == styleyStatus.Preview)
                {
                    this.WarmingGrid.Visibility = Visibility.Hidden;
                    this.SuccessfulGrid.Visibility = Visibility.Hidden;
                    this.PreviewGrid.Visibility = Visibility.Visible;
                    this.DPIGrid.Visibility = Visibility.Hidden;
                    this.EDIDGrid.Visibility = Visibility.Hidden;
                    this.GraphicsGrid.Visibility = Visibility.Hidden;
                }
                else if (style_Status == styleyStatus.DPI)
                {
                    this.WarmingGrid.Visibility = Visibility.Hidden;
                    this.SuccessfulGrid.Visibility = Visibility.Hidden;
                    this.PreviewGrid.Visibility = Visibility.Hidden;
                    this.DPIGrid.Visibility = Visibility.Visible;
                    this.EDIDGrid.Visibility = Visibility.Hidden;
                    this.GraphicsGrid.Visibility = Visibility.Hidden;
                }
                else if (style_Status == styleyStatus.EDID)
                {
                    this.EDIDGrid.Visibility = Visibility.Visible;
                    this.WarmingGrid.Visibility = Visibility.Hidden;
                    this.SuccessfulGrid.Visibility = Visibility.Hidden;
                    this.PreviewGrid.Visibility = Visibility.Hidden;
                    this.DPIGrid.Visibility = Visibility.Hidden;
                    this.GraphicsGrid.Visibility = Visibility.Hidden;
                }
                else if (style_Status == styleyStatus.Graphics_switch)
                {
                    this.PreviewGrid.Visibility = Visibility.Hidden;
                    this.SuccessfulGrid.Visibility = Visibility.Hidden;
                    this.WarmingGrid.Visibility = Visibility.Hidden;
                    this.DPIGrid.Visibility = Visibility.Hidden;
                    this.EDIDGrid.Visibility = Visibility.Hidden;
                    this.GraphicsGrid.Visibility = Visibility.Visible;
                }
            }
        }
        private double messageWindow_Left;
        private double messageWindow_Top;
        /// <summary>
        /// Plain get/set wrappers around the fields with no side effects; setting them does not
        /// move the window.
        /// </summary>
        public double MessageWindow_Left
        {
            get { return messageWindow_Left; }
            set { messageWindow_Left = value; }
        }
        public double MessageWindow_Top
        {
            get { return messageWindow_Top; }
            set { messageWindow_Top = value; }
        }

        /// <summary>
        /// Shared TuneMgr taken from application resources; the as-cast yields null if the resource
        /// is not a TuneMgr, and SignOutLaerBtn_Click then fails on it.
        /// </summary>
        private TuneMgr tuneMer;

        /// <summary>
        /// Subscribes to a static system event until the window closes.
        /// </summary>
        public MessageWindow()
        {
            // Must run before the Style_Status setter is used, since that setter touches the named
            // grids created here.
            InitializeComponent();
            SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;
            tuneMer = Application.Current.FindResource("TuneMgrDataSource") as TuneMgr;
            // Gives the window its scaled size, and its position next to the main window, before
            // it is first shown.
            SizeChange();
            this.Loaded += MessageWindow_Loaded;
            // SystemEvents is static and its handler list keeps this window reachable, so the
            // handler is removed once the window closes.
            this.Closed += (s, e) => SystemEvents.UserPreferenceChanged -= SystemEvents_UserPreferenceChanged;
        }
        private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            // Raised for any preference category; e.Category is not checked, so size and position
            // are recomputed on every change.
            SizeChange();
        }
        /// <summary>
        /// Scales a 516 x 240 size defined for a 1920 x 1080 screen into WPF units. Example: Bounds
        /// 1920 x 1080 with SystemParameters 1280 x 720 gives ratio 1.5, so Width = 516 * 1 / 1.5 =
        /// 344 and Height = 240 / 1.5 = 160; Bounds 3840 x 2160 with SystemParameters 1920 x 1080
        /// gives ratio 2, so Width = 516 * 2 / 2 = 516.
        /// </summary>
        private void SizeChange()
        {
            //設備螢幕的解析度
            double device_Width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            double device_Height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;

            //設定螢幕的解析度96.
            double set_Width = System.Windows.SystemParameters.PrimaryScreenWidth; //使用者可以自行更換螢幕解析度
            double set_Height = System.Windows.SystemParameters.PrimaryScreenHeight;

            //判斷視窗變化比率
            double Width_per_Horizontal = device_Width / set_Width;
            double Height_per_Vertical = device_Height / set_Height;


            this.Width = (516.0 * (device_Width / 1920)) / Width_per_Horizontal;
            this.Height = (240.0 * (device_Height / 1080)) / Height_per_Vertical;
            // Outside Graphics_switch the window sits at an offset of 312 by 270 from the main
            // window's top-left, divided by the ratio; with ratio 1.5 and the main window at (100,
            // 50) it lands at (308, 230).
            if (style_Status != styleyStatus.Graphics_switch)
            {
                // If the main window is not visible, Left and Top keep their previous values. The
                // cast requires Application.Current.MainWindow to be a MainWindow.
                if (((MainWindow)Application.Current.MainWindow).Visibility == Visibility.Visible)
                {
                    this.Left = ((MainWindow)Application.Current.MainWindow).Left + 312.0 * (1.0 / Width_per_Horizontal);

                    this.Top = ((MainWindow)Application.Current.MainWindow).Top + 270.0 * (1.0 / Height_per_Vertical);
                }
            }
            else {
                
                // WPF reads WindowStartupLocation only when the window is first shown, so this
                // centring has no effect on a window that is already open.
                this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                
            }
        }


        /// <summary>
        /// 按下Window上選擇關閉時Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SignOutNow_Btn_Click(object sender, RoutedEventArgs e)
        {

            // Logs off at once with no further confirmation; this dialog itself is not closed
            // here.
            ExitWindowsEx(0 , 0);
        }
        /// <summary>
        /// 按下Window上選擇不用關閉時Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SignOutLaerBtn_Click(object sender, RoutedEventArgs e)
        {
            // Records in the shared TuneMgr that the message window is hidden before closing;
            // closing also runs the Closed handler that unsubscribes from SystemEvents.
            tuneMer.MessageWindowVisible = Visibility.Hidden;
            this.Close();
        }
    }
}
