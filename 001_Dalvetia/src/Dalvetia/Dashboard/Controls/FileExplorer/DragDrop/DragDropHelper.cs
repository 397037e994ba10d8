using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Dalvetia.Dashboard.Controls.FileExplorer.DragDrop
{
    /// <summary>
    /// A point in the screen coordinates of the Windows API.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Win32Point
    {
        /// <summary>The horizontal coordinate.</summary>
        public int x;

        /// <summary>The vertical coordinate.</summary>
        public int y;
    }

    /// <summary>
    /// The shell's drag image helper (CLSID_DragDropHelper), which draws the dragged files'
    /// image over a drop target.
    /// </summary>
    [ComImport]
    [Guid("4657278A-411B-11d2-839A-00C04FD918D0")]
    public class DragDropHelper
    {
    }

    /// <summary>
    /// The drop target side of the shell's drag image helper (IDropTargetHelper): the drop
    /// target tells it where the drag is, and it draws the drag image.
    /// </summary>
    [ComImport]
    [Guid("4657278B-411B-11D2-839A-00C04FD918D0")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDropTargetHelper
    {
        /// <summary>The drag entered the window hwndTarget at pt.</summary>
        void DragEnter([In] IntPtr hwndTarget, [In, MarshalAs(UnmanagedType.Interface)] IDataObject dataObject, [In] ref Win32Point pt, [In] int effect);

        /// <summary>The drag left the window.</summary>
        void DragLeave();

        /// <summary>The drag moved to pt.</summary>
        void DragOver([In] ref Win32Point pt, [In] int effect);

        /// <summary>The data was dropped at pt.</summary>
        void Drop([In, MarshalAs(UnmanagedType.Interface)] IDataObject dataObject, [In] ref Win32Point pt, [In] int effect);

        /// <summary>Shows or hides the drag image.</summary>
        void Show([In] bool show);
    }
}
