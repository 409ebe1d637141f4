/*
 * Gives other code a single call that pins a window on top of the z-order, leaving its position
 * and size unchanged.
 */
using System;
using System.Runtime.InteropServices;

namespace XtuUiLauncher
{
	internal static class NativeMethods
	{
		/// <summary>
		/// Win32's special insert-after value that puts the window in the topmost band.
		/// </summary>
		private static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);

		private const uint SWP_NOSIZE = 0x0001;

		private const uint SWP_NOMOVE = 0x0002;

		[DllImport("user32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

		/// <summary>Puts the window above all non-topmost windows, keeping its place and size.</summary>
		public static bool SetWindowTopMost(IntPtr hWnd)
		{
			// The move and size flags make SetWindowPos ignore the zero coordinates. A false
			// result leaves its error code readable through Marshal.GetLastWin32Error.
			return SetWindowPos(hWnd, HWND_TOPMOST, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE);
		}
	}
}
