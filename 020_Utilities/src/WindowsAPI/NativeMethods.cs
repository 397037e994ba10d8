using System.Runtime.InteropServices;

namespace Utilities.WindowsAPI
{
    /// <summary>
    /// How ChangeWindowMessageFilter treats a message: let it through from processes of lower
    /// integrity, or block it again.
    /// </summary>
    public enum ChangeWindowMessageFilterFlags : uint
    {
        /// <summary>Let the message through.</summary>
        MSGFLT_ALLOW = 1,

        /// <summary>Block the message again.</summary>
        MSGFLT_DISALLOW = 2
    }

    /// <summary>
    /// User32 calls of the process as a whole.
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>
        /// Adds a message to, or removes it from, the messages that the process's windows take
        /// from processes of lower integrity (Vista and later).
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ChangeWindowMessageFilter(uint message, ChangeWindowMessageFilterFlags flag);
    }
}
