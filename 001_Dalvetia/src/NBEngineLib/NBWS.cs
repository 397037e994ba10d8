using System.Runtime.InteropServices.Expando;
using System.Security;

namespace NBEngineLib
{
    /// <summary>
    /// Numeric values are fixed because callers may compare or store them as integers;
    /// eFileUpdateBackup continues from 1, so inserting a member would shift every later value.
    /// </summary>
    public enum NBBackupType
    {
        eFileNormalBackup = 0,
        eFileIncrementalBackup = 1,
        /// <summary>
        /// Implicitly 2; members after it count upward from here.
        /// </summary>
        eFileUpdateBackup,
        eFileDifferentialBackup,
        eDriveNormalBackup,
        eDriveIncrementalBackup,
        eFileSync,
        eNoBackup,
        eFileSmartBackup,
    };

    /// <summary>
    /// Values are powers of two so list kinds can be combined with bitwise OR; eNBListNone (zero)
    /// selects nothing.
    /// </summary>
    public enum NBHistoryListType
    {
        /// <summary>
        /// Zero means no bit is set, so it cannot be tested with a bitwise AND.
        /// </summary>
        eNBListNone = 0,
        eNBListDatabase = 1,
        eNBListDriveBackup = 2,
        eNBListFileBackup = 4,
        eNBListSync = 8,
        eNBListJob = 16,
        eNBLocalBackups = 32,
        eNBCacheData = 64,
        eNBOneClickBackups = 128,
        eNBOnlineBackups = 256
    }

    // All of the delete type flags
    public enum NBDeleteType
    {
        // Stops the deletion of any binary data
        eNBDeleteNone = 0x00000000,
        // Set this flag to remove the history file information.
        eNBDeleteHistory = 0x00000001,
        // Set this to delete all the files in the history list
        eNBDeleteContents = 0x00000002,
        // Set this for to delete all the content of all the history items
        eNBDeleteAllDays = 0x00000004,
        // Set this to delete any dependent history items
        eNBDeleteDependents = 0x00000008,
        // this flag means only delete this days history
        eNBDeleteThisDay = 0x00000010,
        // this flag is used for delete contents and then delete job
        eNBDeleteContentsAndJob = 0x00000020,
        //this flag is used to delete all days and merged data files.
        eNBDeleteAllDaysAndMergedData = 0x00000040,
        // For file sync, deletes all synced files and the sync plan history
        eNBDeleteSyncPlanAndContents = 0x00000080
    }
}
