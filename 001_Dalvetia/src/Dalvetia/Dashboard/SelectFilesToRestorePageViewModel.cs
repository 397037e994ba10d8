using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BackItUp.Common;
using BackItUp.Restore.Models;
using Dalvetia.Dashboard.Controls.FileExplorer.Data;
using Dalvetia.Dashboard.FileExplorer.Interface;
using Dalvetia.Dashboard.Restore;
using Ellemex.BackItUp.Models;
using Ellemex.BackItUp.Navigation;
using Ellemex.BackItUp.ViewModels;
using NBEngineLib;
using Utilities;
using Utilities.Log;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// The restore step where the user picks one backup of the plan (on the time line) and the
    /// files and folders to restore from it (in the explorer, over the backup's catalogue).
    /// Saving the step makes the restore job of the choice: the chosen backup as its source
    /// file, the checked paths as its sources.
    /// </summary>
    class SelectFilesToRestorePageViewModel : ViewModelBase, INavigationBarController, INavigationStepController
    {
        private readonly SelectFilesToRestorePage _page;
        private readonly IUserControlFilesExplorer _iUserControlFilesExplorer;
        private readonly ObservableCollection<BackupInfo> _backups = new ObservableCollection<BackupInfo>();
        private RestoreFilesArgs _args;
        private string _currentJobGuid;
        private IJobData _openedBackup;
        private int _openedIndex = -1;

        /// <summary>
        /// The step of the page, whose time line lists the plan's backups, and of its explorer.
        /// </summary>
        public SelectFilesToRestorePageViewModel(SelectFilesToRestorePage page, IUserControlFilesExplorer iUserControlFilesExplorer)
        {
            _page = page;
            _iUserControlFilesExplorer = iUserControlFilesExplorer;
            _page.userControlTimeLine.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(OnBackupSelected));
        }

        #region INavigationBarController members

        /// <summary>The step's title: what is chosen, or what to choose.</summary>
        public string Title
        {
            get { return UtilityFunctions.LoadString(IsValidData ? "IDS_NAVI_FILES_SELECTED" : "IDS_SELECTE_FILES"); }
        }

        /// <summary>The step's tooltip once files are chosen.</summary>
        public string ToolTipString
        {
            get { return IsValidData ? UtilityFunctions.LoadString("IDS_NAVI_FILES_SELECTED_RESTORE_DESC") : null; }
        }

        /// <summary>Whether a backup is open and something of it is checked.</summary>
        public bool IsValidData
        {
            get { return _openedBackup != null && !_iUserControlFilesExplorer.IsNothingSelected; }
        }

        #endregion

        #region INavigationStepController members

        /// <summary>Follows the explorer's check boxes for the step's title.</summary>
        public ResultCode Preprocessor(INavigationStep stepMyself)
        {
            _iUserControlFilesExplorer.FileExplorerCheckedItemChanged += OnCheckedItemChanged;
            return ResultCode.OK;
        }

        /// <summary>
        /// Lists the backups of the chosen plan on the time line, oldest first, and opens the
        /// newest; the same plan as last time keeps the backup and the checks.
        /// </summary>
        public ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom)
        {
            MainWindowViewModel.Instance.currentRestorePage = stepMyself.SourceUri;
            _args = stepMyself.UserData as RestoreFilesArgs;
            if (_args == null)
            {
                throw new ArgumentNullException("Please check codes, RestoreFilesArgs should not be null.");
            }
            if (_args.JobGuid == _currentJobGuid)
            {
                return ResultCode.OK;
            }
            _currentJobGuid = _args.JobGuid;

            _backups.Clear();
            IEnumerable<UIJobData> backups = _args.Plan == null || _args.Plan.BackUpDataList == null ? Enumerable.Empty<UIJobData>() : _args.Plan.BackUpDataList;
            foreach (UIJobData backup in backups.Where(o => o.Data != null).OrderBy(o => o.BackupDateTime))
            {
                _backups.Add(new BackupInfo
                {
                    JobGUID = backup.JobGuid,
                    BackupGUID = backup.BackupGuid,
                    JobName = _args.JobName,
                    BackupName = backup.BackupName,
                    BackupDate = backup.BackupDateTime,
                    BackupNameWithDateTime = string.Format("{0} {1:g}", backup.BackupName, backup.BackupDateTime),
                    ActiveFilePath = backup.JobFilePath
                });
            }
            _page.userControlTimeLine.SetTimeLineItemsSource(_backups);
            OpenBackup(_backups.Count - 1);
            _page.userControlTimeLine.SetSelectIndex(_backups.Count - 1);
            return ResultCode.OK;
        }

        /// <summary>
        /// Makes the restore job of the choice (RestoreFilesArgs.SelectedRestoreJob): the
        /// engine's file restore of the checked paths from the chosen backup. Fails when nothing
        /// is checked.
        /// </summary>
        public ResultCode SaveData(INavigationStep stepMyself)
        {
            Collection<string> paths = _iUserControlFilesExplorer.GetCheckedPaths();
            if (_args == null || _openedBackup == null || paths.IsNull())
            {
                return ResultCode.Failed;
            }
            BackupInfo backup = _backups[_openedIndex];

            IJobData restoreJob = new JobData();
            restoreJob.Load(READ_DATA_TYPES.RD_READ_CONFIG_RESTORE_FILE, string.Empty, false, false);
            restoreJob.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME, string.Format("{0} ({1})", _args.JobName, UtilityFunctions.LoadString("IDS_RESTORE_TITLE")));
            restoreJob.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBGUID, Guid.NewGuid().ToString());
            restoreJob.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBTYPE, JobType.eJobFileRestore);
            restoreJob.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBCREATEDDATE, DateTime.Now);
            restoreJob.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOB_RUN_AS_SILENT, true);
            restoreJob.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUP_GUID, _args.SelectedBackupGuid);
            restoreJob.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPFILEPATH, backup.ActiveFilePath);

            var sources = new List<PathListItemWrapper>
            {
                new PathListItemWrapper { MyFiletype = PATHLIST_TYPE.Custom, Paths = paths.Select(o => new PathItemWrapper { Path = o }).ToList() }
            };
            INBCollection sourcePaths = NBCollectionWrapper.ConvertAll<PathListItemWrapper, IPathListItem>(sources, PathListItemWrapper.Converter);
            restoreJob.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCE_IPATHLISTITEM, sourcePaths);
            UtilityFunctions.DisposeCOMObject(sourcePaths);

            UtilityFunctions.DisposeCOMObject(_args.SelectedRestoreJob);
            _args.SelectedRestoreJob = restoreJob;
            _args.totalCount = paths.Count;
            return ResultCode.OK;
        }

        /// <summary>Nothing to keep when the step is left.</summary>
        public ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo)
        {
            return ResultCode.OK;
        }

        /// <summary>Lets go of the explorer and of the open backup.</summary>
        public ResultCode Close(INavigationStep stepMyself)
        {
            _iUserControlFilesExplorer.FileExplorerCheckedItemChanged -= OnCheckedItemChanged;
            UtilityFunctions.DisposeCOMObject(_openedBackup);
            _openedBackup = null;
            _openedIndex = -1;
            return ResultCode.OK;
        }

        #endregion

        private void OnBackupSelected(object sender, SelectionChangedEventArgs e)
        {
            int index = _page.userControlTimeLine.GetSelectIndex();
            if (index >= 0 && index != _openedIndex && _args != null)
            {
                OpenBackup(index);
            }
        }

        /// <summary>
        /// Opens the backup at index for restore and shows its catalogue in the explorer; an
        /// empty explorer when it can't be opened.
        /// </summary>
        private void OpenBackup(int index)
        {
            UtilityFunctions.DisposeCOMObject(_openedBackup);
            _openedBackup = null;
            _openedIndex = -1;
            _args.SelectedBackupGuid = null;
            List<FileExplorerData> catalogue = null;
            if (index >= 0 && index < _backups.Count)
            {
                try
                {
                    IJobData backup = new JobData();
                    NB_ERROR_CODE result = backup.Load(READ_DATA_TYPES.RD_OPEN_BACKUP_FOR_RESTORE, _backups[index].ActiveFilePath, false, true);
                    if (result == NB_ERROR_CODE.EC_SUCCESS)
                    {
                        catalogue = new RestoreJobDataFactory().InitDefaultDataSource(backup, true);
                        _openedBackup = backup;
                        _openedIndex = index;
                        _args.SelectedBackupGuid = _backups[index].BackupGUID;
                    }
                    else
                    {
                        Loger.WriteLine("SelectFilesToRestorePageViewModel: can't open {0}: {1}", _backups[index].ActiveFilePath, result);
                        UtilityFunctions.DisposeCOMObject(backup);
                    }
                }
                catch (Exception ex)
                {
                    Loger.WriteLine("SelectFilesToRestorePageViewModel: can't open {0}: {1}", _backups[index].ActiveFilePath, ex.Message);
                }
            }
            _iUserControlFilesExplorer.LoadDataSource(catalogue ?? new List<FileExplorerData>());
            OnCheckedItemChanged();
        }

        private void OnCheckedItemChanged()
        {
            OnPropertyChanged("IsValidData");
            OnPropertyChanged("Title");
            OnPropertyChanged("ToolTipString");
        }
    }
}
