/*
 * Drives the edit and new sync wizards around a UIJobData that wraps an engine job. Preprocessor
 * gives the same UIJobData to every step and lets each step's controller prepare itself; the
 * new-sync subclass first builds a fresh synchronize job and then defers to it. SaveData saves one
 * job per selected target path. The first path keeps the current job identity, and each later path
 * is given a new unique name, an empty file path and a new GUID so that it is saved as a separate
 * job. After each successful save the job is run if its scheduled task is enabled, and its
 * collected plan data goes to NewUserDataHelper.SmartCopyCreate.
 */
using System.Collections.Generic;
using System.Linq;
using BackItUp.Common;
using Ellemex.BackItUp.Models;
using Utilities.Log;
using NBEngineLib;
using System.Runtime.InteropServices;
using System;
using Dalvetia.Dashboard.Navigation;
using UserDataCollection;
using Utilities;

namespace Ellemex.BackItUp.Navigation
{
    /// <summary>
    /// A navigation host for the steps of the edit Sync task.
    /// </summary>
    public class EditSyncNavigationHost : NavigationHostBase
    {
        /// <summary>
        /// Without steps this defers to the base host. With steps, a UIJobData must have been set
        /// first, or the call throws.
        /// </summary>
        public override ResultCode Preprocessor()
        {
            
            if (this.Steps == null)
            {
                return base.Preprocessor();
            }

            if (_uiJobData == null)
            {
                throw new ArgumentNullException("Have to set an UIJobData before call this method.");
            }

            // Every step gets the same UIJobData, so choices made on one page are seen by the
            // other pages and by SaveData.
            foreach (INavigationStep step in Steps)
            {
                step.UserData = _uiJobData;
                var controler = step.ViewModel as INavigationStepController;
                if (controler != null)
                {
                    controler.Preprocessor(step);
                }
            }

            return ResultCode.OK;
        }

        /// <summary>
        /// Only entering the page whose SourceUri is the sync SelectTargetsPage is gated, by the
        /// first step's IsValidData. Any other move, or a first step whose view model is not an
        /// INavigationBarController, is allowed.
        /// </summary>
        public override bool CanNavigate(INavigationStep stepFrom, INavigationStep stepTo)
        {
            if (Steps == null || Steps.Count() <= 0)
            {
                return base.CanNavigate(stepFrom, stepTo);
            }
            if (stepTo != null && stepTo.SourceUri == "Dalvetia.Dashboard.Sync.SelectTargetsPage")
            {
                INavigationBarController navigationBarController0 = Steps.ElementAt(0).ViewModel as INavigationBarController;
                if (navigationBarController0 != null)
                {
                    return navigationBarController0.IsValidData;
                }
            }
            return true;
        }

        protected UIJobData _uiJobData;

        /// <summary>
        /// A missing job, missing engine data or missing targets counts as nothing to save and
        /// returns OK.
        /// </summary>
        public override ResultCode SaveData()
        {
            if (_uiJobData == null || _uiJobData.Data == null || _uiJobData.TargetPaths == null)
            {
                return ResultCode.OK;
            }

            long oldVolumeSN = 0;

            // The inner break stops after the first path of each wrapper, but the outer loop goes
            // on. So oldVolumeSN ends as the first path's VolumeSN in the last wrapper that has
            // any paths. For example, wrappers [A on 5] and [B on 7, C] give 7. Zero means no
            // earlier volume is known, which turns off the file deletion below.
            foreach (var wrapper in TargetPathsBeforeEdit)
            {
                var paths = wrapper.Paths;
                foreach (var pathItem in paths)
                {
                    oldVolumeSN = pathItem.VolumeSN;
                    break;
                }
            }
            // Remove old job file
            string filePath = _uiJobData.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPFILEPATH);

            string newFilePath = string.Empty;
            // If rename job name, need to delete old job config file.
            var index = filePath.LastIndexOf('\\');
            // Builds the path of the old file name inside the current job folder. For example,
            // "C:\a\Job1.xml" with JobFilePath "D:\b\Job2.xml" gives "D:\b\Job1.xml". A
            // JobFilePath with no '\' makes Substring throw; with none known (a plan listed from
            // the engine's history) nothing is deleted.
            if (index > 0 && !string.IsNullOrEmpty(_uiJobData.JobFilePath))
            {
                // Takes the file name of the old job file, for example "Job1.xml" from
                // "C:\a\Job1.xml".
                var fileName = filePath.Substring(index + 1);
                newFilePath = _uiJobData.JobFilePath;
                index = newFilePath.LastIndexOf('\\');
                var prefixPath = newFilePath.Substring(0, index);
                newFilePath = prefixPath + @"\" + fileName;
            }

