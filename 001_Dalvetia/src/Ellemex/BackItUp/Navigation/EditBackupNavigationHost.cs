/*
 * Runs the navigation for editing an existing backup job around one shared UIJobData. Preprocessor
 * gives that job data to every step and sets up each step's view model, and CanNavigate lets the
 * user reach the target and schedule pages only once the earlier pages report valid data. SaveData
 * then saves the job once for each target item. Before each save it may clear the stored backup
 * file path and delete the old plan file, if the cloud type or the volume serial number differs
 * from the job before editing. The constructor keeps the target list from before the edit, and
 * SaveData compares against it, so the job data must be passed in before Preprocessor or SaveData
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Ellemex.BackItUp.Models;
using Ellemex.BackItUp.Navigation;
using NBEngineLib;
using BackItUp.Common;
using Utilities;

namespace Ellemex.BackItUp.Navigation
{
    /// <summary>
    /// The navigation host for the edit-backup wizard, whose steps all share one job object.
    /// </summary>
    public class EditBackupNavigationHost : NavigationHostBase
    {
        /// <summary>
        /// This is the job being edited. The constructor sets it, Preprocessor requires it whenever
        /// steps exist, and SaveData rewrites its properties and target list in place.
        /// </summary>
        protected UIJobData _uiJobData;

        #region Methods

        /// <summary>
        /// Returns the base result only when there are no steps. Otherwise it returns OK after it
        /// has prepared every step.
        /// </summary>
        public override ResultCode Preprocessor()
        {
            if (Steps == null)
            {
                return base.Preprocessor();
            }

            // When steps exist, job data is required, because each step gets it as UserData below.
            if (_uiJobData == null)
            {
                throw new ArgumentNullException("Have to set an UIJobData before call this method.");
            }

            // The loop sets UserData before it calls the step controller's Preprocessor, so the
            // controller can already read the job data.
            foreach (INavigationStep step in this.Steps)
            {
                step.UserData = _uiJobData;

                // Steps whose view model is not an INavigationStepController still get the job
                // data, but they skip this setup.
                var navigationStepController = step.ViewModel as INavigationStepController;
                if (navigationStepController != null)
                {
                    navigationStepController.Preprocessor(step);
                }

                // On the schedule page, the step's title and tooltip show the job's current
                // schedule type instead of fixed text.
                if (step.SourceUri == "Dalvetia.Dashboard.SelectSchedulePage")
                {
                    step.Title = _uiJobData.ScheduleTypeDisplayName;
                    step.ToolTip = _uiJobData.ScheduleTypeDescription;
                }
            }

            return ResultCode.OK;
        }

        /// <summary>
        /// Checks the target page against step 0 only, and the schedule page against steps 0 and 1.
        /// Any other destination is always allowed.
        /// </summary>
        public override bool CanNavigate(INavigationStep stepFrom, INavigationStep stepTo)
        {
            // With no steps the base rule decides, so the positional lookups below are never
            // reached on an empty list.
            if (Steps == null || Steps.Count() <= 0)
            {
                return base.CanNavigate(stepFrom, stepTo);
            }

            // Go to the Select Target Page only when the Select Source Page's data is valid.
            //
            if (stepTo != null && stepTo.SourceUri == "Dalvetia.Dashboard.SelectTargetsPage")
            {
                // The target page is allowed only by step 0. If its view model is not an
                // INavigationBarController, the check falls through to the final true.
                INavigationBarController viewModel = Steps.ElementAt(0).ViewModel as INavigationBarController;
                if (viewModel != null)
                {
                    return viewModel.IsValidData;    // Go to the Select Target when the Select Source data is valid.
                }
            }

            // Go to the Select Schedule Page only when both Select Source Page and Select Target Page's data are valid.
            //
            if (stepTo != null && stepTo.SourceUri == "Dalvetia.Dashboard.SelectSchedulePage")
            {
                // Step 1 must exist here, because ElementAt(1) is read when the destination is the
                // schedule page.
                INavigationBarController firstViewModel = Steps.ElementAt(0).ViewModel as INavigationBarController;
                INavigationBarController secondViewModel = Steps.ElementAt(1).ViewModel as INavigationBarController;

                if (firstViewModel != null && secondViewModel != null)
                {
                    return firstViewModel.IsValidData && secondViewModel.IsValidData;
                }
                else if (firstViewModel == null && secondViewModel != null)
                {
                    // When the first view model is not an INavigationBarController, only the
                    // second page's validity counts. If the second is missing, the method falls
                    // through to true.
                    return secondViewModel.IsValidData;
                }
            }

            // When the view models needed above cannot be cast, this falls back to allowing
            // navigation.
            return true;
        }

        /// <summary>
        /// Saves the job once for each target item and stops at the first save that does not return
        /// OK. That failing code is returned, and OK is returned when nothing is saved.
        /// </summary>
        public override ResultCode SaveData()
        {
            // Without job data, its engine data or a target list there is nothing to save, and OK
            // is returned with no side effects.
            if (_uiJobData == null || _uiJobData.Data == null || _uiJobData.TargetPaths == null)
            {
                return ResultCode.OK;
            }

            // A value of 0 means no volume serial number is known, so the volume comparison below
            // is skipped.
            long sourceVolumeSN = 0;
            // Break only leaves the inner loop. Each list's first item overwrites the value, so
            // the first item of the last non-empty pre-edit list wins.
            foreach (PathListItemWrapper list in this.TargetPathsBeforeEdit)
            {
                List<PathItemWrapper> itemList = list.Paths;
                foreach (PathItemWrapper item in itemList)
                {
                    sourceVolumeSN = item.VolumeSN;
                    break;
                }
            }

            // Save existing job.
            //
            string configFile = _uiJobData.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPFILEPATH);
            string planFile = string.Empty;

            // The plan file is the job's own folder joined with the file name of the stored backup
            // file path. For example, a backup path "D:\b\job.nbk" and a job file path
            // "C:\j\x.xml" give "C:\j\job.nbk". With no backslash past the start of the path,
            // or no known job file (a plan listed from the engine's history), planFile stays
            // empty and nothing is deleted later.
            int fileNameStartPos = configFile.LastIndexOf('\\');
            if (fileNameStartPos > 0 && !string.IsNullOrEmpty(this._uiJobData.JobFilePath))
            {
                string fileName = configFile.Substring(fileNameStartPos + 1);

                planFile = this._uiJobData.JobFilePath;
                fileNameStartPos = planFile.LastIndexOf('\\');
                string folderPath = planFile.Substring(0, fileNameStartPos);
                folderPath = folderPath.TrimEnd('\\');

                planFile = folderPath + "\\" + fileName;
            }

            // The job type and source collection are read once here, before the loop changes the
            // job data, and are written back on each pass.
            JobType jobType = _uiJobData.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE);

            INBCollection sourcePaths = _uiJobData.Data.GetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCE_IPATHLISTITEM);

            // These monthly and weekday schedule flags are each read and written back on every
            // pass below.
            NB_JOBDATA_PROPERTY_TYPE[] monthlyDayOfWeekProperties = new NB_JOBDATA_PROPERTY_TYPE[] {
                NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_MONTHLY_FIRST,
                NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_MONTHLY_SECOND,
                NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_MONTHLY_THIRD,
                NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_MONTHLY_FOURTH,
                NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_MONTHLY_LAST,
                NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_MONDAY,
                NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_TUESDAY,
                NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_WEDNESDAY,
                NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_THURSDAY,
                NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_FRIDAY,
                NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_SATURDAY,
                NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_SUNDAY
                };

            // Only the first target item keeps the job's existing identity. Every later item gets
            // a new name, GUID and job file path first.
            bool isFirstTarget = true;
            List<PathListItemWrapper> targets = this._uiJobData.TargetPaths;
            // The target list is detached here, and each pass below replaces it with a one-item
            // list.
            this._uiJobData.TargetPaths = null;
            ResultCode resultCode = ResultCode.OK;
            foreach (PathListItemWrapper list in targets)
            {
                if (list.Paths != null)
                {
                    List<PathItemWrapper> itemList = list.Paths;
                    foreach (PathItemWrapper item in itemList)
                    {
                        bool isCloud = (item.MediaType == Medium_Type.eOnlineStorage);
                        // This local variable refers to the same object as _uiJobData. The changes
                        // below therefore rewrite the shared job data, which is then saved again
                        // under a new identity.
                        UIJobData uiJobData = this._uiJobData;

                        #region Create a new JobData to back up to the second target device or carrier
                        //
                        // Only copy needed info from the old jobdata exclude job guid and job name.
                        //
                        if (!isFirstTarget)
                        {
                            // Clearing JobFilePath and planFile means that a later target can
                            // never delete the first target's plan file.
                            uiJobData.Name = UIJobData.GetUniqueJobName();
                            uiJobData.JobFilePath = string.Empty;
                            planFile = string.Empty;

                            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME, uiJobData.Name);
                            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPNAME, uiJobData.Name);
                            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ACTUAL_BACKUPNAME, uiJobData.Name);

                            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPFILEPATH, string.Empty);

                            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_RUN_AS_SILENT, true);
                            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBCREATEDDATE, DateTime.Now);
                            uiJobData.JobGuid = Guid.NewGuid().ToString();
                            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBGUID, uiJobData.JobGuid);
                        }
                        // This is set after the check, so the identity reset above is skipped only
                        // on the very first item, even if it is in a later list.
                        isFirstTarget = false;
                        #endregion

                        // Generate a new name and delete the config file if the cloud type changed.
                        // Generate a new name and delete the config file if the volume serial number was changed.
                        //
                        bool isResetGUID = false;
                        // For a cloud item, the job's stored cloud type is compared with the
                        // item's ProductId.
                        if (isCloud)
                        {
                            string cloudTypeStr = string.Empty;
                            switch (this._uiJobData.CloudType)
                            {
                                case Cloud_Type.eDropbox: cloudTypeStr = "Dropbox"; break;
                                case Cloud_Type.eGoogleDrive: cloudTypeStr = "Google Drive"; break;
                                case Cloud_Type.eOnedrive: cloudTypeStr = "OneDrive"; break;
                            }
                            
                            // This backup is running on a cloud type and different with the last one.
                            if (string.Compare(cloudTypeStr, item.ProductId) != 0)
                            {
                                // For example, a stored cloud type that maps to no name gives an
                                // empty string, which differs from any non-empty ProductId and
                                // forces a reset. string.Compare is case-sensitive here.
                                isResetGUID = true;
                            }
                        }
                        else if (sourceVolumeSN != 0 && sourceVolumeSN != item.VolumeSN)
                        {
                            // For a local item, a known pre-edit serial of 5 and an item serial of
                            // 7 force a reset. A known serial of 0 never does.
                            isResetGUID = true;
                        }

                        // A reset clears the stored backup file path, and on the first target it
                        // also deletes the plan file derived above if that file exists.
                        if (isResetGUID)
                        {
                            this._uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPFILEPATH, string.Empty);

                            // Delete the old job file.
                            if (!string.IsNullOrEmpty(planFile) && File.Exists(planFile))
                            {
                                File.Delete(planFile);
                            }
                        }

                        // Rebuild info need.
                        //
                        if (sourcePaths != null)
                        {
                            // The source collection read before the loop is set again before each
                            // save, together with the job type.
                            this._uiJobData.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCE_IPATHLISTITEM, sourcePaths);
                        }
                        this._uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE, jobType);
                        // Cloud targets first get an incremental type and then end with the update
                        // type below. Local targets get full for an instant backup and incremental
                        // otherwise.
                        if (isCloud == true)
                        {
                            this._uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE, NBBackupType.eFileIncrementalBackup);
                        }
                        else
                        {
                            this._uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE, (NBBackupType)((jobType == JobType.eJobInstantBackup) ? NBBackupType.eFileFullBackup : NBBackupType.eFileIncrementalBackup));
                        }
                        NBBackupType bct = this._uiJobData.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE);
                        if (isCloud == true)
                        {
                            this._uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE, NBBackupType.eFileUpdateBackup);
                        }
                        // The next start time uses JobStartDate only when it lies strictly between
                        // the minimum and maximum DateTime. A default-valued date therefore
                        // becomes the current time.
                        this._uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_CUR_JOB_NEXT_START_TIME, (this._uiJobData.JobStartDate > DateTime.MinValue && this._uiJobData.JobStartDate < DateTime.MaxValue) ? this._uiJobData.JobStartDate : DateTime.Now);

                        // Each flag is read and then written back with the same value.
                        foreach (NB_JOBDATA_PROPERTY_TYPE p in monthlyDayOfWeekProperties)
                        {
                            object val = this._uiJobData.Data.GetProperty(p);
                            this._uiJobData.Data.SetProperty(p, val);
                        }

                        // Each save gets a one-item target list holding only the current item.
                        List<PathListItemWrapper> newlist = new List<PathListItemWrapper>();
                        PathListItemWrapper l = new PathListItemWrapper();
                        l.Paths = new List<PathItemWrapper>();
                        if (!string.IsNullOrEmpty(item.Path))
                        {
                            // The item's path is rewritten in place using the job GUID. Later
                            // items therefore get paths built from their newly generated GUID.
                            item.Path = UIJobData.GetFullTargetPath(item.Path, this._uiJobData.JobGuid);
                        }

                        l.Paths.Add(item);
                        newlist.Add(l);
                        this._uiJobData.TargetPaths = newlist;
                        // targetType records the item's ProductId, which for cloud items is
                        // compared below to choose the profile.
                        this._uiJobData.targetType = item.ProductId;
                        // The wrapper list is converted to an engine collection. It is disposed
                        // right after SetCollection, and if the conversion returns null the item
                        // is not saved.
                        INBCollection targetPaths = NBCollectionWrapper.ConvertAll<PathListItemWrapper, IPathListItem>(newlist, new Converter<PathListItemWrapper, IPathListItem>(PathListItemWrapper.Converter));
                        if (targetPaths != null)
                        {
                            this._uiJobData.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGET_IPATHLISTITEM, targetPaths);
                            UtilityFunctions.DisposeCOMObject(targetPaths);
                            targetPaths = null;

                            this._uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRGMEDIA, item.MediaType);
                            // Every cloud profile gets the same per-user folder under the roaming
                            // application data folder as its host address.
                            string hostaddress = Environment.ExpandEnvironmentVariables(@"%Appdata%\Dalvetia\Dalvetia Dashboard 2.0\Users\");
                            if (item.ProductId == "Dropbox")
                            {
                                this._uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRG_CLOUD_TYPE, Cloud_Type.eDropbox);
                                NBProfile newProfile_Dropbox = new NBProfile();
                                // Each cloud branch builds a fresh profile with the user name
                                // taken from the main window's stored account data for that
                                // service.
                                newProfile_Dropbox.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ACTIVE_PROFILE_TYPE, 0x1);
                                newProfile_Dropbox.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTADDRESS, hostaddress);
                                newProfile_Dropbox.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_USERNAME, Dalvetia.Dashboard.MainWindowViewModel.Instance.DropBoxData.EmailAddress);
                                this._uiJobData.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPROFILE, newProfile_Dropbox);
                            }
                            else if (item.ProductId == "OneDrive")
                            {
                                this._uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRG_CLOUD_TYPE, Cloud_Type.eOnedrive);
                                NBProfile newProfile_OneDrive = new NBProfile();
                                newProfile_OneDrive.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ACTIVE_PROFILE_TYPE, 0x1);
                                newProfile_OneDrive.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTADDRESS, hostaddress);
                                newProfile_OneDrive.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_USERNAME, Dalvetia.Dashboard.MainWindowViewModel.Instance.OneDriveData.EmailAddress);
                                this._uiJobData.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPROFILE, newProfile_OneDrive);
                            }
                            else if (item.ProductId == "Google Drive")
                            {
                                this._uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRG_CLOUD_TYPE, Cloud_Type.eGoogleDrive);
                                NBProfile newProfile_GoogleDrive = new NBProfile();
                                newProfile_GoogleDrive.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ACTIVE_PROFILE_TYPE, 0x1);
                                newProfile_GoogleDrive.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTADDRESS, hostaddress);
                                newProfile_GoogleDrive.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_USERNAME, Dalvetia.Dashboard.MainWindowViewModel.Instance.GoogleDriveData.EmailAddress);
                                this._uiJobData.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPROFILE, newProfile_GoogleDrive);
                            }

                            // An empty description leaves whatever description the job data
                            // already holds.
                            string backupJobDescription = this.UiJobData.JobDescription;
                            if (!string.IsNullOrEmpty(backupJobDescription))
                            {
                                this._uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DESCRIPTION, backupJobDescription);
                            }

                            // A failed save breaks out of the item loop, and the check after that
                            // loop stops the outer loop as well.
                            resultCode = this._uiJobData.Save();
                            if (resultCode != ResultCode.OK)
                            {
                                break;
                            }
                            
                            #region Run job
                            //
                            if (jobType == JobType.eJobInstantBackup || jobType == JobType.eJobContinuousFileBackup)
                            {
                                // Only instant and continuous file jobs start right after saving.
                                // Scheduled jobs are just saved.
                                this._uiJobData.Run();
                            }
                            #endregion

                            #region Process dalvetia backup
                            try
                            {
                                // Any exception while collecting the plan data or creating it with
                                // the helper is logged and ignored, so it never changes
                                // resultCode.
                                UserDataCollection.PlanData planData = this._uiJobData.GetCollectedPlanData(true);
                                if (planData != null)
                                {
                                    planData.bBackupNow = false;
                                    UserDataCollection.NewUserDataHelper.Instance.BackupCreate(planData);
                                }
                            }
                            catch (Exception ex)
                            {
                                Utilities.Log.Loger.WriteLine(ex.ToString());
                            }
                            #endregion
                        }
                    }

                    // This carries a failed save out of the outer loop so that no further lists
                    // are processed.
                    if (resultCode != ResultCode.OK)
                    {
                        break;
                    }
                }
            }
            
            // Runs after every list, or after a failure, so the task event is signalled whether or
            // not all saves succeeded.
            UserDataCollection.NewUserDataHelper.Instance.SetTaskEvent();
            // The source collection read once before the loop is released and disposed only here,
            // after its last use.
            global::Ellemex.BackItUp.Models.NBCollectionWrapper.ReleaseAll(sourcePaths);
            UtilityFunctions.DisposeCOMObject(sourcePaths);
            sourcePaths = null;

            return resultCode;
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// This read-only view of the job data is what SaveData reads the job description from.
        /// </summary>
        public UIJobData UiJobData
        {
            get
            {
                return this._uiJobData;
            }
        }

        /// <summary>
        /// Holds the job's target list as it was at construction. SaveData reads the volume serial
        /// number from it.
        /// </summary>
        public List<PathListItemWrapper> TargetPathsBeforeEdit
        {
            get;
            set;
        }

        #endregion Properties

        /// <summary>
        /// The job data is optional here, but Preprocessor needs it whenever steps exist, and
        /// SaveData does nothing without it.
        /// </summary>
        public EditBackupNavigationHost(UIJobData uiJobData = null)
            : base()
        {
            _uiJobData = uiJobData;
            if (uiJobData != null)
            {
                // This keeps a reference to the original list object. SaveData later replaces
                // TargetPaths with new lists instead of editing this one.
                TargetPathsBeforeEdit = uiJobData.TargetPaths;
            }
        }
    }
}
