using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Dragon_Center.Libraries
{
    public static class FileProcess
    {
        public static string CombinePath(params string[] paths)
        {
            return Path.Combine(paths);
        }

        /// <summary>
        /// Starts the program on a background thread, so the UI does not wait for it.
        /// </summary>
        public static void StartExecutionThread(string exePath)
        {
            new Thread(() =>
            {
                try
                {
                    Process.Start(new ProcessStartInfo(exePath) { WorkingDirectory = Path.GetDirectoryName(exePath) });
                }
                catch (System.Exception ex)
                {
                    Helpers.Log(ex.Message);
                }
            }) { IsBackground = true }.Start();
        }
    }

    public static class Helpers
    {
        public static void Log(string message)
        {
            GameCenter.Helpers.Log(message);
        }
    }

    /// <summary>
    /// This machine's product name, as the BIOS reports it.
    /// </summary>
    public class SysInfo
    {
        public string MarketingName { get; set; } =
            Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\HARDWARE\DESCRIPTION\System\BIOS", "SystemProductName", "") as string;
    }
}
