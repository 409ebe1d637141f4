using System.Runtime.InteropServices;

namespace GE73_Sync
{
    /// <summary>
    /// These are P/Invoke entry points into PelravelHid.dll. The Cdecl convention and parameter
    /// types must match its exports exactly. deviceNum defaults to 1.
    /// </summary>
    internal class HID_Basic
    {
        [DllImport("PelravelHid.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern System.IntPtr openMyDevice(ushort VID, ushort PID, ushort MI, ushort COL, ushort deviceNum = 1);

        [DllImport("PelravelHid.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CloseDevice(System.IntPtr DevHandle);

        [DllImport("PelravelHid.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetFeature(System.IntPtr DevHandle, byte[] Data, ulong length);

        [DllImport("PelravelHid.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WriteDeviceOutput(System.IntPtr DevHandle, byte[] Data, ulong length);
    }
}
