/*
 * The window runs in one of two modes, chosen by the command line. With any argument, it registers
 * a scheduled task built from the embedded XML resource, replaces the task's first action with one
 * that runs TwiceRestart.exe from the startup folder, and closes. Without arguments, it deletes
 * that task and picks an icon from the machine's model name read through WMI. It then sizes itself
 * to the screen, and on load shows localized text and plays a countdown storyboard whose
 * completion restarts the system. The static assembly resolver is hooked up from Main so that
 * embedded DLLs resolve before this class is used.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Management;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml;
using Microsoft.Win32.TaskScheduler;
using Action = Microsoft.Win32.TaskScheduler.Action;
using Application = System.Windows.Forms.Application;
using Screen = System.Windows.Forms.Screen;

namespace TwiceRestart
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow: Window
    {
        /// <summary>
        /// Looks up a missing assembly as the resource "TwiceRestart.Dll.&lt;simple name&gt;.dll".
        /// For example, "Microsoft.Win32.TaskScheduler, Version=…" maps to
        /// "TwiceRestart.Dll.Microsoft.Win32.TaskScheduler.dll". Returning null leaves the runtime
        /// to fail the load as usual.
        /// </summary>
        internal static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            var dllName = "TwiceRestart.Dll." + new AssemblyName(args.Name).Name + ".dll";
            using (var stream = typeof(MainWindow).Assembly.GetManifestResourceStream(dllName))
            {
                if (stream == null)
                {
                    return null;
                }
                var data = new byte[stream.Length];
                stream.Read(data, 0, data.Length);
                return Assembly.Load(data);
            }
        }

        public MainWindow()
        {
            var args = Environment.GetCommandLineArgs();
            // The argument's value is never inspected; its presence alone selects registration
            // mode.
            if (args.Length > 1)
            {
                var sDestination_FP = Application.StartupPath;
                using (var ts = new TaskService())
                {
                    var td = ts.NewTask();
                    var xmldoc = new XmlDocument();
                    var xml = Properties.Resources.SchedulerXML;
                    xmldoc.InnerXml = xml;
                    td.XmlText = xmldoc.InnerXml.ToString();
                    // The first action from the XML is replaced, so the task launches the
                    // executable from wherever it is installed now.
                    td.Actions.RemoveAt(0);
                    td.Actions.Add(new ExecAction(sDestination_FP + "\\TwiceRestart.exe"));
                    // The task name matches the one deleted below, so the two modes pair up: one
                    // run schedules the task and the next run clears it.
                    ts.RootFolder.RegisterTaskDefinition("PELRAVEL_Dragon Center_Restart", td);
                }
                // Returning here skips InitializeComponent, so this mode never builds the window's
                // content.
                Close();
                return;
            }


            // The false argument tolerates a missing task, and the empty catch ignores any other
            // failure so that the window still opens.
            try
            {
                using (var ts = new TaskService())
                {
                    ts.RootFolder.DeleteTask("PELRAVEL_Dragon Center_Restart", false);
                }
            }
            catch (Exception)
            {
            }

            InitializeComponent();

            var BTMarketingName = GetMarketingName();

            var FileName = "Gaming.ico";
            // The checks run in order, so the gaming tests win over the W tests. An empty name
            // from a failed WMI query falls through to General.ico.
            if (BTMarketingName.IndexOf("G") == 0 || BTMarketingName.Contains("Vortex G") || BTMarketingName.Contains("VR ONE"))
            {
                FileName = "Gaming.ico";
            }
            else if (BTMarketingName.IndexOf("W") == 0 || BTMarketingName.Contains("Vortex W"))
            {
                FileName = "WorkStation.ico";
            }
            else
            {
                FileName = "General.ico";
            }
            this.Icon = new BitmapImage(new Uri("pack://application:,,,/TwiceRestart;component/Icon/" + FileName));//設定應用程式icon

            SizeChange();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the exact names "zh-tw" and "zh-cn" get Chinese text; any other culture, such
            // as "zh-hk", gets English.
            var CurrentLanguage = CultureInfo.CurrentUICulture.Name.ToLower();
            switch (CurrentLanguage)
            {
                case "zh-tw":
                    lbl_gw_title.Text = "加載程序完成後系統將自動重啟";
                    lbl_gw_content.Text = "請不要執行任何的應用程式或軟體";
                    lbl_gw_title.FontFamily = lbl_gw_content.FontFamily = new FontFamily("Microsoft JhengHei");
                    break;
                case "zh-cn":
                    lbl_gw_title.Text = "加载程序完成后系统将自动重启";
                    lbl_gw_content.Text = "请不要执行任何的应用程序或软件";
                    lbl_gw_title.FontFamily = lbl_gw_content.FontFamily = new FontFamily("Microsoft JhengHei");
                    break;
                default:
                    lbl_gw_title.Text = "System will restart automatically after loading program";
                    lbl_gw_content.Text = "Please do not execute any application or software";
                    lbl_gw_title.FontFamily = lbl_gw_content.FontFamily = new FontFamily("Segoe WP Semibold");
                    break;
            }
            var sb = FindResource("Countdown_Storyboard") as Storyboard;
            // The handler is attached before Begin, so the restart fires once the countdown
            // finishes.
            sb.Completed += Sb_Completed;
            sb.Begin();
        }

        private void Sb_Completed(object sender, EventArgs e)
        {
            // "-r -t 0" restarts at once, with no grace period.
            Process.Start(@"C:\WINDOWS\system32\shutdown.exe", "-r -t 0");
        }

        /// <summary>
        /// Returns the Name of the first Win32_ComputerSystemProduct row, or an empty string if
        /// there are no rows or WMI throws.
        /// </summary>
        private string GetMarketingName()
        {
            var siModelName = "";
            try
            {
                using (var searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_ComputerSystemProduct"))
                using (var results = searcher.Get())
                foreach (ManagementObject currentObject in results)
                {
                    siModelName = Convert.ToString(currentObject["Name"]);
                    break;
                }
            }
            catch (Exception)
            {
            }

            return siModelName;
        }
        private void SizeChange()
        {
            // Real Dimension
            double fReal_Width = Screen.PrimaryScreen.Bounds.Width;
            double fReal_Height = Screen.PrimaryScreen.Bounds.Height;
            // Screen scale calc.
            var fScreenWidth = SystemParameters.PrimaryScreenWidth;
            var fScreenHeight = SystemParameters.PrimaryScreenHeight;
            // This is the ratio of physical pixels to WPF units. For example, 1920 px over 1536
            // units at 125% scaling gives 1.25.
            var fRatioScreenWidth = fReal_Width / fScreenWidth;
            var fRatioScreenHeight = fReal_Height / fScreenHeight;

            // This Kit's Size
            var fWidth = 550;
            var fHeight = 356;
            // The 550×356 design size for 1920×1080 is scaled by the physical resolution and then
            // converted to WPF units. At 3840 px wide with a 1.5 ratio, 550×2/1.5 gives a width of
            // about 733.3.
            Width  = fWidth  * (fReal_Width / 1920)  / fRatioScreenWidth;
            Height = fHeight * (fReal_Height / 1080) / fRatioScreenHeight;
        }
    }
}
