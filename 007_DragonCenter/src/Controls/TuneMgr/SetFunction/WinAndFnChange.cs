using System;
using System.Runtime.InteropServices;

namespace Dragon_Center.Controls.TuneMgr.SetFunction
{
    /// <summary>
    /// Embedded-controller reads and writes: a WMI query over SCM's pipe ("\\.\pipe\simple"), and EC
    /// memory through the EC register driver (App.Memory_IO), where the EC's RAM at 0xFC000800 + r
    /// is register r.
    /// </summary>
    public static class WinAndFnChange
    {
        private const uint EcRam = 0xFC000800;

        /// <summary>Sends one request and returns the reply as an integer, or -1.</summary>
        private static int CallPipe(string request)
        {
            IntPtr inBuffer = Marshal.StringToHGlobalAnsi(request);
            IntPtr outBuffer = Marshal.AllocHGlobal(360);
            try
            {
                Marshal.WriteByte(outBuffer, 0);
                bool ret = SCM.CallNamedPipe("\\\\.\\pipe\\simple", inBuffer, (uint)request.Length + 1, outBuffer, 360, out uint lpBytesRead, 0);
                return ret && int.TryParse(Marshal.PtrToStringAnsi(outBuffer), out int value) ? value : -1;
            }
            finally
            {
                Marshal.FreeHGlobal(inBuffer);
                Marshal.FreeHGlobal(outBuffer);
            }
        }

        /// <summary>
        /// Reads a WMI value (query plus index); when the query fails, reads the same byte from EC
        /// memory at ecAddress.
        /// </summary>
        public static int GetWMI_ValueInEC(string wmiQuery, int index, uint ecAddress)
        {
            int value = CallPipe(wmiQuery + index);
            return value != -1 ? value : (int)PELRAVEL_App_Service_ReadMemory(ecAddress);
        }

        public static uint PELRAVEL_App_Service_ReadMemory(uint address)
        {
            return App.Memory_IO.Read((address - EcRam).ToString("X2"))[0];
        }

        public static void PELRAVEL_App_Service_WriteMemory(uint address, uint value)
        {
            App.Memory_IO.Write((address - EcRam).ToString("X2"), ((byte)value).ToString("X"));
        }
    }
}
