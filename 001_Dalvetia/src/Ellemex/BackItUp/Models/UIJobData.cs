using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using BackItUp.Common;
using Ellemex.BackItUp.ViewModels;
using NBEngineLib;
using Utilities;
using Utilities.Log;

namespace Ellemex.BackItUp.Models
{
    /// <summary>
    /// One plan (a job of the engine) or one backup of a plan, as the dashboard's lists show it:
    /// the engine's job data (Data) with the values that the screens read from it, the plan's run
    /// state, and the calls that save, run and switch the plan on or off.
    /// </summary>
    public class UIJobData : ModelBase
    {
        private static NBBridgeLib.INBTaskScheduler taskScheduler;

        private IJobData data;
        private JobStatus jobExecutionStatus = JobStatus.eJobNoStatus;
        private EnableState jobEnableState = EnableState.Enabled;
        private DateTime lastExecuted;
        private List<PathListItemWrapper> targetPaths;
        private bool isTargetPathsRead;

        /// <summary>
        /// Wraps the engine's job data: a plan when isJob is true, else one backup of a plan (as
        /// the engine's history and a backup file (.nbi) give them).
        /// </summary>
        public UIJobData(IJobData jobData, bool isJob)
        {
            IsBackupList = !isJob;
            Data = jobData;
            LastExecuted = BackupDateTime;
        }

        /// <summary>
        /// Stands for a plan or backup whose file (filePath) can no longer be loaded, such as a
        /// backup file that was deleted; it has no job data.
        /// </summary>
        public UIJobData(bool isJob, bool isDeleted, string filePath)
        {
            IsBackupList = !isJob;
            IsDeleted = isDeleted;
            JobFilePath = filePath;
        }

        #region Engine data

        /// <summary>
        /// The engine's job data. Setting it (again, after changing its properties) reads the
        /// plan's name and guid from it anew, and a backup's file path.
        /// </summary>
        public IJobData Data
        {
            get { return data; }
            set
            {
                data = value;
                if (data != null)
                {
                    Name = GetString(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME);
                    JobGuid = GetString(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBGUID);
                    if (IsBackupList)
                    {
                        JobFilePath = GetString(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPFILEPATH);
                    }
                    BackupDateTime = GetDate(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_LATEST_DATE);
                }
                OnPropertyChanged("Data");
            }
        }

        /// <summary>The plan's name, which also names its scheduled task.</summary>
        public string Name { get; set; }

        /// <summary>The plan's unique id; the backups of a plan carry the plan's.</summary>
        public string JobGuid { get; set; }

        /// <summary>The unique id of a backup.</summary>
        public string BackupGuid
        {
            get { return GetString(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUP_GUID); }
        }

        /// <summary>
        /// The file of the backup, or the plan's own file (the one it was loaded from or saved
        /// to; none while the dashboard doesn't know it), never its backup's.
        /// </summary>
        public string JobFilePath { get; set; }

        /// <summary>The name of the plan's backup.</summary>
        public string BackupName
        {
            get { return GetString(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPNAME); }
        }

        /// <summary>The plan's description as the engine keeps it.</summary>
        public string JobDescription
        {
            get { return GetString(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DESCRIPTION); }
        }

        /// <summary>The description of a sync plan (a sync plan keeps it as any plan does).</summary>
        public string SyncDescription
        {
            get { return JobDescription; }
        }

        /// <summary>When the backup was made (for a plan: its latest backup).</summary>
        public DateTime BackupDateTime { get; set; }

        /// <summary>When the plan starts (its schedule's start).</summary>
        public DateTime JobStartDate
        {
            get { return GetDate(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE); }
            set { SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBSTARTDATE, value); }
        }

