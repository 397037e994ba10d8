/*
 * Turns job events into updates of DataManager's backup job, sync, backup and incremental lists.
 * The events are a job file plus an action, a job status and type change, an import result, or a
 * UIJobData that is already built. Each public constructor does all the work. It sets _filePath,
 * loads the job into _uiJobData through PreUpdating, picks an ActionStatus and passes it to
 * Updating, which calls the matching DataManager list operation. Merge jobs take a separate path
 * for .nbi files that may already be deleted. _filePath must be set before PreUpdating runs, and
 * ConvertToNbiJobData replaces both _filePath and _uiJobData, so later steps see the backup file's
 * data.
 */
using System;
using NBEngineLib;
using Ellemex.BackItUp.Models;
using Ellemex.BackItUp.ViewModels;
using Utilities.Log;

namespace BackItUp.NotifyingAndUpdating
{
    public class NotifyUpdating : IDisposable
    {
        /// <summary>
        /// Path of the job or .nbi file that PreUpdating loads; ConvertToNbiJobData may overwrite
        /// it with the backup file path read from the job.
        /// </summary>
        string _filePath;

        /// <summary>
        /// Current job model; it stays null until a load succeeds or a caller supplies it, and
        /// Updating does nothing while it is null.
        /// </summary>
        UIJobData _uiJobData;

        /// <summary>
        /// Taken from DataManager.Instance when the object is created; every list update in
        /// Updating goes through it.
        /// </summary>
        DataManager _dataManager = DataManager.Instance;

        ActionStatus _actionEnum;

        private NotifyUpdating() { }
        
        /// <summary>
        /// Loads the job file at the given path and applies the action to it; if loading fails,
        /// nothing is updated.
        /// </summary>
        public NotifyUpdating(String strfilePath, ActionStatus action)
        {
            _filePath = strfilePath;
            if (!PreUpdating())
            {
                return;
            }
            Updating(action);
        }

        /// <summary>
        /// For .nbi files only, fills _uiJobData: a missing file yields a UIJobData built as
        /// deleted from its path, and an existing file is loaded through PreUpdating.
        /// </summary>
        private void UpdateDriveIncBackup(string strfilePath)
        {
            bool bFlag = false;
            _filePath = strfilePath;
            string ext = System.IO.Path.GetExtension(strfilePath);
            // The comparison is case-sensitive, so a path ending in ".NBI" returns here.
            if (!ext.Equals(".nbi"))
            {
                return;
            }
            // The file counts as deleted when it no longer exists on disk at the time of the
            // event.
            bool isDeleted = !System.IO.File.Exists(strfilePath);
            if (isDeleted)
            {
                bFlag = PreUpdating(isDeleted, strfilePath);
            }
            else
            {
                bFlag = PreUpdating();
            }
        }

        /// <summary>
        /// Reports only a removed .nbi file: a UIJobData marked as deleted is passed to
        /// DataManager.UpdateFileIncBackup.
        /// </summary>
        private void UpdateFileIncBackup(string strfilePath)
        {
            bool bFlag = false;
            _filePath = strfilePath;
            string ext = System.IO.Path.GetExtension(strfilePath);
            if (!ext.Equals(".nbi"))
            {
                return;
            }
            bool isDeleted = !System.IO.File.Exists(strfilePath);
            if (isDeleted)
            {
                bFlag = PreUpdating(isDeleted, strfilePath);
            }
            // An existing file never sets bFlag, so only a deleted .nbi file gets past this point.
            if (!bFlag)
            {
                return;
            }
            if (_uiJobData != null)
            {
                DataManager.Instance.UpdateFileIncBackup(strfilePath, _uiJobData);
            }
        }

