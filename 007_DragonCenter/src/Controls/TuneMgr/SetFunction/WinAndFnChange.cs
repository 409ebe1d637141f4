using System;
using System.Runtime.InteropServices;

namespace Dragon_Center.Controls.TuneMgr.SetFunction
{
    /// <summary>
    /// Embedded-controller reads and writes over SCM's pipe ("\\.\pipe\simple"): a WMI query as
    /// SCM sends it, and EC memory as the class "PELRAVEL_Memory" indexed by its address
    /// ("root\WMI:Q:PELRAVEL_Memory:Memory:&lt;address&gt;", set with ":S:" and a trailing value).
    /// </summary>
    public static class WinAndFnChange
    {
        private const string MemoryQuery = "root\\WMI:Q:PELRAVEL_Memory:Memory:";
        private const string MemorySet = "root\\WMI:S:PELRAVEL_Memory:Memory:";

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
        /// memory at ecAddress. When both fail it gives 0, so no bit reads as set.
        /// </summary>
        public static int GetWMI_ValueInEC(string wmiQuery, int index, uint ecAddress)
        {
            int value = CallPipe(wmiQuery + index);
            return Math.Max(0, value != -1 ? value : CallPipe(MemoryQuery + ecAddress));
        }

        public static uint PELRAVEL_App_Service_ReadMemory(uint address)
        {
            return (uint)Math.Max(0, CallPipe(MemoryQuery + address));
        }

        public static void PELRAVEL_App_Service_WriteMemory(uint address, uint value)
        {
            CallPipe(MemorySet + address + ":" + value);
        }
    }
}
