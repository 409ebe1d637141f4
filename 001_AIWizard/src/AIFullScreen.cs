using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace AI_Wizard
{
    /// <summary>
    /// Primary screen parameters for the start: the screen and working-area widths, the
    /// small-screen test, battery detection, and a per-user cache file that later starts read
    /// instead of measuring again.
    /// </summary>
    public class AIFullScreen
    {
        // The window takes 1395/1920 of the screen width (MainWindow.SizeChange) and large
        // screens place it 420 from the left (App.OnStartup).
        private const double mWindowShare = 1395.0d / 1920.0d;
        private const int mLeftReserveBoundary = 420;

        private string mCacheFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AI Wizard", "AIFullScreen.ini");

        public int AIScreenWidth { get; private set; }
        public int AIScreenWorkingWidth { get; private set; }
        public int AIReserveBoundary { get; set; }
        public int AIWindowWidth { get; set; }
        public double AIWindowWidthRate { get; set; }

        public AIFullScreen()
        {
            AIScreenWidth = Screen.PrimaryScreen.Bounds.Width;
            AIScreenWorkingWidth = Screen.PrimaryScreen.WorkingArea.Width;
        }

        /// <summary>
        /// Reads the cached parameters; false when the file is missing or unreadable, and then
        /// nothing is changed.
        /// </summary>
        public bool UpdateParameter()
        {
            try
            {
                string[] values = File.ReadAllLines(mCacheFile);
                int screenWidth = int.Parse(values[0], CultureInfo.InvariantCulture);
                int screenWorkingWidth = int.Parse(values[1], CultureInfo.InvariantCulture);
                int reserveBoundary = int.Parse(values[2], CultureInfo.InvariantCulture);
                int windowWidth = int.Parse(values[3], CultureInfo.InvariantCulture);
                double windowWidthRate = double.Parse(values[4], CultureInfo.InvariantCulture);

                AIScreenWidth = screenWidth;
                AIScreenWorkingWidth = screenWorkingWidth;
                AIReserveBoundary = reserveBoundary;
                AIWindowWidth = windowWidth;
                AIWindowWidthRate = windowWidthRate;
                return true;
            }
            catch (Exception) { }

            return false;
        }

        /// <summary>
        /// Small when the window would run past the right edge once placed 420 from the left,
        /// counted in device-independent units: below 1536 wide at 100% scaling.
        /// </summary>
        public bool IsSmallScreen()
        {
            double dpi;
            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                dpi = graphics.DpiX;

            double screenWidth = AIScreenWidth * 96.0d / dpi;
            return mLeftReserveBoundary + screenWidth * mWindowShare > screenWidth;
        }

        /// <summary>
        /// False only when Windows reports no system battery; true when it can't tell.
        /// </summary>
        public bool IsBatteryInstalled()
        {
            try
            {
                return SystemInformation.PowerStatus.BatteryChargeStatus != BatteryChargeStatus.NoSystemBattery;
            }
            catch (Exception) { }

            return true;
        }

        /// <summary>
        /// Writes the parameters to the cache; a failed write only means the next start measures
        /// again.
        /// </summary>
        public void CreateFile()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(mCacheFile));
                File.WriteAllLines(mCacheFile, new string[]
                {
                    AIScreenWidth.ToString(CultureInfo.InvariantCulture),
                    AIScreenWorkingWidth.ToString(CultureInfo.InvariantCulture),
                    AIReserveBoundary.ToString(CultureInfo.InvariantCulture),
                    AIWindowWidth.ToString(CultureInfo.InvariantCulture),
                    AIWindowWidthRate.ToString("R", CultureInfo.InvariantCulture)
                });
            }
            catch (Exception) { }
        }
    }
}
