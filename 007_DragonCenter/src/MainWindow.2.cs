using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using AsyncSocketLib;
using Dragon_Center.Controls.PerfMon;
using Dragon_Center.Properties;
using Microsoft.Win32;
using NAudio.CoreAudioApi;

namespace Dragon_Center
{
    public partial class MainWindow : Window
    {
        public enum SocketStatus { None, Connect, disconnected, Successful }

        /// <summary>
        /// The program's saved settings (Properties.Settings) and when they may be applied.
        /// </summary>
        public static class DefualtSetting
        {
            public static bool IsInitializeComponent;

            public static Settings AppSettings
            {
                get { return Settings.Default; }
            }

            public static void Save()
            {
                Settings.Default.Save();
            }

            public static void PropertiesSave()
            {
                Settings.Default.Save();
            }
        }

        // The port the phone app finds through the Bonjour advert of 002.
        private const int MobileCenterPort = 45599;

        // Voice result type, VoiceControl.VC_STR_RST.
        private const int MOUSEEVENTF_RIGHTUP = 0x10;

        // This program's process name.
        private const string __MAIN_WINDOW_TITLE__ = "Dragon Center";

        [DllImport("psapi.dll")]
        private static extern int EmptyWorkingSet(IntPtr hwProc);

        private PELRAVELSocket m_PELRAVELSocket;
        private Levenshtein_Distance stringLD = new Levenshtein_Distance();

        // The phone's fixed voice commands, in the order of the switch in VoiceCtrl_VoiceControlEvent.
        private string[] streamControlLanguage = new string[14]
        {
            "open steam", "close steam", "open steamvr", "close steamvr", "play music", "play video", "open browser",
            "open outlook", "volume up", "volume down", "mute", "brightness up", "brightness down", "close window"
        };

        private Process proMP3, proMP4, proBrower, proOutlook, ProcessGame;
        private AudioEndpointVolume cvolumecontrol;
        private MiniPerfMonWindow miniPerfMonWindow;
        private SocketStatus m_SocketStatus = SocketStatus.None;

        public string Str_BIOS_Name;

        public MainWindow()
        {
            // Read before InitializeComponent: the Upgrade and Recovery page reads it when it is built.
            Str_BIOS_Name = Registry.GetValue(@"HKEY_LOCAL_MACHINE\HARDWARE\DESCRIPTION\System\BIOS", "BIOSVersion", null) as string;
            InitializeComponent();
            DefualtSetting.IsInitializeComponent = true;

            uxTutorial.Visibility = Settings.Default.IsShowTutorial ? Visibility.Visible : Visibility.Hidden;
            SizeChange();
            SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;

            try
            {
                cvolumecontrol = new MMDeviceEnumerator().GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia).AudioEndpointVolume;
            }
            catch { }
            Steam_Control.getSteamGameInfo();

            m_PELRAVELSocket = new PELRAVELSocket();
            m_PELRAVELSocket.Init();
            m_PELRAVELSocket.SocketDebugEvent += PELRAVELSocket_SocketDebugEvent;
            m_PELRAVELSocket.CMD.InitConn.InitConnEvent += PELRAVELSocket_Handshake;
            m_PELRAVELSocket.CMD.InitConn.InitConnEvent += PELRAVELSocket_InitConnEvent;
            m_PELRAVELSocket.CMD.VoiceCtrl.VoiceControlEvent += VoiceCtrl_VoiceControlEvent;
            m_PELRAVELSocket.CMD.VRCtrl.VRControlEvent += VRCtrl_VRControlEvent;
            m_PELRAVELSocket.CMD.SysTuner.SetUpSystemTunerEvent += SysTuner_SetUpSystemTunerEvent;
            MobileCenter.toggleBtn_onoff.Checked += toggleBtn_onoff_Checked;
            MobileCenter.toggleBtn_onoff.Unchecked += toggleBtn_onoff_Unchecked;
        }

        /// <summary>
        /// The phone link's state, shown on the Mobile Center page.
        /// </summary>
        public SocketStatus PELRAVEL_SocketStatus
        {
            get { return m_SocketStatus; }
            set
            {
                m_SocketStatus = value;
                MobileCenter.CurrentStocketStatus = value;
            }
        }

        /// <summary>
        /// Opens a page by the Tutorial's numbering (0 APP, 1 System, 2 Tune, 3 Mobile, 4 Upgrade,
        /// 5 LED); the APP and System pages are not in this window.
        /// </summary>
        public int Page_index
        {
            set { MainTab.SelectedIndex = Math.Max(0, Math.Min(value - 2, MainTab.Items.Count - 1)); }
        }

        private void toggleBtn_onoff_Checked(object sender, RoutedEventArgs e)
        {
            m_PELRAVELSocket.StartServer(MobileCenterPort);
        }

        private void toggleBtn_onoff_Unchecked(object sender, RoutedEventArgs e)
        {
            m_PELRAVELSocket.StopServer();
            PELRAVEL_SocketStatus = SocketStatus.None;
        }

        // The server reports its connections only as these texts.
        private void PELRAVELSocket_SocketDebugEvent(object sender, SocketDebugEventArgs e)
        {
            if (e.Message.StartsWith("A client is connected"))
                PELRAVEL_SocketStatus = SocketStatus.Connect;
            else if (e.Message.StartsWith("A client is disconnected"))
                PELRAVEL_SocketStatus = SocketStatus.disconnected;
        }

        // Runs before PELRAVELSocket_InitConnEvent, which turns an old phone app away again.
        private void PELRAVELSocket_Handshake(object sender, AsyncSocketLib.Command.InitConnEventArgs e)
        {
            PELRAVEL_SocketStatus = SocketStatus.Successful;
        }

        /// <summary>
        /// Sizes the window for a 1920x1080 design, scaled to the primary screen and converted back
        /// to WPF units.
        /// </summary>
        private void SizeChange()
        {
            double device_Width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            double device_Height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            double Width_per_Horizontal = device_Width / SystemParameters.PrimaryScreenWidth;
            double Height_per_Vertical = device_Height / SystemParameters.PrimaryScreenHeight;

            this.Width = (1280.0 * (device_Width / 1920)) / Width_per_Horizontal;
            this.Height = (800.0 * (device_Height / 1080)) / Height_per_Vertical;
        }

        // The keyboard LED that shows XSplit's broadcast state (0 = off); this build has no driver
        // for it, so nothing is sent.
        private void XSplitLED(int status)
        {
        }

        private void miniPerfMonWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