        /// <summary>The plan's schedule (once, daily, weekly, continuously...).</summary>
        public JobType JobType
        {
            get { return (JobType)GetInt(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE); }
            set { SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE, value); }
        }

        /// <summary>The kind of backup (full, incremental, drive, sync...).</summary>
        public NBBackupType BackupType
        {
            get { return (NBBackupType)GetInt(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE); }
            set { SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE, value); }
        }

        /// <summary>The medium of the plan's target.</summary>
        public Medium_Type MediumType
        {
            get { return (Medium_Type)GetInt(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRGMEDIA); }
        }

        /// <summary>The cloud of a plan whose target is online storage.</summary>
        public Cloud_Type CloudType
        {
            get { return (Cloud_Type)GetInt(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRG_CLOUD_TYPE); }
        }

        /// <summary>How many backups of a numbered plan are kept; older ones are dropped.</summary>
        public int INumberOfBackupToKeep
        {
            get { return GetInt(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_NUMBER_OF_BACKUPS_TO_KEEP); }
        }

        /// <summary>The plan's sources, as the engine keeps them.</summary>
        public List<PathListItemWrapper> SourcePaths
        {
            get { return ReadPathLists(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCE_IPATHLISTITEM); }
        }

        /// <summary>
        /// The plan's targets: read from the engine the first time, then the list that was set
        /// (the wizard sets the targets the user chose before the plan is saved).
        /// </summary>
        public List<PathListItemWrapper> TargetPaths
        {
            get
            {
                if (!isTargetPathsRead)
                {
                    targetPaths = ReadPathLists(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGET_IPATHLISTITEM);
                    isTargetPathsRead = true;
                }
                return targetPaths;
            }
            set
            {
                targetPaths = value;
                isTargetPathsRead = true;
            }
        }

        /// <summary>The serial numbers of the devices that the plan's targets lie on.</summary>
        public IEnumerable<string> TargetDeviceIds
        {
            get { return TargetPaths == null ? Enumerable.Empty<string>() : TargetPaths.Where(list => list.Paths != null).SelectMany(list => list.Paths).Select(path => path.DeviceUId); }
        }

        /// <summary>The product id of the target the plan was last saved to (Dropbox, a DAS...).</summary>
        public string targetType { get; set; }

        /// <summary>The folder on its target that a sync plan was last saved to copy into.</summary>
        public string rootFolder { get; set; }

        #endregion

        #region State

        /// <summary>True for a backup of a plan, false for the plan itself.</summary>
        public bool IsBackupList { get; private set; }

        /// <summary>True when the file of the plan or backup was deleted.</summary>
        public bool IsDeleted { get; private set; }

        /// <summary>
        /// True for a local backup whose file is gone: the history still lists it, but it can't be
        /// restored from.
        /// </summary>
        public bool IsDirtyBackup
        {
            get { return IsBackupList && MediumType != Medium_Type.eOnlineStorage && !File.Exists(JobFilePath); }
        }

        /// <summary>True for a sync plan (Smart Copy), false for a backup plan.</summary>
        public bool IsDalvetiaSync
        {
            get { return data != null && BackupType == NBBackupType.eFileSync; }
        }

        /// <summary>True for a sync plan's entry in the history.</summary>
        public bool IsSyncJob
        {
            get { return IsDalvetiaSync; }
        }

        /// <summary>False for a plan on the maker's own cloud, which the dashboard can't run.</summary>
        public bool IsNotEllemexCloudPlan { get; set; } = true;

        /// <summary>Where the plan's run stands, as the engine last reported it.</summary>
        public JobStatus JobExecutionStatus
        {
            get { return jobExecutionStatus; }
            set
            {
                jobExecutionStatus = value;
                OnPropertyChanged("JobExecutionStatus");
            }
        }

        /// <summary>Whether the plan's scheduled task is switched on.</summary>
        public EnableState JobEnableState
        {
            get { return jobEnableState; }
            set
            {
                jobEnableState = value;
                OnPropertyChanged("JobEnableState");
            }
        }

        /// <summary>When the plan last ran.</summary>
        public DateTime LastExecuted
        {
            get { return lastExecuted; }
            set
            {
                lastExecuted = value;
                OnPropertyChanged("LastExecuted");
            }
        }

        /// <summary>The progress that a halted run had reached.</summary>
        public int LastHaltedProgress { get; set; }

        /// <summary>The title of the plan's schedule, as the schedule page shows it.</summary>
        public string ScheduleTypeDisplayName
        {
            get { return UtilityFunctions.LoadString(GetScheduleTypeStringId(JobType)); }
        }

        /// <summary>The description of the plan's schedule.</summary>
        public string ScheduleTypeDescription
        {
            get { return UtilityFunctions.LoadString(GetScheduleTypeStringId(JobType) + "_DESC"); }
        }

        /// <summary>
        /// The engine's bridge to the Windows scheduled tasks that run the plans; null when the
        /// bridge isn't installed.
        /// </summary>
        public NBBridgeLib.INBTaskScheduler TaskScheduler
        {
            get
            {
                if (taskScheduler == null)
                {
                    Type type = Type.GetTypeFromProgID("NBBridge.NBTaskScheduler");
                    taskScheduler = type == null ? null : (NBBridgeLib.INBTaskScheduler)Activator.CreateInstance(type);
                }
                return taskScheduler;
            }
        }

        #endregion

        #region Plan calls

        /// <summary>
        /// Writes the plan to its file through the engine (which also schedules it); a plan that
        /// no list holds yet (by its guid) joins the dashboard's plan lists (a sync plan the sync
        /// list). Failed when the engine refuses it.
        /// </summary>
        public ResultCode Save()
        {
            if (data == null)
            {
                return ResultCode.InvalidParams;
            }

            try
            {
                bool isNew = !DataManager.Instance.JobList.Concat(DataManager.Instance.SyncJobList).Any(job => job.JobGuid == JobGuid);
                data.Save(READ_DATA_TYPES.RD_DEFAULT, JobFilePath ?? string.Empty);
                Data = data;
                if (isNew)
                {
                    new global::BackItUp.NotifyingAndUpdating.NotifyUpdating(this, IsDalvetiaSync ? ActionStatus.eCreateAsyncJob : ActionStatus.eCreateAFileBackupJob);
                }
                return ResultCode.OK;
            }
            catch (COMException ex)
            {
                Loger.WriteLine("UIJobData.Save({0}): {1}", Name, ex.Message);
                return ResultCode.Failed;
            }
        }

        /// <summary>
        /// Runs the plan now: its scheduled task is started, and the lists learn that it ran.
        /// </summary>
        public void Run()
        {
            if (TaskScheduler == null)
            {
                throw new COMException("The engine's task scheduler isn't installed.");
            }

            TaskScheduler.RunTask(Name);
            JobExecutionStatus = JobStatus.eJobStarted;
            new global::BackItUp.NotifyingAndUpdating.NotifyUpdating(this, IsDalvetiaSync ? ActionStatus.eRunAsyncJob : ActionStatus.eRunABackupJob);
        }

        /// <summary>
        /// Switches the plan's scheduled task off when it is on, and on when it is off.
        /// </summary>
        public void ToggleStatus()
        {
            EnableState newState = JobEnableState == EnableState.Enabled ? EnableState.Disabled : EnableState.Enabled;
            if (TaskScheduler != null)
            {
                TaskScheduler.EnableTask(Name, newState == EnableState.Enabled);
            }
            JobEnableState = newState;
            new global::BackItUp.NotifyingAndUpdating.NotifyUpdating(this, IsDalvetiaSync ? ActionStatus.eToggleAsyncJob : ActionStatus.eToggleABackupJob);
        }

        /// <summary>
        /// The plan as the usage data reports it (its target, its sources' kinds and, for a backup
        /// plan, its schedule).
        /// </summary>
        public UserDataCollection.PlanData GetCollectedPlanData(bool isBackupPlan)
        {
            var plan = new UserDataCollection.PlanData
            {
                backup_id = JobGuid,
                jobFile = JobFilePath
            };

            var target = TargetPaths == null ? null : TargetPaths.Where(list => list.Paths != null).SelectMany(list => list.Paths).FirstOrDefault();
            if (target != null)
            {
                plan.sn = target.DeviceUId;
                plan.bPublic = target.bPublic;
                switch (target.MediaType)
                {
                    case Medium_Type.eOnlineStorage:
                        plan.targetType = UserDataCollection.TargetType.Cloud;
                        plan.backupCloud = target.ProductId;
                        break;
                    case Medium_Type.eNetwork:
                        plan.targetType = UserDataCollection.TargetType.Nas;
                        break;
                    default:
                        plan.targetType = UserDataCollection.TargetType.Das;
                        break;
                }
            }

            var sources = SourcePaths;
            if (sources != null)
            {
                foreach (var source in sources.Where(list => !list.IsExcluded))
                {
                    plan.bDefaultSetting |= source.IsDefault;
                    plan.bPersonal |= source.MyFiletype == PATHLIST_TYPE.Personal || source.MyFiletype == PATHLIST_TYPE.AllLocalFiles;
                    plan.bDocument |= source.MyFiletype == PATHLIST_TYPE.Documents;
                    plan.bMusic |= source.MyFiletype == PATHLIST_TYPE.Music;
                    plan.bPicture |= source.MyFiletype == PATHLIST_TYPE.Images;
                    plan.bVideo |= source.MyFiletype == PATHLIST_TYPE.Videos;
                    plan.bCustom |= source.MyFiletype == PATHLIST_TYPE.Custom;
                }
            }

            if (isBackupPlan)
            {
                plan.schedule = JobType.ToString();
            }
            return plan;
        }

        #endregion

        #region Static

        /// <summary>
        /// A name that no plan of the dashboard has yet: "Plan 1", "Plan 2"... (the first number
        /// free).
        /// </summary>
        public static string GetUniqueJobName()
        {
            var names = DataManager.Instance.JobList.Concat(DataManager.Instance.SyncJobList).Select(job => job.Name);
            return GetUniqueJobName(names);
        }

        /// <summary>
        /// The first of "Plan 1", "Plan 2"... that isn't among existingNames; names are compared
        /// without regard to case, as the plans' files and scheduled tasks are.
        /// </summary>
        public static string GetUniqueJobName(IEnumerable<string> existingNames)
        {
            var taken = new HashSet<string>(existingNames.Where(name => name != null), StringComparer.OrdinalIgnoreCase);
            string format = UtilityFunctions.LoadString("IDS_UNIQUE_PLAN_NAME");
            for (int number = 1; ; number++)
            {
                string name = string.Format(format, number);
                if (!taken.Contains(name))
                {
                    return name;
                }
            }
        }

        /// <summary>
        /// The plan's own folder under the target path: each plan writes its backups to a folder
        /// named by its guid, so plans on one target never share one.
        /// </summary>
        public static string GetFullTargetPath(string targetPath, string jobGuid)
        {
            if (string.IsNullOrEmpty(jobGuid) || targetPath.TrimEnd('\\').EndsWith(jobGuid, StringComparison.OrdinalIgnoreCase))
            {
                return targetPath;
            }
            return targetPath.TrimEnd('\\') + "\\" + jobGuid + "\\";
        }

        /// <summary>True for the engine's restore jobs (of files, drives or backups).</summary>
        public static bool IsRestoreJob(JobType jobType)
        {
            return jobType == JobType.eJobFileRestore || jobType == JobType.eJobDriveRestore || jobType == JobType.eFileBackupRestore;
        }

        /// <summary>True for the jobs that merge a plan's backups.</summary>
        public static bool IsMergeJob(JobType jobType)
        {
            return jobType == JobType.eJobMergeFileBackup || jobType == JobType.eJobMergeDriveBackup;
        }

        /// <summary>True for the drive (image) backup types.</summary>
        public static bool IsDriveBackupType(NBBackupType backupType)
        {
            return backupType == NBBackupType.eDriveNormalBackup || backupType == NBBackupType.eDriveIncrementalBackup;
        }

        /// <summary>
        /// The name of the plan that a job belongs to: a merge job is named after its plan with
        /// "_" and its own suffix ("Plan 1_merge" belongs to "Plan 1"); any other job is the plan.
        /// </summary>
        public static string ParseOwnerJobName(string jobName, JobType jobType)
        {
            if (jobName == null || !IsMergeJob(jobType))
            {
                return jobName;
            }
            int end = jobName.LastIndexOf('_');
            return end > 0 ? jobName.Substring(0, end) : jobName;
        }

        private static string GetScheduleTypeStringId(JobType jobType)
        {
            switch (jobType)
            {
                case JobType.eJobOnce:
                    return "IDS_SCHEDULE_TYPE_SNAPSHOT";
                case JobType.eJobMonthly:
                case JobType.eJobMonthlyDOW:
                    return "IDS_SCHEDULE_TYPE_MONTHLY";
                case JobType.eJobWeekly:
                    return "IDS_SCHEDULE_TYPE_WEEKLY";
                case JobType.eJobDaily:
                    return "IDS_SCHEDULE_TYPE_DAILY";
                case JobType.eJobHourly:
                    return "IDS_SCHEDULE_TYPE_HOURLY";
                default:
                    return "IDS_SCHEDULE_TYPE_CONTINUOUSLY";
            }
        }

        #endregion

        #region Engine access

        private string GetString(NB_JOBDATA_PROPERTY_TYPE type)
        {
            return data == null ? null : data.GetProperty(type) as string;
        }

        private int GetInt(NB_JOBDATA_PROPERTY_TYPE type)
        {
            object value = data == null ? null : data.GetProperty(type);
            return value == null ? 0 : Convert.ToInt32(value);
        }

        private DateTime GetDate(NB_JOBDATA_PROPERTY_TYPE type)
        {
            object value = data == null ? null : data.GetProperty(type);
            return value is DateTime ? (DateTime)value : DateTime.MinValue;
        }

        private void SetProperty(NB_JOBDATA_PROPERTY_TYPE type, object value)
        {
            if (data != null)
            {
                data.SetProperty(type, value);
            }
        }

        private List<PathListItemWrapper> ReadPathLists(NB_JOBDATA_COLLECTION_TYPE type)
        {
            INBCollection collection = data == null ? null : data.GetCollection(type) as INBCollection;
            if (collection == null)
            {
                return null;
            }
            var lists = new List<PathListItemWrapper>();
            NBCollectionWrapper.ConvertAll<PathListItemWrapper, IPathListItem>(collection, lists, item => new PathListItemWrapper(item));
            UtilityFunctions.DisposeCOMObject(collection);
            return lists;
        }

        #endregion
    }
}
