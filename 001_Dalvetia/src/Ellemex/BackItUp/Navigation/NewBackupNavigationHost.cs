/*
 * Creates new backup jobs from a template that the wizard fills in. Preprocessor must run first:
 * it loads a default backup configuration into a COM job object and stores it in the inherited
 * _uiJobData field. SaveData then turns that template into one saved job per target item. Each job
 * is a freshly created COM job with its own unique name and GUID, the template's sources, job
 * type, schedule and start date, and just that one target. It also gets a cloud profile when the
 * target is one of three named cloud products. The first failed save stops all further jobs and
 * its result code is returned. Saved normal and continuous jobs start at once, and usage data is
 * reported for each job.
 */
using System;
using System.Collections.Generic;
using Ellemex.BackItUp.Models;
using NBEngineLib;
using BackItUp.Common;
using Dalvetia.Dashboard;
using Utilities;

namespace Ellemex.BackItUp.Navigation {
  public class NewBackupNavigationHost : EditBackupNavigationHost {
    /// <summary>
    /// Copied into each job's collected plan data before it is reported, so set it before calling
    /// SaveData.
    /// </summary>
    public bool isProtectNow = false;

    public NewBackupNavigationHost() : base(null) {
    }

    public override global::BackItUp.Common.ResultCode Preprocessor() {
      // Creates the job-data COM class by its CLSID. SaveData creates this same class again for
      // every target item.
      IJobData jobData = (IJobData)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("933A7BCF-163B-4E1C-9ACF-D192585F918F")));
      jobData.Load(READ_DATA_TYPES.RD_READ_CONFIG_FILE_BACKUP, string.Empty, false, false);
      _uiJobData = new UIJobData(jobData, true);

