namespace Ellemex.BackItUp.Models
{
    /// <summary>
    /// What happened to a plan or backup, for NotifyUpdating to bring DataManager's lists up to
    /// date: a backup plan (file or drive), a sync plan (Async), or a backup of a plan.
    /// </summary>
    public enum ActionStatus
    {
        eCreateAFileBackupJob,
        eCreateADriveBackupJob,
        eUpdateAFileBackupJob,
        eUpdateADriveBackupJob,
        eRunABackupJob,
        eToggleABackupJob,
        eDeleteABackupJob,
        eImportAJob,
        eUpdateFileBackup,
        eUpdateDriveBackup,
        eDeleteABackupList,
        eCreateAsyncJob,
        eUpdateAsyncJob,
        eRunAsyncJob,
        eToggleAsyncJob,
        eDeleteAsyncJob,
    }
}
