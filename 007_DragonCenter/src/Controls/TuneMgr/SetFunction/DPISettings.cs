using System;
using System.Runtime.InteropServices;

namespace Dragon_Center.Controls.TuneMgr.SetFunction
{
    /// <summary>The display scaling of the primary screen, from Windows.</summary>
    public static class DPISettings
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
        private const int LOGPIXELSX = 88;

        /// <summary>The current scaling in percent, e.g. 150.</summary>
        public static int GetCurrentDPI()
        {
            IntPtr dc = GetDC(IntPtr.Zero);
            int dpi = GetDeviceCaps(dc, LOGPIXELSX);
            ReleaseDC(IntPtr.Zero, dc);
            return dpi * 100 / 96;
        }
    }
}
