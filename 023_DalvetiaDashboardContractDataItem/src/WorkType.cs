/*
 * Declares the kinds of work as an enum whose members get implicit values from zero, in
 * declaration order.
 */
namespace Dalvetia.Dashboard.Contract.DataItem
{
    /// <summary>
    /// What a request asks the SNS workers to do, and what a callback answers.
    /// </summary>
    public enum WorkType
    {
        /// <summary>
        /// eNONE is 0, so an unset WorkType field or default(WorkType) holds it.
        /// </summary>
        eNONE,
        /// <summary>
        /// Each member is one more than the one before, so inserting a member anywhere but the end
        /// renumbers all later ones.
        /// </summary>
        Upload,
        Download,
        AutoUpload,
        AutoDownload,
        UploadStarted,
        Share,
        Save,
        SavingFiles,
        eUpload,
        eBackup,
        BackupAll,
        BackupAllNow,
        CheckLogin,
        Login,
        LogOut,
        CheckNetworkAndLoginState,
        ForceCheckNetworkAndLoginState,
        QueryNetworkAndLoginState,
        GetAccountState,
        GetAlbumList,
        ForceGetAlbumList,
        GetAllAlbumList,
        GetNewFiles,
        ForceGetNewFiles,
        ForGetNewFiles,
        ForGetNewFilesFromWeb,
        GetNewFilesCount,
        GetFileList,
        GetHistoryRecords,
        GetNewestDateTimePhotoRecords,
        UpdateLatestDateTime,
        QueryRunningTask,
        QueryRunning,
        QueryRunning0,
        GetStatus,
        WriteLog,
        Synchromize,
        Save_UpdateExpiredMediaItem,
        CheakQuoto,
        CheckRemind,
        UserMaintaince,
        /// <summary>
        /// Cloud, the last member, is 42.
        /// </summary>
        Cloud
    }
}
