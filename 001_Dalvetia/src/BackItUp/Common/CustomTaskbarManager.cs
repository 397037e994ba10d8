using System;
using System.Windows;
using System.Windows.Interop;

namespace BackItUp.Common
{
    /// <summary>
    /// The window whose taskbar button shows the running jobs' progress.
    /// </summary>
    public class CustomTaskbarManager
    {
        /// <summary>
        /// The handle of the application's main window; zero before it is shown.
        /// </summary>
        public static IntPtr TaskbarWindowHandle
        {
            get
            {
                Window main = Application.Current == null ? null : Application.Current.MainWindow;
                return main == null ? IntPtr.Zero : new WindowInteropHelper(main).Handle;
            }
        }
    }
}
