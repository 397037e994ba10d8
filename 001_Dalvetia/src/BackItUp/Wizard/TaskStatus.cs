/*
 * Lists task states that the wizard host's Start overloads receive.
 */
namespace BackItUp.Wizard
{
    public enum TaskStatus
    {
        /// <summary>
        /// Value zero, so this is the enum's default.
        /// </summary>
        None,
        TaskRunning,
        TaskStop,
        TaskConfigure,
        TaskSearch,
        TaskAbout,
        TaskRestore,
        TaskUpdate,
        TaskStart,
        TaskJob
    }
}