            _uiJobData.Data = _uiJobData.Data;
            
            // The sync description is written before the loop, so the first saved job carries it.
            string desc = _uiJobData.SyncDescription;
            if (!string.IsNullOrEmpty(desc))
            {
                _uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DESCRIPTION, desc);
            }

            // Save target selected

            bool isFirstPath = true;
            ResultCode ret = ResultCode.OK;

            // Each path is saved on its own. For example, wrappers [P1] and [P2, P3] give three
            // saves: P1 under the edited job, and P2 and P3 as new jobs.
            foreach (var wrapper in _uiJobData.TargetPaths)
            {
                var paths = wrapper.Paths;
                foreach (var pathItem in paths)
                {
                    List<PathListItemWrapper> targetPathsList = new List<PathListItemWrapper>();
                    PathListItemWrapper targetPathListItemWrapper = new PathListItemWrapper();
                    targetPathListItemWrapper.Paths = new List<PathItemWrapper>();
                    targetPathListItemWrapper.Paths.Add(pathItem);
                    targetPathsList.Add(targetPathListItemWrapper);

                    // The per-path target list, target type and root folder are set before the
                    // engine collection is built from that list.
                    var uiJobData = _uiJobData;
                    uiJobData.TargetPaths = targetPathsList;
                    uiJobData.targetType = pathItem.ProductId;
                    uiJobData.rootFolder = pathItem.RootFolderName;
                    // Convert IPathWrapper to IPath, and set to jobData;
                    var dataWrapper = NBCollectionWrapper.ConvertAll(targetPathsList, PathListItemWrapper.Converter);
                    // When ConvertAll returns null, the path is skipped: nothing is saved and
                    // isFirstPath stays true, so the next path takes the first-job role.
                    if (dataWrapper != null)
                    {
                        uiJobData.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGET_IPATHLISTITEM, dataWrapper);
                        // The converted COM collection is released right after it is handed to the
                        // engine data.
                        UtilityFunctions.DisposeCOMObject(dataWrapper);
                        dataWrapper = null;

                        // Reset the backup job name realted properties, so these are used as temp info for the save opertation. 
                        if (!isFirstPath)
                        {
                            // The new unique name is written to the job name, backup name and
                            // actual backup name. The empty backup file path and the new creation
                            // date and GUID make the save produce a separate job instead of
                            // overwriting the first.
                            uiJobData.Name = UIJobData.GetUniqueJobName();
                            // reset UIJobData.JobFilePath to empty for saving a new job data
                            uiJobData.JobFilePath = string.Empty;
                            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME, uiJobData.Name);
                            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPNAME, uiJobData.Name);
                            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ACTUAL_BACKUPNAME, uiJobData.Name);
                            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPFILEPATH, @"");
                            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_RUN_AS_SILENT, true);
                            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBCREATEDDATE, DateTime.Now);

                            uiJobData.JobGuid = System.Guid.NewGuid().ToString();
                            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBGUID, uiJobData.JobGuid);

                            var jobDesc = uiJobData.JobDescription;
                            if (!string.IsNullOrEmpty(desc))
                            {
                                uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DESCRIPTION, jobDesc);
                            }
                        }
                        else
                        {
                            // Deletion happens only on the first saved path, and only when a known
                            // old volume differs from that path's volume. For example, old 5 and
                            // new 7 delete filePath and newFilePath if they exist; an old value of
                            // 0, or the same volume, keeps both files.
                            if (oldVolumeSN != pathItem.VolumeSN && oldVolumeSN != 0)
                            {
                                if (filePath != null && !string.IsNullOrEmpty(filePath))
                                {
                                    if (filePath != null && System.IO.File.Exists(filePath))
                                    {
                                        System.IO.File.Delete(filePath);
                                    }
                                }

                                if (newFilePath != null && !string.IsNullOrEmpty(newFilePath))
                                {
                                    if (newFilePath != null && System.IO.File.Exists(newFilePath))
                                    {
                                        System.IO.File.Delete(newFilePath);
                                    }
                                }
                                
                            }
                        }
                        isFirstPath = false;
                        // ret is overwritten by each save, so the method returns only the result
                        // of the last save, and an earlier failure can be hidden by a later
                        // success.
                        ret = uiJobData.Save();
                        if (ret == ResultCode.OK)
                        {
                            bool isOn = false;
                            // Run is called only when IsTaskEnable succeeds and reports the task
                            // as on.
                            if (uiJobData.TaskScheduler != null && uiJobData.TaskScheduler.IsTaskEnable(uiJobData.Name, out isOn))
                            {
                                if (isOn)
                                {
                                    uiJobData.Run();
                                }
                            }

                            try
                            {
                                // Plan data is recorded with bBackupNow false. Failures here are
                                // logged and do not change ret.
                                PlanData planData = uiJobData.GetCollectedPlanData(false);
                                if (planData != null)
                                {
                                    planData.bBackupNow = false;
                                    NewUserDataHelper.Instance.SmartCopyCreate(planData);
                                }
                            }
                            catch (Exception ex)
                            {
                                Loger.WriteLine(ex.ToString());
                            }
                        }
                    }
                }
            }
            return ret;
        }

        public UIJobData UiJobData { get { return _uiJobData; } }

        /// <summary>
        /// Set from the job's target paths at construction. SaveData reads it only to find the old
        /// volume.
        /// </summary>
        public List<PathListItemWrapper> TargetPathsBeforeEdit { get; set; }

        /// <summary>
        /// With a null job, TargetPathsBeforeEdit is left unset; the new-sync subclass creates its
        /// job later in Preprocessor.
        /// </summary>
        public EditSyncNavigationHost(UIJobData uiJobData = null)
        {
            _uiJobData = uiJobData;
            if (uiJobData != null)
            {
                TargetPathsBeforeEdit = uiJobData.TargetPaths;
            }
        }
    }

    /// <summary>
    /// A navigation host for the steps of the new Sync task.
    /// </summary>
    public class NewSyncNavigationHost : EditSyncNavigationHost
    {
        /// <summary>
        /// Copied into bBackupNow of each plan data that SaveData records.
        /// </summary>
        public bool isSyncNow;
        public override ResultCode Preprocessor()
        {
            // Builds a new engine job with deleted files kept, synchronize sync type, file-update
            // backup type, a new GUID, a unique name and the creation time, and then wraps it.
            // Each call replaces _uiJobData, and base.Preprocessor then hands that fresh job to
            // every step, so this must run before SaveData.
            NBEngineLib.IJobData jobData = new NBEngineLib.JobData();
            jobData.Load(NBEngineLib.READ_DATA_TYPES.RD_READ_CONFIG_FILE_BACKUP, string.Empty, false, false);
            String jobGuid = Guid.NewGuid().ToString();
            jobData.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_KEEPDELETEDFILES, true);
            jobData.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBGUID, jobGuid);
            jobData.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME, UIJobData.GetUniqueJobName());
            // Sync
            jobData.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SYNCTYPE, NBEngineLib.NBSyncType.eNBSyncSynchronize);
            jobData.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE, NBEngineLib.NBBackupType.eFileUpdateBackup); 
            jobData.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBCREATEDDATE, DateTime.Now);
            _uiJobData = new UIJobData(jobData, true);
            return base.Preprocessor();
        }

        /// <summary>
        /// Unlike the edit host, a missing job or missing targets returns InvalidParams here.
        /// </summary>
        public override ResultCode SaveData()
        {
            if (_uiJobData == null || _uiJobData.TargetPaths == null)
            {
                return ResultCode.InvalidParams;
            }

            long oldVolumeSN = 0;

            foreach (var wrapper in _uiJobData.TargetPaths)
            {                
                var paths = wrapper.Paths;
                foreach (var pathItem in paths)
                {
                    oldVolumeSN = pathItem.VolumeSN;
                    break;
                }
            }

            // Remove old job file
            string filePath = _uiJobData.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPFILEPATH);

            string newFilePath = string.Empty;
            // If rename job name, need to delete old job config file.
            var index = filePath.LastIndexOf('\\');
            // Unlike the edit host, this builds the path without first checking that JobFilePath
            // is non-empty.
            if (index > 0)
            {
                var fileName = filePath.Substring(index + 1);
               newFilePath = _uiJobData.JobFilePath;
                index = newFilePath.LastIndexOf('\\');
                var prefixPath = newFilePath.Substring(0, index);
                newFilePath = prefixPath + @"\" + fileName;
            }

            // The targets are copied into a new list and set back on the job before the per-path
            // loop repoints TargetPaths.
            List<PathListItemWrapper> targetPaths = new List<PathListItemWrapper>();
            foreach (PathListItemWrapper ip in _uiJobData.TargetPaths)
            {
                targetPaths.Add(ip);
            }
            _uiJobData.Data = _uiJobData.Data;
            _uiJobData.TargetPaths = targetPaths;
            string desc = _uiJobData.SyncDescription;
            if (!string.IsNullOrEmpty(desc))
            {
                _uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DESCRIPTION, desc);
            }

            // Save target selected

            bool isFirstPath = true;
            ResultCode ret = ResultCode.OK;

            foreach (var wrapper in _uiJobData.TargetPaths)
            {
                var paths = wrapper.Paths;
                foreach (var pathItem in paths)
                {
                    List<PathListItemWrapper> targetPathsList = new List<PathListItemWrapper>();
                    PathListItemWrapper targetPathListItemWrapper = new PathListItemWrapper();
                    targetPathListItemWrapper.Paths = new List<PathItemWrapper>();
                    targetPathListItemWrapper.Paths.Add(pathItem);
                    targetPathsList.Add(targetPathListItemWrapper);

                    var uiJobData = _uiJobData;
                    uiJobData.TargetPaths = targetPathsList;
                    uiJobData.targetType = pathItem.ProductId;
                    uiJobData.rootFolder = pathItem.RootFolderName;
                    // Convert IPathWrapper to IPath, and set to jobData;
                    var dataWrapper = NBCollectionWrapper.ConvertAll(targetPathsList, PathListItemWrapper.Converter);
                    if (dataWrapper != null)
                    {
                        uiJobData.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGET_IPATHLISTITEM, dataWrapper);
                        UtilityFunctions.DisposeCOMObject(dataWrapper);
                        dataWrapper = null;

                        // Reset the backup job name realted properties, so these are used as temp info for the save opertation. 
                        if (!isFirstPath)
                        {
                            uiJobData.Name = UIJobData.GetUniqueJobName();
                            // reset UIJobData.JobFilePath to empty for saving a new job data
                            uiJobData.JobFilePath = string.Empty;
                            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME, uiJobData.Name);
                            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPNAME, uiJobData.Name);
                            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ACTUAL_BACKUPNAME, uiJobData.Name);
                            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPFILEPATH, @"");
                            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_RUN_AS_SILENT, true);
                            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBCREATEDDATE, DateTime.Now);

                            uiJobData.JobGuid = System.Guid.NewGuid().ToString();
                            uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBGUID, uiJobData.JobGuid);

                            var jobDesc = uiJobData.JobDescription;
                            if (!string.IsNullOrEmpty(desc))
                            {
                                uiJobData.Data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DESCRIPTION, jobDesc);
                            }
                        }
                        else
                        {
                            if (oldVolumeSN != pathItem.VolumeSN && oldVolumeSN != 0)
                            {
                                if (filePath != null && !string.IsNullOrEmpty(filePath))
                                {
                                    if (filePath != null && System.IO.File.Exists(filePath))
                                    {
                                        System.IO.File.Delete(filePath);
                                    }
                                }

                                if (newFilePath != null && !string.IsNullOrEmpty(newFilePath))
                                {
                                    if (newFilePath != null && System.IO.File.Exists(newFilePath))
                                    {
                                        System.IO.File.Delete(newFilePath);
                                    }
                                }
                            }
                        }
                        isFirstPath = false;
                        ret = uiJobData.Save();
                        if (ret == ResultCode.OK)
                        {
                            bool isOn = false;
                            if (uiJobData.TaskScheduler != null && uiJobData.TaskScheduler.IsTaskEnable(uiJobData.Name, out isOn))
                            {
                                if (isOn)
                                {
                                    uiJobData.Run();
                                }
                            }
                        }

                        // Unlike the edit host, plan data is collected whether or not the save
                        // succeeded, and bBackupNow follows isSyncNow.
                        try
                        {
                            PlanData planData = uiJobData.GetCollectedPlanData(false);
                            if (planData != null)
                            {
                                planData.bBackupNow = isSyncNow;
                                NewUserDataHelper.Instance.SmartCopyCreate(planData);
                            }
                        }
                        catch (Exception ex)
                        {
                            Loger.WriteLine(ex.ToString());
                        }
                    }
                }
            }
            // Signalled once, after every path has been handled.
            NewUserDataHelper.Instance.SetTaskEvent();
            return ret;
        }
    }
}
