// Stand-in for the Windows API Code Pack's taskbar (Microsoft.WindowsAPICodePack.Taskbar), with
// only the members that the dashboard calls. It does not drive the Windows taskbar: it reports
// the taskbar as unsupported, and the progress it is given goes nowhere.
using System;

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    /// <summary>
    /// The state of a window's progress bar on its taskbar button.
    /// </summary>
    public enum TaskbarProgressBarState
    {
        /// <summary>No progress bar.</summary>
        NoProgress = 0,

        /// <summary>A progress bar that moves without a value.</summary>
        Indeterminate = 1,

        /// <summary>A progress bar that shows its value.</summary>
        Normal = 2,

        /// <summary>A progress bar that shows an error.</summary>
        Error = 4,

        /// <summary>A progress bar that shows a pause.</summary>
        Paused = 8
    }

    /// <summary>
    /// The progress shown on the windows' taskbar buttons.
    /// </summary>
    public class TaskbarManager
    {
        private static readonly TaskbarManager instance = new TaskbarManager();

        private TaskbarManager()
        {
        }

        /// <summary>
        /// Whether the taskbar's progress can be shown; this stand-in can't show it.
        /// </summary>
        public static bool IsPlatformSupported
        {
            get { return false; }
        }

        /// <summary>
        /// The taskbar of this process.
        /// </summary>
        public static TaskbarManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Sets the progress of the window's button, in percent of maximumValue.
        /// </summary>
        public void SetProgressValue(int currentValue, int maximumValue, IntPtr windowHandle)
        {
        }

        /// <summary>
        /// Sets the state of the window's progress bar.
        /// </summary>
        public void SetProgressState(TaskbarProgressBarState state, IntPtr windowHandle)
        {
        }
    }
}
