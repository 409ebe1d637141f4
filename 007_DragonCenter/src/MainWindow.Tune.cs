using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using AsyncSocketLib.Command;
using Dragon_Center.Controls.TuneMgr;
using Dragon_Center.Properties;

namespace Dragon_Center
{
    /// <summary>
    /// What the Tune page sets on the main window: the tuner state sent to the phone, commands to
    /// local services, the title image of the active profile, the VR tool window, and the per-core
    /// overclock ratios that go to the overclock helper (010). The helper is started with this
    /// window's handle, answers 12015 with its own handle when ready, and takes one message per core.
    /// </summary>
    public partial class MainWindow
    {
        public PELRAVEL_VR_Enhanced_Tool.MainWindow VR_Window { get; set; }

        /// <summary>
        /// Sends the Tune page's current settings to every connected phone (ST_GET_SETTINGS_RST),
        /// in the order of SystemTuner's Data_Curr_ fields.
        /// </summary>
        public void PELRAVEL_Socket_SystemTuner_ST_GET_SETTINGS_REQ()
        {
            var tuneMer = Application.Current.FindResource("TuneMgrDataSource") as TuneMgr;
            var tuner = m_PELRAVELSocket.CMD.SysTuner;
            tuner.Data_Curr_ProfileIndex = tuneMer.IsProfileStatus ? tuneMer.ProfileIndex : 255;
            tuner.Data_Curr_ColorTheme_ONOFF = Settings.Default.TrueColorOnOff ? 1 : 0;
            tuner.Data_Curr_ShiftMode = (int)tuneMer.Shift_Data.CurrentShiftType;
            tuner.Data_Curr_LEDTheme_ONOFF = Settings.Default.LEDThemeOnOff ? 1 : 0;
            tuner.Data_Curr_ColorTheme = Settings.Default.ColorTheme;
            tuner.Data_Curr_LEDTheme = Settings.Default.LEDTheme;
            tuner.Data_Curr_FanMode = Settings.Default.FanMode;
            if (cvolumecontrol != null)
                tuner.Data_Curr_Volume = (int)Math.Round(cvolumecontrol.MasterVolumeLevelScalar * 31);
            tuner.Data_Curr_Nahimic_ONOFF = Settings.Default.NahimicOnOff ? 1 : 0;
            tuner.Data_Curr_NahimicMode = tuneMer.DefauleStatusProfile.Nahimic;

            int[] fields = { tuner.Data_Curr_ProfileIndex, tuner.Data_Curr_ColorTheme_ONOFF, tuner.Data_Curr_LEDTheme_ONOFF,
                tuner.Data_Curr_ShiftMode_ONOFF, tuner.Data_Curr_ShiftMode, tuner.Data_Curr_ColorTheme, tuner.Data_Curr_LEDTheme,
                tuner.Data_Curr_FanMode, tuner.Data_Curr_Volume, tuner.Data_Curr_Nahimic_ONOFF, tuner.Data_Curr_NahimicMode };
            byte[] data = new byte[Math.Max(tuner.Data_Length_Of_Fixed_Part, fields.Length)];
            for (int i = 0; i < fields.Length; i++)
                data[i] = (byte)fields[i];
            m_PELRAVELSocket.ServerSendMessage("", (byte)AsyncSocketLib.Commands.CmdGroup.SystemTuner, (byte)SystemTuner.Type.ST_GET_SETTINGS_RST, data);
        }

        /// <summary>A phone's request for the Tune settings is answered on the window's thread; the other SystemTuner requests are not handled.</summary>
        private void SysTuner_SetUpSystemTunerEvent(object sender, SetUpSystemTunerEventArgs e)
        {
            if (e.Message == "ST_GET_SETTINGS_REQ")
                Dispatcher.BeginInvoke(new Action(PELRAVEL_Socket_SystemTuner_ST_GET_SETTINGS_REQ));
        }

        /// <summary>Sends a command to a local service as an HTTP GET; the reply is read and dropped.</summary>
        public void HttpWebCommand(string url)
        {
            try
            {
                var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                    reader.ReadToEnd();
            }
            catch (System.Net.WebException) { }
        }

        /// <summary>A click on the QR code pop-up (TuneMgr.QR_Code_Function) hides it; its check box keeps the click.</summary>
        private void QR_Code_Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            QR_Code_Grid.Visibility = Visibility.Collapsed;
        }

