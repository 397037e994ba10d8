namespace Dalvetia.Dashboard.Contract.DataItem
{
    /// <summary>
    /// What a request does to its work: Undefined starts it; Cancel, Pause and Resume act on work
    /// already queued or running.
    /// </summary>
    public enum TaskType
    {
        Undefined,
        eNone,
        Cancel,
        Pause,
        ePause,
        Resume,
        eResume
    }
}
