/*
 * Runs as a hidden helper window that takes CPU and memory tuning commands from a controlling
 * application through window messages and reports status and readings back to it. The constructor
 * reads that application's window handle from the first command-line argument. Without a handle it
 * resets the per-core ratios to their defaults and closes. Otherwise OnSourceInitialized installs
 * WndProc, and InitializeIntelOverClock finds the tunable controls, caches their IDs and values in
 * fields, and sends a ready or failure message. Once ready, a one-second timer reads two monitors
 * and sends the values scaled by 100. WndProc then maps each message code to a Tune call on one
 * cached control ID, using wParam as the value.
 */
using Intel.Overclocking.SDK;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Intel.Overclocking.SDK.Monitoring;
using Intel.Overclocking.SDK.Tuning;


using GameCenter;

namespace GameCenter_OC
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary> 自訂Funciton訊息代碼 用來向【DragonCenter】取得訊息</summary>
        uint MSG_SHOW = RegisterWindowMessage("PELRAVEL");

        /// <summary>
        /// Blocking Win32 call: it returns only after the target window has processed the message,
        /// so each report waits on the controlling application.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hwnd, UInt32 wMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Returns a message ID that is unique system-wide for the given string; any process
        /// registering the same string gets the same ID.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern uint RegisterWindowMessage(string lpString);

        /// <summary>
        /// With a null class name, matches a top-level window by its exact title and returns zero
        /// if none exists.
        /// </summary>
        [DllImport("user32.dll")]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        static extern IntPtr GetForegroundWindow();

        /// <summary> OC核心</summary>
        IntelOverclockingLibrary ocLibrary;

        /// <summary> Variable holding our Processor Core Ratio tunable control ID.</summary>
        uint OC_ID;

        /// <summary>Value holding OC Value.</summary>
        decimal OC_Value;

        /// <summary> Variable holding our 1 Active Code tunable control ID.</summary>
        uint ActiveCoreID_1;
        /// <summary> Variable holding our 2 Active Code tunable control ID.</summary>
        uint ActiveCoreID_2;
        /// <summary>Variable holding our 3 Active Code tunable control ID.</summary>
        uint ActiveCoreID_3;
        /// <summary>Variable holding our 4 Active Code tunable control ID.</summary>
        uint ActiveCoreID_4;
        /// <summary>Variable holding our 5 Active Code tunable control ID.</summary>
        uint ActiveCoreID_5;
        /// <summary>Variable holding our 6 Active Code tunable control ID.</summary>
        uint ActiveCoreID_6;
        /// <summary>Variable holding our 7 Active Code tunable control ID.</summary>
        uint ActiveCoreID_7;
        /// <summary>Variable holding our 8 Active Code tunable control ID.</summary>
        uint ActiveCoreID_8;

        /// <summary>Value holding 1 Active Code Value.</summary>
        decimal ActiveCoreValue_1 = (decimal)36;
        /// <summary>Value holding 2 Active Code Value.</summary>
        decimal ActiveCoreValue_2 = (decimal)34;
        /// <summary>Value holding 3 Active Code Value.</summary>
        decimal ActiveCoreValue_3 = (decimal)34;
        /// <summary>Value holding 4 Active Code Value.</summary>
        decimal ActiveCoreValue_4 = (decimal)32;
        /// <summary>Value holding 5 Active Code Value.</summary>
        decimal ActiveCoreValue_5 = (decimal)32;
        /// <summary>Value holding 6 Active Code Value.</summary>
        decimal ActiveCoreValue_6 = (decimal)32;
        /// <summary>Value holding 7 Active Code Value.</summary>
        decimal ActiveCoreValue_7 = (decimal)32;
        /// <summary>Value holding 8 Active Code Value.</summary>
        decimal ActiveCoreValue_8 = (decimal)32;

        /// <summary>Value holding 1 Default Code Value.</summary>
        decimal DefaultCoreValue_1 = (decimal)36;
        /// <summary>Value holding 2 Default Code Value.</summary>
        decimal DefaultCoreValue_2 = (decimal)34;
        /// <summary>Value holding 3 Default Code Value.</summary>
        decimal DefaultCoreValue_3 = (decimal)34;
        /// <summary>Value holding 4 Default Code Value.</summary>
        decimal DefaultCoreValue_4 = (decimal)32;
        /// <summary>Value holding 5 Default Code Value.</summary>
        decimal DefaultCoreValue_5 = (decimal)32;
        /// <summary>Value holding 6 Default Code Value.</summary>
        decimal DefaultCoreValue_6 = (decimal)32;
        /// <summary>Value holding 7 Default Code Value.</summary>
        decimal DefaultCoreValue_7 = (decimal)32;
        /// <summary>Value holding 8 Default Code Value.</summary>
        decimal DefaultCoreValue_8 = (decimal)32;


        /// <summary> Variable holding our Memory Multiplier tunable control ID.</summary>
        uint MemoryMultiplierID;

        /// <summary> Variable holding our Memory Clock Multiplier tunable control ID.</summary>
        uint MemoryClockMultiplierID;

        /// <summary> Variable holding our Memory Profile tunable control ID.</summary>
        uint MemoryProfile;

        /// <summary> Variable holding our OC IsReady ID.</summary>
        bool isReadlyIntelOverClock;
        /// <summary> Variable holding our OC Is Coffee Lake.</summary>
        bool isCofficeLake;
        /// <summary> Timer to Check Intel CPU Value</summary>
        System.Windows.Forms.Timer checkIntel_CPU_Value_timer = new System.Windows.Forms.Timer();

        /// <summary>
        /// 判斷本機是否為【Mobile OverClock】
        /// </summary>
        bool MobileControl;


        /// <summary> Variable holding our monitoring library instance.</summary>
        IMonitoringLibrary theMonitor;

        /// <summary> 機器一開始進入Windows計算好的Value</summary>
        decimal overClockValue = 37;

        /// <summary> 向【DragonCenter】要來的視窗代號 解決"1463 無效的視窗代號"</summary>
        IntPtr hWnd = (IntPtr)0;

        /// <summary>
        /// 【DragonCenter】的視窗代號
        /// </summary>
        IntPtr DragonCenter_hWnd = (IntPtr)0;


        /// <summary>
        /// 應該要去取得monitor的list
        /// </summary>
        List<ClientMonitor> theMonitorList = new List<ClientMonitor>();
        /// <summary>
        /// Order matters here: the component tree must exist before Close can run, and the Loaded
        /// handler is attached only when a controlling handle was supplied.
        /// </summary>
        public MainWindow()
        {
            new IntelOverclockingLibrary();

            // Builds the XAML-defined window before any early Close below.
            InitializeComponent();

            //從【DragonCenter】取得【DragonCenter】的視窗代號
            String[] cmd = Environment.GetCommandLineArgs();
            // Element 0 is the executable path, so a handle can only be present when there are at
            // least two elements.
            if (cmd.Count() > 1)
            {
                // The handle arrives as a decimal string, so "132456" becomes IntPtr 132456; a
                // non-numeric argument makes int.Parse throw here, inside the constructor.
                DragonCenter_hWnd = (IntPtr)(int.Parse(cmd[1].ToString()));
            }
            else
            {
                // With no application to report to, the helper only restores every per-core ratio
                // to its default and exits; the return skips hooking Loaded.
                setDefault_OC();
                this.Close();
                return;
            }

            // Loaded fires after OnSourceInitialized, so by then the hook is installed and the
            // tuning controls have been discovered.
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
        }

        /// <summary>
        /// 【DragonCenter】的視窗代碼 準備好了 開始向【DragonCenter】取得訊息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Repeats the title lookup from OnSourceInitialized and stores the result in hWnd,
            // which the status messages pass as wParam; it is zero when no window has that title.
            this.hWnd = FindWindow(null, "Dragon Center OC");
            // Hiding keeps the native window alive, so the message hook keeps receiving commands
            // while nothing is shown.
            this.Hide();
        }

        /// <summary>
        /// Runs on the UI thread every 1000 ms once sendMessage(true) has created the timer, and is
        /// started and stopped by messages 20158, 20159 and 20160 in WndProc.
        /// </summary>
        private void checkIntel_CPU_Value_timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Both readings default to 0, so a monitor that is not ready is reported as 0
                // rather than skipped.
                double voltage = 0;
                double Cpu_frequency = 0;
                if (theMonitor != null)
                {
                    theMonitorList = theMonitor.GetAvailableMonitors();
                    // Each monitor is checked with MonitorIsReady before GetValue is called, and
                    // the two reads are independent, so one can be reported while the other stays
                    // 0.
                    if (theMonitor.MonitorIsReady(5))
                    {
                        voltage = (double)theMonitor.GetValue(5);
                    }

                    if (theMonitor.MonitorIsReady(2768240644))
                    {
                        Cpu_frequency = (double)theMonitor.GetValue(2768240644);
                    }


                    // Always sends both values, even when both are still 0; any exception from the
                    // monitor calls is swallowed so the timer keeps ticking.
                    sendMessage(voltage, Cpu_frequency);
                }
            }
            catch { }
        }

        /// <summary>
        /// The native window handle first exists at this point, which is the earliest place a
        /// message hook can be attached; it runs once, before Loaded.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {

            base.OnSourceInitialized(e);

            //監聽訊息
            var source = PresentationSource.FromVisual((Visual)this) as HwndSource;
            // From here on every message sent to this window also passes through WndProc.
            source.AddHook(new HwndSourceHook(WndProc));
            // hWnd must be set before InitializeIntelOverClock, because the ready or failure
            // message it sends carries hWnd as wParam.
            this.hWnd = FindWindow(null, "Dragon Center OC");
            // Discovers the tunable controls and reports readiness; every WndProc handler relies
            // on the IDs this call fills in.
            InitializeIntelOverClock();
        }

        /// <summary>
        /// 【DragonCenter】傳遞訊息過來 OverClock要用的
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // The codes are tested with independent if statements rather than else-if, so a new
            // code only needs a new block; handled is never set and zero is returned, so messages
            // also continue to default processing.
            if (msg == 20150)
            {
                // wParam becomes the new value directly: a wParam of 45 is stored and tuned as 45.
                overClockValue = (long)wParam;
                //更新OC
                //判斷目前根本沒在運作就離開
                var tunableControlsList = ocLibrary.TuningLib.GetAvailableControls();
                // The loop is only a guard: it tunes once, on the first control with a non-null
                // name, and does nothing when the library reports no named controls.
                foreach (var tunableControl in tunableControlsList)
                {
                    if (tunableControl.Name != null)
                    {
                        overClockValue = (long)wParam;
                        // OC_ID is the processor core ratio control found during initialization;
                        // if no such control was found it is still 0.
                        Tune(OC_ID, overClockValue);
                        break;
                    }
                }
            }

            // Restores the default ratio for each per-core control, using the defaults cached
            // during initialization; cores 7 and 8 are restored only when isCofficeLake was set.
            if (msg == 20151)
            {
                var tunableControlsList = ocLibrary.TuningLib.GetAvailableControls();
                foreach (var tunableControl in tunableControlsList)
                {
                    if (tunableControl.Name != null)
                    {
                        //恢復預設OC
                        Tune(ActiveCoreID_1, DefaultCoreValue_1);
                        Tune(ActiveCoreID_2, DefaultCoreValue_2);
                        Tune(ActiveCoreID_3, DefaultCoreValue_3);
                        Tune(ActiveCoreID_4, DefaultCoreValue_4);
                        Tune(ActiveCoreID_5, DefaultCoreValue_5);
                        Tune(ActiveCoreID_6, DefaultCoreValue_6);
                        if (isCofficeLake)
                        {
                            Tune(ActiveCoreID_7, DefaultCoreValue_7);
                            Tune(ActiveCoreID_8, DefaultCoreValue_8);
                        }
                        break;
                    }
                }
            }

            // Applies wParam to the processor core ratio.
            if (msg == 20152)
            {
                var tunableControlsList = ocLibrary.TuningLib.GetAvailableControls();
                foreach (var tunableControl in tunableControlsList)
                {
                    if (tunableControl.Name != null)
                    {

                        // Only if at least one of the first four cached active-core values is
                        // below 37. For example, cached values 36, 34, 34, 32 allow the tune,
                        // while 37, 37, 38, 40 make the message do nothing. These values come from
                        // initialization and are not updated by later Tune calls.
                        if (ActiveCoreValue_1 < 37 || ActiveCoreValue_2 < 37 || ActiveCoreValue_3 < 37 || ActiveCoreValue_4 < 37)
                        {
                            overClockValue = (long)wParam;
                            Tune(OC_ID, overClockValue);
                        }

                        break;
                    }
                }
            }

            // Shutdown: the controlling application is told the helper is no longer ready (message
            // 2215) before the hook is removed and the window closes.
            if (msg == 20153)
            {
                this.sendMessage(false);
                var source = PresentationSource.FromVisual((Visual)this) as HwndSource;
                if (source != null)
                    source.RemoveHook(new HwndSourceHook(WndProc));
                this.Close();
            }

            // Messages 20154 to 20157, 20161 and 20162 each set one per-core control from wParam:
            // 20154 sets core 1, 20155 core 2, 20156 core 3, 20157 core 4, 20161 core 5 and 20162
            // core 6.
            if (msg == 20154)
            {
                overClockValue = (long)wParam;
                var tunableControlsList = ocLibrary.TuningLib.GetAvailableControls();
                foreach (var tunableControl in tunableControlsList)
                {
                    if (tunableControl.Name != null)
                    {
                        overClockValue = (long)wParam;
                        Tune(ActiveCoreID_1, overClockValue);
                        break;
                    }
                }
            }

            if (msg == 20155)
            {
                overClockValue = (long)wParam;
                var tunableControlsList = ocLibrary.TuningLib.GetAvailableControls();
                foreach (var tunableControl in tunableControlsList)
                {
                    if (tunableControl.Name != null)
                    {
                        overClockValue = (long)wParam;
                        Tune(ActiveCoreID_2, overClockValue);
                        break;
                    }
                }
            }

            if (msg == 20156)
            {
                overClockValue = (long)wParam;
                var tunableControlsList = ocLibrary.TuningLib.GetAvailableControls();
                foreach (var tunableControl in tunableControlsList)
                {
                    if (tunableControl.Name != null)
                    {
                        overClockValue = (long)wParam;
                        Tune(ActiveCoreID_3, overClockValue);
                        break;
                    }
                }
            }

            if (msg == 20157)
            {
                overClockValue = (long)wParam;
                var tunableControlsList = ocLibrary.TuningLib.GetAvailableControls();
                foreach (var tunableControl in tunableControlsList)
                {
                    if (tunableControl.Name != null)
                    {
                        overClockValue = (long)wParam;
                        Tune(ActiveCoreID_4, overClockValue);


                        break;
                    }
                }
            }

            if (msg == 20161)
            {

                overClockValue = (long)wParam;
                var tunableControlsList = ocLibrary.TuningLib.GetAvailableControls();
                foreach (var tunableControl in tunableControlsList)
                {
                    if (tunableControl.Name != null)
                    {
                        overClockValue = (long)wParam;
                        Tune(ActiveCoreID_5, overClockValue);

                        break;
                    }
                }
            }

            if (msg == 20162)
            {
                overClockValue = (long)wParam;
                var tunableControlsList = ocLibrary.TuningLib.GetAvailableControls();
                foreach (var tunableControl in tunableControlsList)
                {
                    if (tunableControl.Name != null)
                    {
                        overClockValue = (long)wParam;
                        Tune(ActiveCoreID_6, overClockValue);
                        break;
                    }
                }
            }

            // Cores 7 and 8 (messages 20191 and 20192) are accepted only when isCofficeLake was
            // set; otherwise these messages are ignored.
            if (msg == 20191 && isCofficeLake)
            {
                overClockValue = (long)wParam;
                var tunableControlsList = ocLibrary.TuningLib.GetAvailableControls();
                foreach (var tunableControl in tunableControlsList)
                {
                    if (tunableControl.Name != null)
                    {
                        overClockValue = (long)wParam;
                        Tune(ActiveCoreID_7, overClockValue);
                        break;
                    }
                }
            }

            if (msg == 20192 && isCofficeLake)
            {
                overClockValue = (long)wParam;
                var tunableControlsList = ocLibrary.TuningLib.GetAvailableControls();
                foreach (var tunableControl in tunableControlsList)
                {
                    if (tunableControl.Name != null)
                    {
                        overClockValue = (long)wParam;
                        Tune(ActiveCoreID_8, overClockValue);
                        break;
                    }
                }
            }

            // Sets the memory multiplier only if its control was found, meaning the ID is nonzero.
            if (msg == 20181)
            {
                overClockValue = (long)wParam;
                var tunableControlsList = ocLibrary.TuningLib.GetAvailableControls();
                foreach (var tunableControl in tunableControlsList)
                {
                    if (tunableControl.Name != null)
                    {
                        if (MemoryMultiplierID > 0)
                        {
                            overClockValue = (long)wParam;
                            // The memory profile control is tuned to 1 first, and the multiplier
                            // is tuned after it; the two calls stay in this order.
                            Tune(MemoryProfile, 1);
                            Tune(MemoryMultiplierID, overClockValue);
                        }
                        break;
                    }
                }
            }

            // Same sequence as 20181, but targets the memory clock multiplier control.
            if (msg == 20182)
            {
                overClockValue = (long)wParam;
                var tunableControlsList = ocLibrary.TuningLib.GetAvailableControls();
                foreach (var tunableControl in tunableControlsList)
                {
                    if (tunableControl.Name != null)
                    {
                        if (MemoryClockMultiplierID > 0)
                        {
                            overClockValue = (long)wParam;
                            Tune(MemoryProfile, 1);
                            Tune(MemoryClockMultiplierID, overClockValue);
                        }


                        break;
                    }
                }
            }

            // 20158 starts the readings timer, but only when no mobile session is active and the
            // timer is not already running.
            if (msg == 20158 && (!MobileControl) && (!checkIntel_CPU_Value_timer.Enabled))
            {
                checkIntel_CPU_Value_timer.Enabled = false;
                checkIntel_CPU_Value_timer.Enabled = true;
            }

            // 20159 stops the timer, but is ignored while MobileControl is set, so a mobile
            // session's timer cannot be stopped this way.
            if (msg == 20159 && (!MobileControl))
            {
                checkIntel_CPU_Value_timer.Enabled = false;
            }

            // 20160 starts a mobile session: it sets MobileControl and restarts the timer, and
            // after that 20158 and 20159 are ignored until 20165 clears the flag.
            if (msg == 20160)
            {
                MobileControl = true;
                checkIntel_CPU_Value_timer.Enabled = false;
                checkIntel_CPU_Value_timer.Enabled = true;
            }

            if (msg == 20165)
            {
                MobileControl = false;
            }
            // Every message gets zero back, whether or not it matched a code.
            return IntPtr.Zero;
        }

        /// <summary>
        /// OverClock要用的
        /// </summary>
        /// <param name="id"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool Tune(uint id, decimal value)
        {
            // Forwards to the library's Tune and returns its confirmation-needed flag; every
            // caller in this window discards that flag, so no confirmation step is ever taken.
            bool confirmationNeeded;
            ocLibrary.TuningLib.Tune(id, value, out confirmationNeeded);
            return confirmationNeeded;
        }

        private bool IsSkylake()
        {
            try
            {
                string processorFamily = ocLibrary.SystemInfoLib.Processor.ProcessorFamily();
                if (processorFamily != null && processorFamily.ToLower().Contains("skylake")) return true;
            }
            catch (Exception e)
            {
                GameCenter.Helpers.Log("Getting ProcessorFamily failed. " + Environment.NewLine + e.Message);
            }
            return false;
        }

        /// <summary>
        /// OC Query
        /// </summary>
        /// <returns></returns>
        public string WMI_Win32_Processor()
        {

            // Starts empty so the method returns an empty string when the processor name is blank.
            string outvalue = "";

            //WMI沒權限可以這個拿型號 Win32_SystemEnclosure
            //HKEY_LOCAL_MACHINE\HARDWARE\DESCRIPTION\System\CentralProcessor\0
            //ProcessorNameString  REG_SZ Intel(R) Core(TM) i5 - 9300H CPU @ 2.40GHz

            string CPUString = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\HARDWARE\\DESCRIPTION\\System\\CentralProcessor\\0", "ProcessorNameString", "").ToString();
            if (!String.IsNullOrEmpty(CPUString))
            {
                outvalue = CPUString;
            }

            // Lowercasing lets callers match model substrings without caring about case.
            return outvalue.ToLower();
        }

        /// <summary>
        /// 判斷是否為coffee lake處理器
        /// </summary>
        /// <returns></returns>
        private bool Iscofficelake()
        {
            try
            {

                // A matching processor enables the 7- and 8-core handling throughout the window.
                string processorFamily = WMI_Win32_Processor();
                // A plain substring test against three lowercase model names, so any name
                // containing one of them counts; a registry read failure is logged below and
                // treated as false.
                if (processorFamily.Contains("i9-9980hk")||processorFamily.Contains("i7-9700k") || processorFamily.Contains("i9-9900k")) return true;
                return false;
            }
            catch (Exception e)
            {
                GameCenter.Helpers.Log("Getting ProcessorFamily failed. " + Environment.NewLine + e.Message);
            }


            return false;

        }

        /// <summary>
        /// 判斷是否為OverClock
        /// </summary>
        /// <returns></returns>
        private bool IsSupportedOverclock()
        {
            // Returns false only when the library explicitly reports the processor core as not
            // tunable; an exception thrown by that check is logged and the method still returns
            // true.
            try
            {
                var monitoringLibrary = ocLibrary.MonitoringLib;
                var tuningLibrary = ocLibrary.TuningLib;
                if (tuningLibrary.IsProcessorCoreTunable() == false)
                    return false;
            }
            catch (Exception ex)
            {
                GameCenter.Helpers.Log("Getting IsProcessorCoreTunable() failed. " + Environment.NewLine + ex.Message);
                //Exception occurs on some platforms, so just assume it works
            }

            // Every path except the explicit not-tunable case reaches this log and returns true.
            GameCenter.Helpers.Log("IsSupportedOverclock() returns TRUE");
            return true;
        }

        /// <summary>
        /// 初始OC值
        /// </summary>
        private void InitializeIntelOverClock()
        {
            // Holds the active memory multiplier found below; 0 means no multiplier control was
            // found, and nothing is sent to the application.
            int memoryValue = 0;
            // The library is created and initialized only once; setDefault_OC uses the same check,
            // so whichever runs first creates the shared instance.
            if (ocLibrary == null)
            {
                ocLibrary = new IntelOverclockingLibrary();
                ocLibrary.Initialize();
            }

            if (ocLibrary == null) GameCenter.Helpers.Log("ocLibrary is still null after Initialize()");

            // This must run before the control loop, because matching the 7- and 8-core controls
            // depends on it.
            isCofficeLake = Iscofficelake();

            if (IsSupportedOverclock())
            {
                //Check to see if the scenario is supported
                theMonitor = ocLibrary.MonitoringLib;
                // theMonitor must be initialized here, because the timer tick reads from it.
                theMonitor.Initialize();

                theMonitorList = theMonitor.GetAvailableMonitors();

                var tunableControlsList = ocLibrary.TuningLib.GetAvailableControls();
                // Every named control is checked against every expected name; names are lowercased
                // and compared exactly, so "2 Active Cores" matches but "2 active cores (x)" does
                // not. Each control stores its ID together with its active and default values.
                foreach (var tunableControl in tunableControlsList)
                {
                    if (tunableControl.Name != null)
                    {
                        if ("1 active core" == tunableControl.Name.ToLower())
                        {
                            ActiveCoreID_1 = tunableControl.Id;
                            ActiveCoreValue_1 = tunableControl.ActiveValue;
                            DefaultCoreValue_1 = tunableControl.DefaultValue;
                        }

                        if ("2 active cores" == tunableControl.Name.ToLower())
                        {
                            ActiveCoreID_2 = tunableControl.Id;
                            ActiveCoreValue_2 = tunableControl.ActiveValue;
                            DefaultCoreValue_2 = tunableControl.DefaultValue;
                        }

                        if ("3 active cores" == tunableControl.Name.ToLower())
                        {
                            ActiveCoreID_3 = tunableControl.Id;
                            ActiveCoreValue_3 = tunableControl.ActiveValue;
                            DefaultCoreValue_3 = tunableControl.DefaultValue;
                        }

                        if ("4 active cores" == tunableControl.Name.ToLower())
                        {
                            ActiveCoreID_4 = tunableControl.Id;
                            ActiveCoreValue_4 = tunableControl.ActiveValue;
                            DefaultCoreValue_4 = tunableControl.DefaultValue;
                        }

                        if ("5 active cores" == tunableControl.Name.ToLower())
                        {
                            ActiveCoreID_5 = tunableControl.Id;
                            ActiveCoreValue_5 = tunableControl.ActiveValue;
                            DefaultCoreValue_5 = tunableControl.DefaultValue;
                        }

                        if ("6 active cores" == tunableControl.Name.ToLower())
                        {
                            ActiveCoreID_6 = tunableControl.Id;
                            ActiveCoreValue_6 = tunableControl.ActiveValue;
                            DefaultCoreValue_6 = tunableControl.DefaultValue;
                        }

                        if (isCofficeLake)
                        {
                            if ("7 active cores" == tunableControl.Name.ToLower())
                            {
                                ActiveCoreID_7 = tunableControl.Id;
                                ActiveCoreValue_7 = tunableControl.ActiveValue;
                                DefaultCoreValue_7 = tunableControl.DefaultValue;
                            }

                            if ("8 active cores" == tunableControl.Name.ToLower())
                            {
                                ActiveCoreID_8 = tunableControl.Id;
                                ActiveCoreValue_8 = tunableControl.ActiveValue;
                                DefaultCoreValue_8 = tunableControl.DefaultValue;
                            }
                        }

                        if ("memory multiplier" == tunableControl.Name.ToLower())
                        {
                            MemoryMultiplierID = tunableControl.Id;
                            // The active multiplier is truncated to int, so 26.0 becomes 26, and
                            // is reported to the application after the loop.
                            memoryValue = (int)tunableControl.ActiveValue;
                        }

                        if ("memory clock multiplier" == tunableControl.Name.ToLower())
                        {
                            MemoryClockMultiplierID = tunableControl.Id;
                        }

                        // Unlike the other names, this one is compared case-sensitively against
                        // the full name, including the ® sign.
                        if ("Intel® Extreme Memory Profile" == tunableControl.Name)
                        {
                            MemoryProfile = tunableControl.Id;
                        }

                        if (tunableControl.Name.ToLower() == "processor core ratio")
                        {
                            this.OC_ID = tunableControl.Id;
                        }
                    }
                }
                // The ready message also creates and starts the one-second readings timer.
                this.sendMessage(true);

                // The memory multiplier is reported only when it was found and is nonzero, as
                // message 20183 with the value in wParam.
                if (memoryValue != 0)
                {
                    SendMessage(DragonCenter_hWnd, 20183, (IntPtr)memoryValue, (IntPtr)0);
                }

                GameCenter.Helpers.Log("Readly Intel OverClock");
                return;
            }
            // Reached only when the processor core was reported as not tunable; the application
            // receives the failure message instead.
            this.sendMessage(false);
            GameCenter.Helpers.Log("Error");
        }

        /// <summary>
        /// 恢復預設OC值
        /// </summary>
        private void setDefault_OC()
        {
            // Runs from the constructor when no controlling handle was supplied. It repeats the
            // control discovery from InitializeIntelOverClock but tunes each per-core control to
            // its default as soon as it is found. It skips the memory controls, sends no messages
            // and never starts the timer.
            if (ocLibrary == null)
            {
                ocLibrary = new IntelOverclockingLibrary();
                ocLibrary.Initialize();
            }

            if (ocLibrary == null) GameCenter.Helpers.Log("ocLibrary is still null after Initialize()");

            // Must run before the loop so that cores 7 and 8 are restored only on matching
            // processors.
            isCofficeLake = Iscofficelake();

            if (IsSupportedOverclock())
            {
                theMonitor = ocLibrary.MonitoringLib;
                theMonitor.Initialize();


                theMonitorList = theMonitor.GetAvailableMonitors();
                var tunableControlsList = ocLibrary.TuningLib.GetAvailableControls();
                foreach (var tunableControl in tunableControlsList)
                {
                    if (tunableControl.Name != null)
                    {
                        if ("1 active core" == tunableControl.Name.ToLower())
                        {
                            ActiveCoreID_1 = tunableControl.Id;
                            ActiveCoreValue_1 = tunableControl.ActiveValue;
                            DefaultCoreValue_1 = tunableControl.DefaultValue;

                            // Tuning happens inside the loop, one core at a time, in whatever
                            // order the library lists its controls.
                            Tune(ActiveCoreID_1, DefaultCoreValue_1);
                        }

                        if ("2 active cores" == tunableControl.Name.ToLower())
                        {
                            ActiveCoreID_2 = tunableControl.Id;
                            ActiveCoreValue_2 = tunableControl.ActiveValue;
                            DefaultCoreValue_2 = tunableControl.DefaultValue;

                            Tune(ActiveCoreID_2, DefaultCoreValue_2);
                        }

                        if ("3 active cores" == tunableControl.Name.ToLower())
                        {
                            ActiveCoreID_3 = tunableControl.Id;
                            ActiveCoreValue_3 = tunableControl.ActiveValue;
                            DefaultCoreValue_3 = tunableControl.DefaultValue;

                            Tune(ActiveCoreID_3, DefaultCoreValue_3);
                        }

                        if ("4 active cores" == tunableControl.Name.ToLower())
                        {
                            ActiveCoreID_4 = tunableControl.Id;
                            ActiveCoreValue_4 = tunableControl.ActiveValue;
                            DefaultCoreValue_4 = tunableControl.DefaultValue;
                            Tune(ActiveCoreID_4, DefaultCoreValue_4);
                        }

                        if ("5 active cores" == tunableControl.Name.ToLower())
                        {
                            ActiveCoreID_5 = tunableControl.Id;
                            ActiveCoreValue_5 = tunableControl.ActiveValue;
                            DefaultCoreValue_5 = tunableControl.DefaultValue;

                            Tune(ActiveCoreID_5, DefaultCoreValue_5);
                        }

                        if ("6 active cores" == tunableControl.Name.ToLower())
                        {
                            ActiveCoreID_6 = tunableControl.Id;
                            ActiveCoreValue_6 = tunableControl.ActiveValue;
                            DefaultCoreValue_6 = tunableControl.DefaultValue;

                            Tune(ActiveCoreID_6, DefaultCoreValue_6);
                        }

                        if (isCofficeLake)
                        {
                            if ("7 active cores" == tunableControl.Name.ToLower())
                            {
                                ActiveCoreID_7 = tunableControl.Id;
                                ActiveCoreValue_7 = tunableControl.ActiveValue;
                                DefaultCoreValue_7 = tunableControl.DefaultValue;
                                Tune(ActiveCoreID_7, DefaultCoreValue_7);
                            }

                            if ("8 active cores" == tunableControl.Name.ToLower())
                            {
                                ActiveCoreID_8 = tunableControl.Id;
                                ActiveCoreValue_8 = tunableControl.ActiveValue;
                                DefaultCoreValue_8 = tunableControl.DefaultValue;
                                Tune(ActiveCoreID_8, DefaultCoreValue_8);
                            }
                        }

                        // OC_ID is recorded here although this path never tunes it.
                        if (tunableControl.Name.ToLower() == "processor core ratio")
                        {
                            OC_ID = tunableControl.Id;
                        }
                    }

                }

                GameCenter.Helpers.Log("Readly Intel OverClock");
                return;
            }
            GameCenter.Helpers.Log("Error");
        }

        /// <summary>
        /// 回傳目前的OC值 給【DragonCenter】
        /// </summary>
        /// <param name="voltage"></param>
        /// <param name="Cpu_frequency"></param>
        private void sendMessage(double voltage, double Cpu_frequency)
        {
            // Nothing is sent unless a controlling handle was parsed from the command line.
            if (DragonCenter_hWnd != (IntPtr)0)
            {
                try
                {
                    // The values are scaled by 100 and truncated to an integer wParam so the
                    // fraction survives: a voltage of 1.25 is sent as 125, and a frequency of 4200
                    // as 420000. Send errors are ignored.
                    SendMessage(DragonCenter_hWnd, 1215, (IntPtr)(voltage * 100), (IntPtr)0);
                    SendMessage(DragonCenter_hWnd, 1216, (IntPtr)(Cpu_frequency * 100), (IntPtr)0);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// 回傳OC準備好沒 給【DragonCenter】
        /// </summary>
        /// <param name="value"></param>
        private void sendMessage(bool value)
        {
            // Status codes: 12015 means ready, 2215 means not ready, and 22015 is sent when
            // sending a status fails; hWnd goes in wParam so the application knows which window to
            // reply to.
            if (DragonCenter_hWnd != (IntPtr)0)
            {
                try
                {
                    if (value)
                    {
                        SendMessage(DragonCenter_hWnd, 12015, hWnd, (IntPtr)0);
                        //啟動timer 回報OC欄位的值
                        checkIntel_CPU_Value_timer = new System.Windows.Forms.Timer();
                        // One tick per second, and each tick sends two readings.
                        checkIntel_CPU_Value_timer.Interval = 1000;
                        checkIntel_CPU_Value_timer.Tick += new EventHandler(checkIntel_CPU_Value_timer_Tick);
                        checkIntel_CPU_Value_timer.Enabled = true;
                    }
                    else
                    {
                        SendMessage(DragonCenter_hWnd, 2215, hWnd, (IntPtr)0);
                    }
                }
                catch (Exception)
                {
                    // If sending the status throws, the failure code is sent instead.
                    SendMessage(DragonCenter_hWnd, 22015, hWnd, (IntPtr)0);
                }
            }
            else
            {
                SendMessage(DragonCenter_hWnd, 22015, hWnd, (IntPtr)0);
            }
        }
    }
}