        /// <summary>
        /// Merge jobs go straight to the incremental helpers. Other events are kept only for
        /// started, completed, failed or halted jobs whose type passes the filters below. The job
        /// file is then loaded and mapped to an action.
        /// </summary>
        public NotifyUpdating(JobStatus jobStatus, JobType jobType,NBBackupType backupType, String strfilePath)
        {        
            switch (jobType)
            {
                case JobType.eJobMergeDriveBackup:
                    {
                        UpdateDriveIncBackup(strfilePath);
                        return;
                    }
                case JobType.eJobMergeFileBackup:
                    {
                        UpdateFileIncBackup(strfilePath);
                        return;
                    }
            }
            
            /*
             * Fileter with different job status 
             */
            if (jobStatus ==JobStatus.eJobStarted  ||
                jobStatus == JobStatus.eJobCompleted ||
                jobStatus == JobStatus.eJobFailed ||
                jobStatus == JobStatus.eJobHalted)
            {

                _filePath = strfilePath;

                // A default job is a drive backup, a file sync or a zero backup type, run as
                // either a no-type job or a one-click job.
                bool isDefaultJob = (backupType == NBBackupType.eDriveIncrementalBackup ||
                     backupType == NBBackupType.eDriveNormalBackup ||
                     backupType == NBBackupType.eFileSync ||
                     backupType == 0) &&
                     (jobType == JobType.eJobNoType ||
                         jobType == JobType.eJobOneClickBackup);

                // Any of these trigger kinds counts as scheduled, whatever the backup type.
                bool isScheduledJob = jobType == JobType.eJobManual ||
                         jobType == JobType.eJobOnce ||
                         jobType == JobType.eJobWeekly ||
                         jobType == JobType.eJobMonthly ||
                         jobType == JobType.eJobMonthlyDOW ||
                         jobType == JobType.eJobHourly ||
                         jobType == JobType.eJobAtLogon ||
                         jobType == JobType.eJobAtSystemStart ||
                         jobType == JobType.eJobOnDirChange ||
                         jobType == JobType.eJobContinuousFileBackup ||
                         jobType == JobType.eJobOnIdle ||
                         jobType == JobType.eJobOnPlugDeviceIn ||
                         jobType == JobType.eJobDaily;

                // Events for jobs that are neither default nor scheduled are dropped without
                // loading the file.
                if (!isDefaultJob && !isScheduledJob)
                {
                        return;
                    }

                    // File smart backups are skipped even when their job type passes the filters
                    // above.
                    if (backupType == NBBackupType.eFileSmartBackup)
                        return;

                    if (!PreUpdating())
                    {
                        return;
                    }

                    if (_uiJobData != null)
                    {
                        // Only a finished job (completed, canceled, failed or shut down) is handed
                        // to the sync or backup dashboard task, depending on IsDalvetiaSync.
                        if (_uiJobData.JobExecutionStatus == JobStatus.eJobCompleted
                        || _uiJobData.JobExecutionStatus == JobStatus.eJobCanceled
                        || _uiJobData.JobExecutionStatus == JobStatus.eJobFailed
                        || _uiJobData.JobExecutionStatus == JobStatus.eJobComputerShutDown)
                        {
                            if (_uiJobData.IsDalvetiaSync)
                            {
                                Dalvetia.Dashboard.SyncTask.Instance.LastUIJobData = _uiJobData;
                            }
                            else
                            {
                                Dalvetia.Dashboard.BackupTask.Instance.LastUIJobData = _uiJobData;
                            }
                        }
                    }

                    // The branch follows the loaded job's BackupType, while "started" is read from
                    // the jobStatus argument. For example, a drive incremental job that has just
                    // started gives eUpdateADriveBackupJob, which only refreshes the job entry;
                    // once completed it gives eUpdateDriveBackup, which also adds the backup file
                    // to the backup list.
                    if (_uiJobData.BackupType == NBBackupType.eFileSync)
                    {
                        _actionEnum = ActionStatus.eUpdateAsyncJob;
                    }
                    else if (_uiJobData.BackupType == NBBackupType.eDriveNormalBackup || _uiJobData.BackupType == NBBackupType.eDriveIncrementalBackup)
                    {
                        if (jobStatus == JobStatus.eJobStarted)
                        {
                            _actionEnum = ActionStatus.eUpdateADriveBackupJob;
                        }
                        else
                        {
                            _actionEnum = ActionStatus.eUpdateDriveBackup;                        
                        }
                    }
                    else
                    {
                        // For all other backup types, a start refreshes the job entry, and any
                        // later status goes to the sync list or the file backup path depending on
                        // IsDalvetiaSync.
                        if (jobStatus == JobStatus.eJobStarted)
                        {
                            _actionEnum = ActionStatus.eUpdateAFileBackupJob;
                        }
                        else
                        {
                            if (_uiJobData.IsDalvetiaSync)
                            {
                                _actionEnum = ActionStatus.eUpdateAsyncJob;
                            }
                            else
                            {
                                _actionEnum = ActionStatus.eUpdateFileBackup;
                            }
                        }
                    }
                    Updating(_actionEnum);
            }
        }



