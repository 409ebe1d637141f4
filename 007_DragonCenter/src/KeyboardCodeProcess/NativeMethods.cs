/*
 * Declares two user32 functions: one maps key codes under a keyboard layout, the other returns a
 * layout handle.
 */
using System;
using System.Runtime.InteropServices;

namespace KeyboardCodeProcess
{
    internal static class NativeMethods
    {
        [DllImport("user32.dll")]
        internal static extern uint MapVirtualKeyEx(uint uCode, uint uMapType, IntPtr dwhkl);

        [DllImport("user32.dll")]
        internal static extern IntPtr GetKeyboardLayout(uint idThread);
    }
}
