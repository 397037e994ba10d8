// Stand-in for the Windows API Code Pack's core helpers (MS.WindowsAPICodePack.Internal), with
// only the members that the dashboard calls.
using System;

namespace MS.WindowsAPICodePack.Internal
{
    /// <summary>
    /// Which Windows the process runs on.
    /// </summary>
    public static class CoreHelpers
    {
        /// <summary>
        /// Whether the system is Windows 7 (NT 6.1) or later.
        /// </summary>
        public static bool RunningOnWin7
        {
            get
            {
                Version version = Environment.OSVersion.Version;
                return Environment.OSVersion.Platform == PlatformID.Win32NT
                    && (version.Major > 6 || (version.Major == 6 && version.Minor >= 1));
            }
        }
    }
}
