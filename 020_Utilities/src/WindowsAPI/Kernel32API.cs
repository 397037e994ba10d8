using System;
using System.Runtime.InteropServices;

namespace Utilities.WindowsAPI
{
    /// <summary>
    /// What SetThreadExecutionState asks of the system, combined as flags.
    /// </summary>
    [Flags]
    public enum ThreadStateEnum : uint
    {
        /// <summary>The system must not sleep.</summary>
        ES_SYSTEM_REQUIRED = 0x00000001,

        /// <summary>The request holds until it is changed again.</summary>
        ES_CONTINUOUS = 0x80000000
    }

    /// <summary>
    /// Kernel32 calls.
    /// </summary>
    public static class Kernel32API
    {
        /// <summary>
        /// Keeps the system awake while a long transfer runs (ES_SYSTEM_REQUIRED | ES_CONTINUOUS),
        /// or lets it sleep again (ES_CONTINUOUS alone); returns the previous state.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern ThreadStateEnum SetThreadExecutionState(ThreadStateEnum flags);
    }
}