        /// <summary>
        /// Acts only on a successful import: the imported file is loaded, a file sync job is added
        /// to the sync list, and any other job is added as a file backup job.
        /// </summary>
        public NotifyUpdating(String strfilePath, bool bImportSuccess)
        {
            if (bImportSuccess)
            {
                _filePath = strfilePath;
                if (!PreUpdating())
                {
                    return;
                }

                if (_uiJobData.BackupType == NBBackupType.eFileSync)
                {
                    _actionEnum = ActionStatus.eCreateAsyncJob;
                }
                else
                {
                    _actionEnum = ActionStatus.eCreateAFileBackupJob;
                }
                Updating(_actionEnum);
            }

        }

        /// <summary>
        /// Uses the given job model without reading any file; a null model is ignored.
        /// </summary>
        public NotifyUpdating(UIJobData JobData, ActionStatus action)
        {
            if (JobData != null)
            {
                _uiJobData = JobData;
                this.Updating(action);
            }
        }

        /// <summary>
        /// A deleted file cannot be loaded, so a UIJobData built only from its path stands in for
        /// it; otherwise the normal load runs.
        /// </summary>
        Boolean PreUpdating(bool isDeleted, string strFilePath)
        {
            if (isDeleted)
            {
                _uiJobData = new UIJobData(false, isDeleted, strFilePath);
                return true;
            }
            return PreUpdating();
        }