      // _uiJobData is set before the base preprocessing runs, so the base works on this freshly
      // loaded job; the constructor passed null to the base.
      return base.Preprocessor();
    }

    public override global::BackItUp.Common.ResultCode SaveData() {
      // Without a template or a target list, no jobs are created and InvalidParams is returned.
      if (_uiJobData == null || _uiJobData.TargetPaths == null) {
        return global::BackItUp.Common.ResultCode.InvalidParams;
      }
      // The job type and the source collection are read once from the template and shared by every
      // new job. The same sourcePaths object is set on each job and is released only after all
      // loops finish.
      NBEngineLib.JobType jobType = (NBEngineLib.JobType)_uiJobData.Data.GetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE);
      NBEngineLib.INBCollection sourcePaths = _uiJobData.Data.GetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCE_IPATHLISTITEM);
      // This array contains the properties that belongs to new CBB backup
      // NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_LATEST_DATE is not included, because this property is used as unique id of the CBB backup
      NBEngineLib.NB_JOBDATA_PROPERTY_TYPE[] propertyArray = new NBEngineLib.NB_JOBDATA_PROPERTY_TYPE[]{ 
				  NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_MONTHLY_FIRST,
                  NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_MONTHLY_SECOND,
                  NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_MONTHLY_THIRD,
                  NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_MONTHLY_FOURTH,
                  NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_MONTHLY_LAST,
                  NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_MONDAY,
                  NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_TUESDAY,
                  NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_WEDNESDAY,
                  NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_THURSDAY,
                  NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_FRIDAY,
                  NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_SATURDAY,
                  NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_ON_SUNDAY};

      // The list is kept in a local variable before the template's TargetPaths is cleared, so the
      // loop below still sees every target.
      List<PathListItemWrapper> pathWrapperList = _uiJobData.TargetPaths;
      ///will not save target when create backup
      _uiJobData.TargetPaths = null;
      // With an empty target list the loops do nothing and OK is returned; SetTaskEvent and the
      // release of sourcePaths still run.
      global::BackItUp.Common.ResultCode ret = global::BackItUp.Common.ResultCode.OK;

      foreach (PathListItemWrapper path in pathWrapperList) {
        // Target lists with null Paths are skipped without any result change.
        if (path.Paths == null) {
          continue;
        }

        List<PathItemWrapper> paths = path.Paths;

        foreach (PathItemWrapper pItem in paths) {
          // Online-storage targets load the continuous-backup configuration and always end up with
          // the update backup type. All other targets load the normal backup configuration.
          bool isCloudTarget = pItem.MediaType == NBEngineLib.Medium_Type.eOnlineStorage;

          // A new COM job is created for each target item, so three items across all lists yield
          // three separate saved jobs.
          NBEngineLib.IJobData jobData = (JobData)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("933A7BCF-163B-4E1C-9ACF-D192585F918F")));
          jobData.Load(isCloudTarget ? NBEngineLib.READ_DATA_TYPES.RD_READ_CONFIG_FILE_CONT_BACKUP : NBEngineLib.READ_DATA_TYPES.RD_READ_CONFIG_FILE_BACKUP, string.Empty, false, false);

          UIJobData newItem = new UIJobData(jobData, true);
          // The one generated unique name is used for the job name, the backup name and the actual
          // backup name.
          newItem.Name = UIJobData.GetUniqueJobName();
          newItem.JobFilePath = string.Empty;
          newItem.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME, newItem.Name);
          newItem.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPNAME, newItem.Name);
          newItem.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_ACTUAL_BACKUPNAME, newItem.Name);
          ///Job_Run_As_Silent is always set true
          newItem.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_RUN_AS_SILENT, true);
          newItem.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBCREATEDDATE, DateTime.Now);
          // The GUID is generated before the target path is built, because GetFullTargetPath below
          // combines it into this job's target path.
          newItem.JobGuid = Guid.NewGuid().ToString();
          newItem.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBGUID, newItem.JobGuid);
          if (sourcePaths != null) {
            newItem.Data.SetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCE_IPATHLISTITEM, sourcePaths);
          }
          newItem.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE, jobType);
          if (isCloudTarget) {
            newItem.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE, NBEngineLib.NBBackupType.eFileIncrementalBackup);
          } else {
            // For a local target, a normal-backup job type gives a full backup; any other job type
            // gives a file incremental backup.
            newItem.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE, (NBEngineLib.NBBackupType)(jobType == NBEngineLib.JobType.eJobNormalBackup ? NBEngineLib.NBBackupType.eFullBackup : NBEngineLib.NBBackupType.eFileIncrementalBackup));
          }

          // For cloud targets this overwrites the incremental value set just above, so the stored
          // backup type is update backup.
          if(isCloudTarget) {
            newItem.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE, NBEngineLib.NBBackupType.eFileUpdateBackup);
          }

          // The template's start date is used only when it lies strictly between MinValue and
          // MaxValue. An unset default DateTime, which equals MinValue, falls back to now.
          newItem.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_START_DATE, _uiJobData.JobStartDate > DateTime.MinValue && _uiJobData.JobStartDate < DateTime.MaxValue ? _uiJobData.JobStartDate : DateTime.Now);
          // The monthly and weekday schedule values are copied from the template exactly as read.
          foreach (NBEngineLib.NB_JOBDATA_PROPERTY_TYPE pty in propertyArray) {
            object value = _uiJobData.Data.GetProperty(pty);
            newItem.Data.SetProperty(pty, value);
          }
          
          List<PathListItemWrapper> pathList = new List<PathListItemWrapper>();
          PathListItemWrapper plw = new PathListItemWrapper();
          plw.Paths = new List<PathItemWrapper>();
          if (!string.IsNullOrEmpty(pItem.Path)) {
            // pItem is the template's own wrapper object and is changed in place, so its path now
            // holds this job's full GUID-based path. A null or empty path is left unchanged.
            pItem.Path = UIJobData.GetFullTargetPath(pItem.Path, newItem.JobGuid);
          }
          plw.Paths.Add(pItem);
          pathList.Add(plw);
          newItem.TargetPaths = pathList;
          newItem.targetType = pItem.ProductId;
          // If the conversion returns null, this target gets no collection, media type, cloud
          // profile, description, save, run or report, and ret keeps its previous value.
          NBEngineLib.INBCollection targetPaths = NBCollectionWrapper.ConvertAll<PathListItemWrapper, NBEngineLib.IPathListItem>(pathList, PathListItemWrapper.Converter);
          if (targetPaths != null) {
            newItem.Data.SetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGET_IPATHLISTITEM, targetPaths);
            // The local COM collection is disposed right after it is handed to the job data.
            UtilityFunctions.DisposeCOMObject(targetPaths);
            targetPaths = null;
            newItem.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRGMEDIA, pItem.MediaType);
            // ProductId is compared exactly and case-sensitively. Only Dropbox, OneDrive and
            // Google Drive get a cloud type and a profile, each with the same three profile
            // properties: the per-user folder under %AppData% and that service's account email
            // from MainWindowViewModel.Instance.
            if (pItem.ProductId == "Dropbox") {
                string directory = System.Environment.ExpandEnvironmentVariables(@"%Appdata%\Dalvetia\Dalvetia Dashboard 2.0\Users\");
                newItem.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRG_CLOUD_TYPE, NBEngineLib.Cloud_Type.eDropbox);
                NBEngineLib.INBProfile dropBoxProfile = (NBProfile)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("05165E4A-3E88-4542-B772-8FCB903520F5")));
                dropBoxProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ACTIVE_PROFILE_TYPE, 1);
                dropBoxProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTADDRESS, directory);
                dropBoxProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_USERNAME, MainWindowViewModel.Instance.DropBoxData.EmailAddress);
                newItem.Data.SetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPROFILE, dropBoxProfile);
            } 
            if (pItem.ProductId == "OneDrive") {
                string directory = System.Environment.ExpandEnvironmentVariables(@"%Appdata%\Dalvetia\Dalvetia Dashboard 2.0\Users\");
                newItem.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRG_CLOUD_TYPE, NBEngineLib.Cloud_Type.eOnedrive);
                NBEngineLib.INBProfile oneDriveProfile = (NBProfile)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("05165E4A-3E88-4542-B772-8FCB903520F5")));
                oneDriveProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ACTIVE_PROFILE_TYPE, 1);
                oneDriveProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTADDRESS, directory);
                oneDriveProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_USERNAME, MainWindowViewModel.Instance.OneDriveData.EmailAddress);
                newItem.Data.SetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPROFILE, oneDriveProfile);
            }
            if (pItem.ProductId == "Google Drive")
            {
                string directory = System.Environment.ExpandEnvironmentVariables(@"%Appdata%\Dalvetia\Dalvetia Dashboard 2.0\Users\");
                newItem.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRG_CLOUD_TYPE, NBEngineLib.Cloud_Type.eGoogleDrive);
                NBEngineLib.INBProfile googleDriveProfile = (NBProfile)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("05165E4A-3E88-4542-B772-8FCB903520F5")));
                googleDriveProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_ACTIVE_PROFILE_TYPE, 1);
                googleDriveProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_HOSTADDRESS, directory);
                googleDriveProfile.SetProperty(NBEngineLib.NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_USERNAME, MainWindowViewModel.Instance.GoogleDriveData.EmailAddress);
                newItem.Data.SetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGETPROFILE, googleDriveProfile);
            }
            newItem.Data = newItem.Data;

            string des = newItem.JobDescription;
            if (!string.IsNullOrEmpty(des)) {
              newItem.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DESCRIPTION, des);
            }

            // A failed save breaks the inner loop, and the check after it then stops the outer
            // loop. Later targets are never created, but jobs already saved remain.
            ret = newItem.Save();

            if (ret != global::BackItUp.Common.ResultCode.OK) {
              break;
            }

            // Only normal and continuous file backup jobs start right after saving; other job
            // types are only saved.
            if (jobType == NBEngineLib.JobType.eJobNormalBackup || jobType == NBEngineLib.JobType.eJobContinuousFileBackup) {
              newItem.Run();
            }

            // Google Analytics Tracking
            try
              {
                // Reporting errors are logged and never change ret or stop the remaining targets.
                UserDataCollection.PlanData plan = newItem.GetCollectedPlanData(true);
                if (plan != null)
                  {
                    plan.bBackupNow = isProtectNow; //set the flag as protect now new backup
                    UserDataCollection.NewUserDataHelper.Instance.BackupCreate(plan);
                  }
              }
            catch (Exception ex)
              {
                Utilities.Log.Loger.WriteLine(ex.ToString());
              }
          }
        }

        // Passes the inner loop's break on a failed save up to the outer loop.
        if (ret != global::BackItUp.Common.ResultCode.OK) {
          break;
        }
      }

      // Called once after all targets are handled, including after a failure.
      UserDataCollection.NewUserDataHelper.Instance.SetTaskEvent();

      // Released only here, after every job has received the shared source collection.
      NBCollectionWrapper.ReleaseAll(sourcePaths);
      UtilityFunctions.DisposeCOMObject(sourcePaths);
      sourcePaths = null;

      return ret;
    }
  }
}
