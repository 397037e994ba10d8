using System;
using System.Runtime.InteropServices;

namespace Utilities.WindowsAPI
{
    /// <summary>
    /// The user32 monitor calls and structures that a borderless window needs to size itself to
    /// a monitor's work area when maximized.
    /// </summary>
    public static class User32API
    {
        /// <summary>
        /// A point in screen pixels.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            /// <summary>The horizontal coordinate.</summary>
            public int x;

            /// <summary>The vertical coordinate.</summary>
            public int y;
        }

        /// <summary>
        /// A rectangle by its edges, in screen pixels.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            /// <summary>The left edge.</summary>
            public int left;

            /// <summary>The top edge.</summary>
            public int top;

            /// <summary>The right edge.</summary>
            public int right;

            /// <summary>The bottom edge.</summary>
            public int bottom;
        }

        /// <summary>
        /// The sizes that WM_GETMINMAXINFO lets a window adjust.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MINMAXINFO
        {
            /// <summary>Reserved.</summary>
            public POINT ptReserved;

            /// <summary>The size of the maximized window.</summary>
            public POINT ptMaxSize;

            /// <summary>The position of the maximized window, relative to its monitor.</summary>
            public POINT ptMaxPosition;

            /// <summary>The smallest tracking size.</summary>
            public POINT ptMinTrackSize;

            /// <summary>The largest tracking size.</summary>
            public POINT ptMaxTrackSize;
        }

        /// <summary>
        /// A monitor's whole area and its work area (the area without the taskbar).
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class MONITORINFO
        {
            /// <summary>The structure's size, set before the call.</summary>
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));

            /// <summary>The monitor's whole area.</summary>
            public RECT rcMonitor = new RECT();

            /// <summary>The monitor's work area.</summary>
            public RECT rcWork = new RECT();

            /// <summary>Flags; 1 marks the primary monitor.</summary>
            public int dwFlags = 0;
        }

        /// <summary>
        /// The monitor that holds the window (flags: 2 for the nearest one).
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr MonitorFromWindow(IntPtr hwnd, int flags);

        /// <summary>
        /// Fills info with the monitor's areas.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO info);
    }
}
