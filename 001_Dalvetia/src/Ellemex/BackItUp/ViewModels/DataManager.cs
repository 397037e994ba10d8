/*
 * Keeps the application's job, backup and sync lists in one shared DataManager, loading them from
 * a COM history-list object and keeping them in step as jobs and backups change. FillList imports
 * one list type from that object, wraps each entry as a UIJobData and appends it unless a matching
 * entry is already there. FillBackupJobList and FillSyncJobList split the shared job list by its
 * sync flag, and FillBackupList loads file or online backups. The Update methods add, replace or
 * remove one item in a list and then mirror the change into JobHasBackupList, which pairs each
 * backup job with its backups and prunes old ones past a keep count. Lists are filled on first
 * read, and disposing releases the COM object, after which FillList loads nothing.
 */
using BackItUp.Common;
using System;
using System.Collections.ObjectModel;
using System.Collections;

using NBEngineLib;
using Ellemex.BackItUp.Models;
using System.IO;
using System.Collections.Generic;
using Ellemex.BackItUp.Navigation;
using Dalvetia.Dashboard;
using System.Linq;
using Utilities.Log;
using Utilities;

namespace Ellemex.BackItUp.ViewModels
{
    /// <summary>
    /// Single shared instance reached through Instance; the constructor is private.
    /// </summary>
    public class DataManager : IDisposable
    {
        /// <summary>
        /// Owns the ObservableCollections that the list properties expose; the fill and update
        /// methods change these collections in place, so listeners of the collections get change
        /// notifications.
        /// </summary>
        private DataCenter dataCenter = null;
        /// <summary>
        /// COM history-list object created in the constructor; set to null on dispose, which makes
        /// FillList return without loading anything.
        /// </summary>
        private IHistoryList historyList = null;
        private static DataManager instance = null;
        private static INBInstanceManagerWrapper _instanceManager;
        public static INBInstanceManagerWrapper InstanceManager
        {
            get
            {
                if (_instanceManager == null)
                {
                    _instanceManager = new NBInstanceManagerWrapper();
                }
                return _instanceManager;
            }
        }
        private ObservableCollection<JobBackupData> jobHasBackupList;


