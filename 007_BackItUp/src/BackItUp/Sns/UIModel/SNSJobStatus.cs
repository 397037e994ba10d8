namespace BackItUp.Sns.UIModel
{
    /// <summary>
    /// The state of a service's share or save job, as the dashboard shows it.
    /// </summary>
    public enum SNSJobStatus
    {
        eNone,
        NotConfigured,
        NotConnected,
        NotFound,
        AccountRemoved,
        Enabled,
        Scheduled,
        eJobScheduled,
        Waiting,
        Waiting_Connection,
        Holding,
        Preparing,
        QueryFiles,
        Start,
        JOB_STATUS_RUNNING,
        eJobRunning,
        ProcessInData,
        NBEProcessing,
        NBEProcessing_Waiting,
        Upload,
        Uploading,
        eDownloading,
        eQuota,
        Pausing,
        Paused,
        eJobPaused,
        Resume,
        eInterrupt,
        eJobHalted,
        Out_Of_Space,
        TimedOut,
        Cancelled,
        eCanceled,
        eJobCanceled,
        Faulted,
        eFail,
        eJobFailed,
        Completed,
        eDownloadComplete
    }
}
