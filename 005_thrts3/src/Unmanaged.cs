/*
 * P/Invoke declarations for Win32 calls: reading a window's screen rectangle, copying raw memory
 * between two pointers, and getting the foreground window handle.
 */
using System;
using System.Runtime.InteropServices;


namespace thrts3
{
	class Unmanaged
	{
		[DllImport("User32.Dll")]
		public static extern Int32 GetWindowRect(IntPtr hWnd, out Win32Rect rect);

		/// <summary>
		/// Field order must match the Win32 RECT layout of left, top, right, bottom, because
		/// GetWindowRect fills it through marshalling.
		/// </summary>
		public struct Win32Rect
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		[DllImport("Kernel32.dll", EntryPoint="RtlMoveMemory")] 
		public static extern void CopyMemory(IntPtr Destination, IntPtr Source, [MarshalAs(UnmanagedType.U4)] int Length);

		[DllImport("user32.dll")]
		public static extern IntPtr GetForegroundWindow();
	}
}