        /// <summary>
        /// Created on first read and reused afterwards, so all callers share the same lists.
        /// </summary>
        public static DataManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new DataManager();
                return instance;
            }
        }

        /// <summary>
        /// Read by FillBackupJobList, FillSyncJobList and releaseBackupList; while false, each fill
        /// call imports the job list from the history object again.
        /// </summary>
        public bool JobListInitialized
        {
            get;
            set;
        }
        public bool BackupListInitialized
        {
            get;
            set;
        }
        public bool SyncJobListInitialized
        {
            get;
            set;
        }
        public bool BackJobListInitialized
        {
            get;
            set;
        }
        public IHistoryList HistoryList
        {
            get { return historyList; }
        }

        /// <summary>
        /// The first read loads the file backups through fillBackData; later reads return the
        /// collection as it stands, changed only by FillBackupList and the update methods.
        /// </summary>
        public ObservableCollection<UIJobData> BackUpList
        {
            get
            {
                fillBackData();
                return dataCenter.BackupList;
            }
        }

        /// <summary>
        /// Returns the collection as is; it stays empty until FillSyncJobList or UpdateSyncList
        /// adds to it.
        /// </summary>
        public ObservableCollection<UIJobData> SyncJobList
        {
            get { return dataCenter.SyncJobList; }
        }

        /// <summary>
        /// Returns the collection as is; it stays empty until FillBackupJobList or
        /// UpdateBackUpJobList adds to it.
        /// </summary>
        public ObservableCollection<UIJobData> JobList
        {
            get
            {
                return dataCenter.BackupJobList;
            }
        }

        public ObservableCollection<JobBackupData> JobHasBackupList
        {
            get
            {
                // An empty list is treated as unbuilt: each read while it has no entries replaces
                // the field with a fresh collection rebuilt from BackupJobList and BackupList, so
                // those two must be filled first for it to hold anything.
                if (jobHasBackupList == null || jobHasBackupList.Count < 1)
                {
                    jobHasBackupList = new ObservableCollection<JobBackupData>();
                    initJobAndBackupList();
                }
                return jobHasBackupList;
            }
        }

        #region CommandsManagement

        private CommandsManager _mainCommandsManager;
        public CommandsManager MainCommandsManager
        {
            get
            {
                if (_mainCommandsManager == null)
                {
                    _mainCommandsManager = new CommandsManager();
                }

                return _mainCommandsManager;
            }
        }

        private CloudSignInSignOutViewModel _cloudSignInSignOutCommandsManager;
        public CloudSignInSignOutViewModel CloudSignInSignOutCommandsManager
        {
            get
            {
                if (_cloudSignInSignOutCommandsManager == null)
                {
                    _cloudSignInSignOutCommandsManager = new CloudSignInSignOutViewModel();
                }

                return _cloudSignInSignOutCommandsManager;
            }
        }

        #endregion

        /// <summary>
        /// Set by fillBackData after the first file-backup load so BackUpList reads trigger that
        /// load only once.
        /// </summary>
        private bool _isBackupDataFilled = false;

        private DataManager()
        {
            dataCenter = new DataCenter();
            // The COM type is looked up by class ID and cast to IHistoryList; if it can't be
            // created or cast, the exception surfaces from the first Instance read.
            historyList = (IHistoryList)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("89CE6B2D-9D20-444A-9808-F2ECA7445092")));

            JobListInitialized = false;
            BackupListInitialized = false;
            BackJobListInitialized = false;
            SyncJobListInitialized = false;

            _mainCommandsManager = new CommandsManager();
        }
        /// <summary>
        /// Finalizer path: releases the COM history object if Dispose wasn't called.
        /// </summary>
        ~DataManager()
        {
            Dispose(false);
        }

        #region Static Methods

        /// <summary>
        /// Searches the navigation tree depth-first, starting at the main window view model's
        /// NavigationService, for the first service having a step that matches every given
        /// criterion; a null or empty sourceUri, a sourceID of -1 and a null viewModel each match
        /// any step. Step view models that are themselves navigation services are pushed on a stack
        /// and searched later, the most recently pushed first. Returns null when no step matches.
        /// </summary>
        public static INavigationService GetMyNavigationService(object viewModel, string sourceUri = null, long sourceID = -1)
        {
            INavigationService myNavigationService = null;
            INavigationService navigationService = null;

            // Assumes the main window is a MainWindow whose DataContext is a MainWindowViewModel;
            // otherwise the following lines dereference null.
            MainWindow mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            var viewModelData = mainWindow.DataContext as MainWindowViewModel;
            Stack<INavigationService> viewModelStack = new Stack<INavigationService>();
            navigationService = viewModelData.NavigationService;

            while (myNavigationService == null && navigationService != null)
            {
                //  Compare each navigation step.
                if (navigationService.NavigationSteps != null)
                {
                    foreach (INavigationStep step in navigationService.NavigationSteps)
                    {
                        // For example, with sourceUri null, sourceID 7 and viewModel null, the
                        // first step whose SourceId is 7 selects the service it belongs to.
                        if ((string.IsNullOrEmpty(sourceUri) || (step.SourceUri == sourceUri)) &&
                            (sourceID == -1L || (step.SourceId == sourceID)) &&
                            (viewModel == null || (step.ViewModel == viewModel)))
                        {
                            myNavigationService = navigationService;
                            break;
                        }

                        //  Add the view model to the stack.
                        INavigationService navigationStepService = step.ViewModel as INavigationService;
                        if (navigationStepService != null)
                        {
                            viewModelStack.Push(navigationStepService);
                        }
                    }
                }

                //  Pop the next element.
                navigationService = viewModelStack.Count > 0 ? viewModelStack.Pop() : null;
            }

            return myNavigationService;
        }
        #endregion


        /// <summary>
        /// Rebuilds BackupJobList from the shared JobList: clears the backup jobs, imports the job
        /// list when JobListInitialized is false, then copies in every job whose IsDalvetiaSync is
        /// false.
        /// </summary>
        public void FillBackupJobList(NBEngineLib.NBHistoryListType listType)
        {
            if (dataCenter == null)
                return;

            if (dataCenter.BackupJobList != null)
            {
                dataCenter.BackupJobList.Clear();
            }

            // JobList isn't cleared before this import; for eNBListJob, FillList skips jobs whose
            // JobGuid is already present, so repeated calls don't duplicate them. Passing true
            // keeps dirty entries.
            if (!JobListInitialized)
                FillList(listType, dataCenter.JobList, true);

            if (dataCenter.JobList != null)
            {                
                // Backup jobs are the jobs not marked IsDalvetiaSync. FillSyncJobList takes the
                // complement from the same JobList.
                var resultList = from o in dataCenter.JobList
                                 where o.IsDalvetiaSync == false
                                 select o;
                
                // FirstOrDefault only checks that at least one job matched; the loop then runs the
                // query again.
                if (resultList != null && resultList.FirstOrDefault() != null)
                {
                    foreach (var jobData in resultList)
                    {
                        dataCenter.BackupJobList.Add(jobData);
                    }
                }
            }
            BackJobListInitialized = true;
        }

        /// <summary>
        /// Sync counterpart of FillBackupJobList: the same import step, then the jobs whose
        /// IsDalvetiaSync is true are copied into SyncJobList.
        /// </summary>
        public void FillSyncJobList(NBEngineLib.NBHistoryListType listType)
        {
            if (dataCenter == null)
                return;

            if (dataCenter.SyncJobList != null)
            {
                dataCenter.SyncJobList.Clear();
            }

            if (!JobListInitialized)
                FillList(listType, dataCenter.JobList, true);

            if (dataCenter.JobList != null)
            {
                var resultList = from o in dataCenter.JobList
                                 where o.IsDalvetiaSync == true
                                 select o;

                if (resultList != null && resultList.FirstOrDefault() != null)
                {
                    foreach (var jobData in resultList)
                    {
                        dataCenter.SyncJobList.Add(jobData);
                    }
                }
            }
            SyncJobListInitialized = true;
        }

        /// <summary>
        /// Applies one change to BackupJobList and then to JobHasBackupList. For eAdd the mirror
        /// step runs only if addJob inserted the job (it returns false for null or an existing
        /// entry); eUpdate and eRemove always mirror; any other value returns before touching
        /// either list.
        /// </summary>
        public void UpdateBackUpJobList(UIJobData jobData, UpDatingEnum udEnum)
        {
            bool update = true;

            switch (udEnum)
            {
                case UpDatingEnum.eAdd:
                    update = addJob(dataCenter.BackupJobList, jobData);
                    break;

                case UpDatingEnum.eUpdate:
                    updateJob(dataCenter.BackupJobList, jobData);
                    break;

                case UpDatingEnum.eRemove:
                    RemoveOCListItem(dataCenter.BackupJobList, jobData);
                    break;

                default:
                    return;
            }

            if (update)
                UpdateJobDataOfJobBackupList(jobData, udEnum);
        }

        /// <summary>
        /// Same pattern for BackupList, mirrored by UpdateBackupListOfJobBackupList. With no
        /// default branch, an unknown value leaves BackupList alone and reaches the mirror step,
        /// whose switch also has no case for it.
        /// </summary>
        public void UpdateBackupList(UIJobData jobData, UpDatingEnum udEnum)
        {
            bool update = true;

            switch (udEnum)
            {
                case UpDatingEnum.eAdd:
                    update = addJob(dataCenter.BackupList, jobData);
                    break;

                case UpDatingEnum.eUpdate:
                    updateJob(dataCenter.BackupList, jobData);
                    break;

                case UpDatingEnum.eRemove:
                    RemoveOCListItem(dataCenter.BackupList, jobData);
                    break;
            }

            if (update)
                UpdateBackupListOfJobBackupList(jobData, udEnum);
        }
        /// <summary>
        /// Chooses the change from the disk: if the backup file at nbiFilePath exists the entry is
        /// added to BackupList, otherwise it is removed.
        /// </summary>
        public void UpdateFileIncBackup(String nbiFilePath,UIJobData uiJobData)
        {
            if (File.Exists(nbiFilePath))
            {
                UpdateBackupList(uiJobData, UpDatingEnum.eAdd);
            }
            else
            {
                UpdateBackupList(uiJobData, UpDatingEnum.eRemove);
            }
        }
        /// <summary>
        /// Changes SyncJobList only; JobHasBackupList is built from backup jobs, so nothing is
        /// mirrored and addJob's result is ignored.
        /// </summary>
        public void UpdateSyncList(UIJobData jobData, UpDatingEnum udEnum)
        {
            switch (udEnum)
            {
                case UpDatingEnum.eAdd:
                    addJob(dataCenter.SyncJobList, jobData);
                    break;

                case UpDatingEnum.eUpdate:
                    updateJob(dataCenter.SyncJobList, jobData);
                    break;

                case UpDatingEnum.eRemove:
                    RemoveOCListItem(dataCenter.SyncJobList, jobData);
                    break;
            }
        }

        /// <summary>
        /// Keeps the job side of JobHasBackupList in step. A null jobData reloads the job and
        /// file-backup lists if JobHasBackupList is empty. Matching is by JobGuid: eAdd appends a
        /// pair with no backups unless the job is present, eUpdate swaps the JobData of each
        /// matching pair (its backups stay), eRemove drops matching pairs.
        /// </summary>
        public void UpdateJobDataOfJobBackupList(UIJobData jobData, UpDatingEnum udEnum)
        {
            if (jobData == null)
            {
                initJobList();
                return;
            }

            switch (udEnum)
            {
                case UpDatingEnum.eAdd:
                    // If JobHasBackupList was empty, this read rebuilds it from BackupJobList,
                    // which UpdateBackUpJobList has already changed, so a job added just before is
                    // found here and isn't added twice.
                    if (JobHasBackupList.Any(o => o.JobData != null && o.JobData.JobGuid == jobData.JobGuid))
                        break;

                    JobBackupData jobBackupData = new JobBackupData();
                    jobBackupData.JobData = jobData;
                    JobHasBackupList.Add(jobBackupData);
                    break;

                case UpDatingEnum.eUpdate:
                    for (Int32 i = 0; i < JobHasBackupList.Count; i++)
                    {
                        JobBackupData tmpBackupData = JobHasBackupList[i];
                        if (tmpBackupData.JobData.JobGuid == jobData.JobGuid)
                        {
                            tmpBackupData.JobData = jobData;
                        }

                    }
                    break;

                case UpDatingEnum.eRemove:

                    for (Int32 i = 0; i < JobHasBackupList.Count; i++)
                    {

                        JobBackupData tempBackupData = JobHasBackupList[i];
                        if (tempBackupData.JobData.JobGuid == jobData.JobGuid)
                        {
                            JobHasBackupList.RemoveAt(i);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Loads backups of the given kind into BackupList. eNBListFileBackup clears the list,
        /// online entries included, and reloads it; eNBOnlineBackups removes only online-storage
        /// entries and imports online backups, so loaded file backups stay. Other types change
        /// nothing but still set BackupListInitialized. Both loads pass false, so dirty backups are
        /// skipped.
        /// </summary>
        public void FillBackupList(NBEngineLib.NBHistoryListType listType)
        {
            if (dataCenter == null)
                return;
            switch (listType)
            {
                case NBEngineLib.NBHistoryListType.eNBListFileBackup:

                    //Prevent Backup List being filled more than once
                    if (dataCenter.BackupList != null)
                    {
                        dataCenter.BackupList.Clear();
                    }
                    FillList(listType, dataCenter.BackupList, false);

                    break;
                case NBEngineLib.NBHistoryListType.eNBOnlineBackups:
                    for (int i = 0; i < dataCenter.BackupList.Count; i++)
                    {
                        UIJobData jobData = dataCenter.BackupList[i];
                        if (jobData.MediumType == NBEngineLib.Medium_Type.eOnlineStorage)
                        {
                            dataCenter.BackupList.Remove(jobData);
                            // Steps back after a removal so the item that shifted into slot i is
                            // checked too; with online entries at 0 and 1, removing 0 moves the
                            // second to 0 and i-- makes the next pass read it.
                            i--;
                        }
                    }
                    FillList(listType, dataCenter.BackupList, false);
                    break;
            }
            BackupListInitialized = true;
        }
        /// <summary>
        /// Runs the file-backup load once per DataManager; later BackUpList reads skip it.
        /// </summary>
        private void fillBackData()
        {
            if (_isBackupDataFilled)
                return;

            FillBackupList(NBEngineLib.NBHistoryListType.eNBListFileBackup);
            _isBackupDataFilled = true;
        }
        /// <summary>
        /// Imports listType from the history object and appends each entry to ocList as UIJobData.
        /// Nothing is added if historyList is null, the import throws (the exception is logged) or
        /// returns anything but EC_SUCCESS. flag goes to the UIJobData constructor and, when false,
        /// also skips dirty backups. Duplicates are skipped: for the job list by JobGuid, otherwise
        /// by JobGuid plus BackupDateTime, so two backups of one job at different times both stay.
        /// </summary>
        private void FillList(NBEngineLib.NBHistoryListType listType, ObservableCollection<UIJobData> ocList, Boolean flag)
        {
            if (historyList == null)
            {
                return;
            }

            // Get history data of Backup and Restore
            NB_ERROR_CODE backupListStatus = NB_ERROR_CODE.EC_UNKNOWN;
            try
            {
                backupListStatus = historyList.ImportBackUps(listType, false);
            }
            catch (Exception ex)
            {
                Loger.Write(ex.ToString());
                return;
            }

            if (NB_ERROR_CODE.EC_SUCCESS == backupListStatus)
            {
                var coll = historyList.GetCollection(listType) as INBCollection;
                if (coll != null)
                {
                    for (ulong index = 0; index < coll.GetCount(); index++)
                    {
                        object obj = coll.At(index);
                        if (obj != null)
                        {
                            UIJobData ordAct = new UIJobData(obj as IJobData, flag);
                            Boolean add = true;
                            if (!flag)
                                add = !ordAct.IsDirtyBackup;
                            
                            if (add)
                            {   
                                Boolean isExistflag = false;
                                // Linear scan per entry, so importing n entries into a list of m
                                // items costs about n times m comparisons.
                                foreach (UIJobData jobdata in ocList)
                                {
                                    if (listType == NBEngineLib.NBHistoryListType.eNBListJob) 
                                    {
                                        if(jobdata.JobGuid == ordAct.JobGuid)
                                        {
                                            isExistflag = true;
                                            break;
                                        }
                                    }
                                    else if( (jobdata.JobGuid == ordAct.JobGuid) && (jobdata.BackupDateTime == ordAct.BackupDateTime) )
                                    {
                                        isExistflag = true;
                                        break;
                                    }
                                }

                                if (!isExistflag)
                                {
                                    Loger.WriteLine("add backup:{0}", ordAct.JobGuid == null ? "" : ordAct.JobGuid);
                                    ocList.Add(ordAct);
                                }                              
                            }
                        }

                    }
                    // The collection and the history object's cached collections are released only
                    // after a successful import; on failure the method has already returned.
                    UtilityFunctions.DisposeCOMObject(coll);
                }
                releaseBackupList(historyList);
            }
        }

        /// <summary>
        /// Pairs each backup job with its backups by JobGuid, scanning all of BackupList per job;
        /// backups whose job isn't in BackupJobList belong to no pair. Writes to the field, since
        /// reading the property here while it is still empty would rebuild it again and recurse.
        /// </summary>
        private void initJobAndBackupList()
        {
            for (var jobIndex = 0; jobIndex < dataCenter.BackupJobList.Count; jobIndex++)
            {
                JobBackupData jobBackupData = new JobBackupData();
                UIJobData temptuiJobData = dataCenter.BackupJobList[jobIndex];
                jobBackupData.JobData = temptuiJobData;

                for (int bcIndex = 0; bcIndex < dataCenter.BackupList.Count; bcIndex++)
                {
                    UIJobData tempuiJobData = dataCenter.BackupList[bcIndex];
                    if (temptuiJobData.JobGuid == tempuiJobData.JobGuid)
                    {
                        jobBackupData.BackupDataList.Add(tempuiJobData);
                    }
                }
                jobHasBackupList.Add(jobBackupData);
            }
        }

        /// <summary>
        /// Reading JobHasBackupList rebuilds it first; only if it is still empty are the backup job
        /// list and file backup list reloaded, and the pair list is rebuilt on its next read
        /// because it is still empty then.
        /// </summary>
        private void initJobList()
        {
            if (JobHasBackupList == null || JobHasBackupList.Count < 1)
            {
                FillBackupJobList(NBEngineLib.NBHistoryListType.eNBListJob);
                FillBackupList(NBEngineLib.NBHistoryListType.eNBListFileBackup);
            }
        }

        /// <summary>
        /// Frees the history object's cached collections after an import: the job collection only
        /// when JobListInitialized or SyncJobListInitialized is set, the online-backup collection
        /// every time.
        /// </summary>
        private void releaseBackupList(NBEngineLib.IHistoryList historylist)
        {
            if (historylist == null)
            {
                return;
            }
            if (this.JobListInitialized ||this.SyncJobListInitialized)
            {
                historylist.ReleaseCollection(NBEngineLib.NBHistoryListType.eNBListJob); //release job list collect    
            }           
            historylist.ReleaseCollection(NBEngineLib.NBHistoryListType.eNBOnlineBackups); // release backup list
        }

        /// <summary>
        /// Inserts jobData by date and returns true, or returns false without inserting when
        /// jobData is null or, for entries with IsBackupList, checkJobIsExist reports it present
        /// (that check may itself have added or replaced the item).
        /// </summary>
        private bool addJob(ObservableCollection<UIJobData> jbList, UIJobData jobData)
        {
            if (jobData == null)
                return false;

            //Judge whether the job is in jbList already
            if (jobData.IsBackupList)
            {
                if (checkJobIsExist(jbList, jobData))
                    return false;
            }

            //Insert item
            DateTime dateTime = jobData.BackupDateTime;
            Int32 itemIndex = 0;
            // Finds the first non-online item not newer than jobData, keeping non-online items
            // newest-first and stepping over online ones. Example: [online D5, local D3, local D1]
            // with new D2: index 0 is online, D2 is before D3 at 1, D2 is not before D1 at 2, so
            // it goes in at 2; if none qualifies it is appended.
            for (itemIndex = 0; itemIndex < jbList.Count; itemIndex++)
            {
                DateTime backJobTime = jbList.ElementAt(itemIndex).BackupDateTime;
                NBEngineLib.Medium_Type medium_type = jbList.ElementAt(itemIndex).MediumType;                

                if (medium_type != Medium_Type.eOnlineStorage && dateTime >= backJobTime)
                    break;
            }

            jbList.Insert(itemIndex, jobData);

            return true;
        }

        /// <summary>
        /// Replaces in place every item whose Name equals jobData.Name; matching is by name, not
        /// JobGuid, and with no match the list is unchanged.
        /// </summary>
        private void updateJob(ObservableCollection<UIJobData> jbList, UIJobData jobData)
        {
            if (jobData == null)
                return;
            for (Int32 i = 0; i < jbList.Count; i++)
            {
                if (jobData.Name.Equals(jbList[i].Name))
                {
                    jbList.RemoveAt(i);
                    jbList.Insert(i, jobData);
                }
            }
        }
        /// <summary>
        /// Removes every item equal to jobData by UIJobData.Equals; the index advances only when
        /// nothing was removed, so adjacent equal items are all caught.
        /// </summary>
        private void RemoveOCListItem(ObservableCollection<UIJobData> jbList, UIJobData jobData)
        {
            if (jobData == null)
                return;

            Int32 iCount = 0;

            while (iCount < jbList.Count)
            {
                if (jobData.Equals(jbList[iCount]))
                    jbList.RemoveAt(iCount);
                else
                    iCount++;
            }
        }

        /// <summary>
        /// Can change jbList while answering. For file-update backups on CD it appends jobData and
        /// returns true, so addJob doesn't insert it again and the record lands at the end rather
        /// than by date. For file-update backups on other media an item with the same BackupName
        /// and JobGuid is replaced in place and true returned. For other backup types it only
        /// reports whether an equal item exists.
        /// </summary>
        private Boolean checkJobIsExist(ObservableCollection<UIJobData> jbList, UIJobData jobData)
        {
            if (jobData == null)
                return false;

            Boolean isExist = false;
            if (jobData.BackupType == NBBackupType.eFileUpdateBackup)
            {
                if (jobData.MediumType == Medium_Type.eCD)
                {
                    //Different label and path can not be seen as the same backup, therefore add a new record in the jbList
                    jbList.Add(jobData);
                    isExist = true;
                }
                else
                {
                    for (Int32 i = 0; i < jbList.Count; i++)
                    {
                        //Update the update back of the update backup if they are the same
                        if (jbList[i].BackupName == jobData.BackupName && jbList[i].JobGuid == jobData.JobGuid)
                        {
                            jbList.RemoveAt(i);
                            jbList.Insert(i, jobData);
                            isExist = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                for (Int32 i = 0; i < jbList.Count; i++)
                {
                    if (jobData.Equals(jbList[i]))
                    {
                        isExist = true;
                        break;
                    }
                }
            }

            return isExist;
        }

        /// <summary>
        /// Keeps the backup side of JobHasBackupList in step with BackupList. A null jobData
        /// reloads lists as in UpdateJobDataOfJobBackupList. Pairs are matched by JobGuid; within a
        /// pair a backup is identified by its backup GUID property.
        /// </summary>
        private void UpdateBackupListOfJobBackupList(UIJobData jobData, UpDatingEnum udEnum)
        {
            if (jobData == null)
            {
                initJobList();
                return;
            }

            switch (udEnum)
            {
                case UpDatingEnum.eAdd:
                    for (Int32 i = 0; i < JobHasBackupList.Count; i++)
                    {
                        JobBackupData tmpBackupData = JobHasBackupList[i];
                        if (tmpBackupData.JobData.JobGuid == jobData.JobGuid)
                        {
                            tmpBackupData.BackupDataList.Add(jobData);
                            // Only numeric and drive normal backup jobs are pruned, and the limit
                            // comes from the incoming jobData, not from the pair's job.
                            if (tmpBackupData.JobData.BackupType == NBBackupType.eBackupNumeric || tmpBackupData.JobData.BackupType == NBBackupType.eDriveNormalBackup)
                            {
                                if (tmpBackupData.BackupDataList.Count > jobData.INumberOfBackupToKeep)
                                {
                                    Int32 index = tmpBackupData.BackupDataList.Count;

                                    IComparer<UIJobData> sortAcsd = new SortAscending();
                                    tmpBackupData.BackupDataList.Sort(sortAcsd);

                                    // Sorting oldest first puts the oldest at index 0, and each
                                    // pass drops it from the pair and from BackupList until the
                                    // count equals the limit. Example: limit 3 and 5 backups after
                                    // the add, j runs 5 then 4, so the two oldest go and 3 remain.
                                    for (Int32 j = index; j > jobData.INumberOfBackupToKeep; j--)
                                    {
                                        UIJobData tempjobData = tmpBackupData.BackupDataList[0];
                                        tmpBackupData.BackupDataList.RemoveAt(0);
                                        RemoveOCListItem(dataCenter.BackupList, tempjobData);
                                    }
                                }
                            }
                        }
                    }
                    break;

                case UpDatingEnum.eUpdate:
                    for (Int32 i = 0; i < JobHasBackupList.Count; i++)
                    {
                        JobBackupData tmpBackupData = JobHasBackupList[i];
                        if (tmpBackupData.JobData.JobGuid == jobData.JobGuid)
                        {
                            // Replacing means dropping each backup with the same backup GUID and
                            // appending the new one, so the pair isn't in date order after an
                            // update.
                            RemoveSpecialBackup(ref tmpBackupData, jobData);
                            tmpBackupData.BackupDataList.Add(jobData);
                        }
                    }
                    break;

                case UpDatingEnum.eRemove:
                    for (Int32 i = 0; i < JobHasBackupList.Count; i++)
                    {
                        JobBackupData tempBackupData = JobHasBackupList[i];
                        if (tempBackupData.JobData.JobGuid == jobData.JobGuid)
                        {
                            RemoveSpecialBackup(ref tempBackupData, jobData);
                        }
                        else if (jobData.IsDeleted)//backup although is removed ,but dashboard still exists
                        {
                            // For other jobs' pairs, removing a deleted backup sweeps out every
                            // backup whose JobFilePath no longer exists on disk; index-- rechecks
                            // the slot a removal shifted into.
                            for (Int32 index = 0; index < tempBackupData.BackupDataList.Count; index++)
                            {
                                var tempjobData = tempBackupData.BackupDataList[index];
                                if (!File.Exists(tempjobData.JobFilePath))
                                {
                                    tempBackupData.BackupDataList.RemoveAt(index);
                                    index--;
                                }
                            }
                        }
                    }
                    break;

            }
        }

        /// <summary>
        /// Removes the pair's backups whose backup GUID property equals jobData's; string.Compare
        /// returns 0 for two nulls, so backups with no GUID match a jobData with none.
        /// </summary>
        private void RemoveSpecialBackup(ref JobBackupData jobBackupData, UIJobData jobData)
        {
            for (Int32 j = 0; j < jobBackupData.BackupDataList.Count; j++)
            {
                var backupData = jobBackupData.BackupDataList[j];
                var backupGuid = (string)backupData.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUP_GUID);
                var jobBackupGuid = (string)jobData.Data.GetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUP_GUID);
                if (string.Compare(backupGuid, jobBackupGuid) == 0)
                {
                    jobBackupData.BackupDataList.RemoveAt(j);
                }
            }
        }
        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the COM history object once; isDisposed keeps later calls from repeating it.
        /// bdisposing isn't consulted, so the finalizer path releases it the same way.
        /// </summary>
        protected virtual void Dispose(bool bdisposing)
        {
            if (!isDisposed && historyList != null)
            {
                UtilityFunctions.DisposeCOMObject(historyList);
                historyList = null;
            }
            isDisposed = true;
        }
        #endregion

        bool isDisposed = false;
    }

    /// <summary>
    /// Orders backups oldest first by BackupDateTime, which puts the oldest backups at the front
    /// before pruning.
    /// </summary>
    public class SortAscending : IComparer<UIJobData>
    {
        public Int32 Compare(UIJobData x, UIJobData y)
        {
            if (x.BackupDateTime > y.BackupDateTime)
            {
                return 1;
            }
            else if (x.BackupDateTime < y.BackupDateTime)
            {
                return -1;
            }
            else { return 0; }
        }
    }

}