        /// <summary>
        /// .nbi files are marked non-local and anything else local; either keeps the file it was
        /// loaded from as its JobFilePath. A load exception is logged and returns false. _uiJobData is assigned only after a successful Load, so on failure it
        /// keeps its earlier value.
        /// </summary>
        Boolean PreUpdating()
        {
            try
            {
                IJobData jobData = new JobData();
                if (jobData != null)
                {
                    string strExt = System.IO.Path.GetExtension(_filePath);
                    bool bLocal = true;
                    if (strExt.Equals(".nbi"))
                    {
                        bLocal = false;
                    }

                    jobData.Load(READ_DATA_TYPES.RD_DEFAULT,
                                _filePath,
                                false,
                                false);

                    _uiJobData = new UIJobData(jobData,bLocal);
                    _uiJobData.JobFilePath = _filePath;
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps each action to one DataManager list and an add, update or remove operation; actions
        /// not listed here change nothing.
        /// </summary>
        Boolean Updating(ActionStatus action)
        {
            if (_uiJobData == null)
            {
                return false;
            }

            switch (action)
            {
                case ActionStatus.eCreateADriveBackupJob:
                case ActionStatus.eCreateAFileBackupJob:
                    {
                        _dataManager.UpdateBackUpJobList(_uiJobData, UpDatingEnum.eAdd);
                        break;
                    }
                case ActionStatus.eUpdateAFileBackupJob:
                case ActionStatus.eUpdateADriveBackupJob:
                case ActionStatus.eRunABackupJob:
                case ActionStatus.eToggleABackupJob:
                    {
                        // A toggle is not an execution, so LastExecuted keeps its value; running
                        // and updating stamp the current local time.
                        if (action != ActionStatus.eToggleABackupJob)
                            _uiJobData.LastExecuted = DateTime.Now;
                        // A sync job that arrives with a backup-job action is updated in the sync
                        // list instead.
                        if (_uiJobData.IsDalvetiaSync)
                        {
                            _dataManager.UpdateSyncList(_uiJobData, UpDatingEnum.eUpdate);
                        }
                        else
                        {
                            _dataManager.UpdateBackUpJobList(_uiJobData, UpDatingEnum.eUpdate);
                        }
                        break;
                    }
                case ActionStatus.eDeleteABackupJob:
                    {
                        _dataManager.UpdateBackUpJobList(_uiJobData, UpDatingEnum.eRemove);
                        break;
                    }
                case ActionStatus.eDeleteABackupList:
                    {
                        _dataManager.UpdateBackupList(_uiJobData, UpDatingEnum.eRemove);
                        break;
                    }
                // First the job entry is updated. Then, if the job's backup file can be loaded,
                // the backup file is added to the backup list. ConvertToNbiJobData replaces
                // _uiJobData between the two calls, so the add uses the backup file's data.
                case ActionStatus.eUpdateFileBackup:
                    {
                        _dataManager.UpdateBackUpJobList(_uiJobData, UpDatingEnum.eUpdate);

                        if (ConvertToNbiJobData())
                        {
                            _dataManager.UpdateBackupList(_uiJobData, UpDatingEnum.eAdd);
                        }

                        break;
                    }
                // Same two steps as the file backup case: update the job entry, then add the
                // loaded backup file to the backup list.
                case ActionStatus.eUpdateDriveBackup:
                    {
                        _dataManager.UpdateBackUpJobList(_uiJobData, UpDatingEnum.eUpdate);

                        if (ConvertToNbiJobData())
                        {
                            _dataManager.UpdateBackupList(_uiJobData, UpDatingEnum.eAdd);
                        }

                        break;
                    }
                case ActionStatus.eCreateAsyncJob:
                    {
                        _dataManager.UpdateSyncList(_uiJobData, UpDatingEnum.eAdd);
                        break;
                    }
                case ActionStatus.eUpdateAsyncJob:
                case ActionStatus.eToggleAsyncJob:
                case ActionStatus.eRunAsyncJob:
                    {
                        if (action != ActionStatus.eToggleAsyncJob)
                            _uiJobData.LastExecuted = DateTime.Now;
                        _dataManager.UpdateSyncList(_uiJobData, UpDatingEnum.eUpdate);
                        break;
                    }
                case ActionStatus.eDeleteAsyncJob:
                    {
                        _dataManager.UpdateSyncList(_uiJobData, UpDatingEnum.eRemove);
                        break;
                    }
                case ActionStatus.eImportAJob:
                    {
                        _dataManager.UpdateBackUpJobList(_uiJobData, UpDatingEnum.eAdd);
                        break;
                    }
            }
            return false;
        }

        /// <summary>
        /// For a job, reads the backup file path from its BACKUPFILEPATH property; a backup list
        /// keeps the current _filePath. An empty path or a load exception returns false and leaves
        /// _uiJobData as it was. On success, _uiJobData is replaced with a non-local UIJobData
        /// built from the backup file.
        /// </summary>
        Boolean ConvertToNbiJobData()
        {
            if (!_uiJobData.IsBackupList)
            {
                // "as String" gives null when the property is not a string, and the next check
                // then treats it as no backup file.
                _filePath = _uiJobData.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPFILEPATH) as String;
            }
            if (string.IsNullOrEmpty(_filePath))
            {
                return false;
            }

            IJobData jobData = new JobData();
            try
            {
                jobData.Load(READ_DATA_TYPES.RD_OPEN_BACKUP_FOR_RESTORE,
                            _filePath,
                            false,
                            false);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.ToString());
                return false;
            }


            _uiJobData = new UIJobData(jobData, false);

            return true;
        }
        /// <summary>
        /// Only runs if Dispose was never called, since Dispose suppresses finalization.
        /// </summary>
        ~NotifyUpdating()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool isDisposing)
        {
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Dispose(true) followed by SuppressFinalize keeps the finalizer from calling
            // Dispose(false) later.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