        /// <summary>Shows the active profile's icon in the title bar; none outside profile mode.</summary>
        public void TitleImage()
        {
            var tuneMer = Application.Current.FindResource("TuneMgrDataSource") as TuneMgr;
            string icon = tuneMer.IsProfileStatus && tuneMer.ProfileIndex >= 0 ? tuneMer.Profile[tuneMer.ProfileIndex].IconPath : "";
            Icon = File.Exists(icon) ? new BitmapImage(new Uri(Path.GetFullPath(icon))) : null;
        }

        private const int WM_OC_DEFAULT = 20151, WM_OC_CLOSE = 20153, WM_OC_READY = 12015, WM_OC_FAILED = 2215, WM_OC_ERROR = 22015;
        // The helper's messages for cores 1 to 8.
        private static readonly int[] OverClockCoreMessages = { 20154, 20155, 20156, 20157, 20161, 20162, 20191, 20192 };
        private readonly double[] intel_CPU_Core = new double[8];
        private IntPtr overClockWindow = IntPtr.Zero;
        // The helper's window from any of its reports, kept for the close message.
        private IntPtr overClockHelperWindow = IntPtr.Zero;
        private Process overClockProcess;
        private bool isOverClock;

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        public double Intel_CPU_Core_1 { get { return intel_CPU_Core[0]; } set { intel_CPU_Core[0] = value; } }
        public double Intel_CPU_Core_2 { get { return intel_CPU_Core[1]; } set { intel_CPU_Core[1] = value; } }
        public double Intel_CPU_Core_3 { get { return intel_CPU_Core[2]; } set { intel_CPU_Core[2] = value; } }
        public double Intel_CPU_Core_4 { get { return intel_CPU_Core[3]; } set { intel_CPU_Core[3] = value; } }
        public double Intel_CPU_Core_5 { get { return intel_CPU_Core[4]; } set { intel_CPU_Core[4] = value; } }
        public double Intel_CPU_Core_6 { get { return intel_CPU_Core[5]; } set { intel_CPU_Core[5] = value; } }
        public double Intel_CPU_Core_7 { get { return intel_CPU_Core[6]; } set { intel_CPU_Core[6] = value; } }
        public double Intel_CPU_Core_8 { get { return intel_CPU_Core[7]; } set { intel_CPU_Core[7] = value; } }

        /// <summary>
        /// True sends the eight core ratios to the helper (starting it first if needed); false
        /// asks it to put the default ratios back.
        /// </summary>
        public bool IsOverClock
        {
            get { return isOverClock; }
            set
            {
                isOverClock = value;
                if (overClockWindow != IntPtr.Zero)
                    SendOverClock();
                else if (value)
                    StartOverClock();
            }
        }

        private void SendOverClock()
        {
            if (!isOverClock)
            {
                SendMessage(overClockWindow, WM_OC_DEFAULT, IntPtr.Zero, IntPtr.Zero);
                return;
            }
            for (int i = 0; i < OverClockCoreMessages.Length; i++)
                if (intel_CPU_Core[i] > 0)
                    SendMessage(overClockWindow, OverClockCoreMessages[i], (IntPtr)(int)intel_CPU_Core[i], IntPtr.Zero);
        }

        private void StartOverClock()
        {
            if (overClockProcess != null && !overClockProcess.HasExited) return;
            if (!File.Exists(TuneMgr.OverClockPath)) return;
            IntPtr handle = new WindowInteropHelper(this).EnsureHandle();
            if (overClockProcess == null)
            {
                HwndSource.FromHwnd(handle).AddHook(OverClockWndProc);
                Closed += (s, e) =>
                {
                    if (overClockHelperWindow != IntPtr.Zero)
                        SendMessage(overClockHelperWindow, WM_OC_CLOSE, IntPtr.Zero, IntPtr.Zero);
                };
            }
            overClockProcess = Process.Start(TuneMgr.OverClockPath, handle.ToInt32().ToString());
        }

        private IntPtr OverClockWndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_OC_READY)
            {
                overClockWindow = overClockHelperWindow = wParam;
                SendOverClock();
            }
            else if (msg == WM_OC_FAILED || msg == WM_OC_ERROR)
            {
                overClockWindow = IntPtr.Zero;
                overClockHelperWindow = wParam;
            }
            return IntPtr.Zero;
        }
    }
}
