namespace Dalvetia.Dashboard.Contract.DataItem
{
    /// <summary>
    /// The state of a task, of one of its files or of a download run.
    /// </summary>
    public enum TaskState
    {
        NotStart,
        Working,
        Running,
        Pause,
        UserPaused,
        Halted,
        SystemHalted,
        Cancelled,
        UserCanceled,
        Success,
        Completed,
        Failed,
        Error
    }
}
