// Stand-in for the NBBridgeLib type library of the backup engine's bridge (a COM server these
// machines lack): an interop declaration of the one interface the dashboard names, with just the
// members it calls. Its ids are this declaration's own; nothing implements it here.
using System.Runtime.InteropServices;

[assembly: Guid("C7AA20BF-9DE7-41D2-81A2-AA1201CD6BAC")]
[assembly: ImportedFromTypeLib("NBBridgeLib")]

namespace NBBridgeLib
{
    /// <summary>
    /// The Windows scheduled task behind each plan, reached by the task's name.
    /// </summary>
    [ComImport, Guid("0320F96C-FA0E-4CB3-91C9-E193D6BA7896"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface INBTaskScheduler
    {
        /// <summary>
        /// Tells whether the named task exists; bEnabled gets whether it is enabled.
        /// </summary>
        [DispId(1)]
        bool IsTaskEnable([In, MarshalAs(UnmanagedType.BStr)] string bstrTaskName, out bool bEnabled);

        /// <summary>
        /// Enables or disables the named task.
        /// </summary>
        [DispId(2)]
        void EnableTask([In, MarshalAs(UnmanagedType.BStr)] string bstrTaskName, [In] bool bEnable);

        /// <summary>
        /// Stops the named task if it is running.
        /// </summary>
        [DispId(3)]
        void StopTask([In, MarshalAs(UnmanagedType.BStr)] string bstrTaskName);

        /// <summary>
        /// Runs the named task now.
        /// </summary>
        [DispId(4)]
        void RunTask([In, MarshalAs(UnmanagedType.BStr)] string bstrTaskName);
    }
}
