// Stand-in for the interop assembly of the Windows Script Host object model (IWshRuntimeLibrary),
// a COM type library that these machines lack: interop declarations only, with the members that
// NasMapHelper calls to put a NAS shortcut on the desktop. Its ids are this declaration's own;
// no COM server stands behind them here.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: Guid("EC6AACCC-685E-48B3-9E52-ADBB7ED09E04")]
[assembly: ImportedFromTypeLib("IWshRuntimeLibrary")]

namespace IWshRuntimeLibrary
{
    /// <summary>
    /// A collection of the shell's, such as its special folders, by name.
    /// </summary>
    [ComImport, Guid("71147036-98F9-433A-A1CF-2FF2BE7EC05F"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IWshCollection
    {
        /// <summary>
        /// The item of that name (for the special folders, the folder's path).
        /// </summary>
        [DispId(0)]
        object Item([In] ref object Index);
    }

    /// <summary>
    /// A shortcut (.lnk file), written by Save.
    /// </summary>
    [ComImport, Guid("72526A91-B15C-4872-BF8A-3DC641EE7C80"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IWshShortcut
    {
        /// <summary>The shortcut's description.</summary>
        [DispId(1001)]
        string Description { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>The icon file (and index) that the shortcut shows.</summary>
        [DispId(1002)]
        string IconLocation { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>The path that the shortcut opens.</summary>
        [DispId(1003)]
        string TargetPath { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>Writes the shortcut to its file.</summary>
        [DispId(2000)]
        void Save();
    }

    /// <summary>
    /// The shell: its special folders and the shortcuts it creates.
    /// </summary>
    [ComImport, Guid("41933518-074D-4B83-8C9A-C45E2F909FCC"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IWshShell
    {
        /// <summary>The special folders (Desktop, Programs, ...).</summary>
        [DispId(100)]
        IWshCollection SpecialFolders { [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>A shortcut at PathLink (an IWshShortcut), not yet saved.</summary>
        [DispId(1002)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateShortcut([In, MarshalAs(UnmanagedType.BStr)] string PathLink);
    }

    /// <summary>
    /// The shell's COM class, created with new.
    /// </summary>
    [ComImport, Guid("41933518-074D-4B83-8C9A-C45E2F909FCC"), CoClass(typeof(WshShellClass))]
    public interface WshShell : IWshShell
    {
    }

    /// <summary>
    /// The class behind WshShell.
    /// </summary>
    [ComImport, Guid("72949B05-F7FB-4D54-977C-DE486F706232"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class WshShellClass : IWshShell, WshShell
    {
        /// <summary>The special folders (Desktop, Programs, ...).</summary>
        [DispId(100)]
        public virtual extern IWshCollection SpecialFolders { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>A shortcut at PathLink (an IWshShortcut), not yet saved.</summary>
        [DispId(1002)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object CreateShortcut([In, MarshalAs(UnmanagedType.BStr)] string PathLink);
    }
}
