/*
 * Builds the list of home-page tasks and the flag for the no-feature warning. The Instance getter
 * creates one view model on first use and calls Init, which adds the backup and restore, sync,
 * social and mobile backup tasks according to the feature settings. AddTask skips unlicensed tasks
 * and tasks whose TaskGUID is already present, then replaces Tasks with a new collection sorted by
 * Order. RefreshStatus recomputes the warning flag and asks three task singletons to refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using Ellemex.BackItUp.Navigation;
using System.Windows.Controls;
using Ellemex.BackItUp.ViewModels;
using System.Threading.Tasks;
using Dalvetia.Dashboard.Devices;
using System.Windows.Threading;
using Utilities;
using Utilities.Log;
using Newtonsoft.Json;
namespace Dalvetia.Dashboard
{
    //Dalvetia home page view model
    internal class HomePageViewModel : ViewModelBase, IHelpContextController
    {
        #region private var

        /// <summary>
        /// Created lazily by Instance. A view model made with the public constructor is a separate
        /// object and does not get Init's tasks.
        /// </summary>
        private static HomePageViewModel _singleInstance;
        private string _warniningForHomePage;
        private bool _isShowNoFeatureWarning = false;

        #endregion

        #region public var

        public string UserManualName
        {
            get
            {
                return "toc.html";
            }
        }

        /// <summary>
        /// Get all the item data of the items in home page view
        /// </summary>
        public ObservableCollection<ITask> Tasks
        {
            get
            {
                return _taskGroup;
            }
            // Replacing the collection raises the Tasks notification, which is how AddTask makes
            // bindings pick up the re-sorted list.
            set
            {
                _taskGroup = value;
                OnPropertyChanged("Tasks");
            }
        }

        /// <summary>
        /// Get the single instance of the home page view model
        /// </summary>
        public static HomePageViewModel Instance
        {
            get
            {
                // Init runs only here, right after construction of the shared instance.
                if (_singleInstance == null)
                {
                    _singleInstance = new HomePageViewModel();
                    _singleInstance.Init();
                }

                return _singleInstance;
            }
        }

        public string WarniningForHomePage
        {
            get
            {
                return _warniningForHomePage;
            }
            set
            {
                _warniningForHomePage = value;
                OnPropertyChanged("WarniningForHomePage");
            }
        }

        public bool IsShowNoFeatureWarning
        {
            get
            {
                return _isShowNoFeatureWarning;
            }
            set
            {
                _isShowNoFeatureWarning = value;
                OnPropertyChanged("IsShowNoFeatureWarning");
            }
        }
        #endregion

        #region private var
        //Task that in home page
        private ObservableCollection<ITask> _taskGroup = new ObservableCollection<ITask>();
        #endregion

        #region public function
        //Constructor
        public HomePageViewModel()
            : base()
        {
            // The warning text is loaded from the string resources once. The flag starts false
            // until RefreshStatus evaluates the feature settings.
            IsShowNoFeatureWarning = false;
            WarniningForHomePage = UtilityFunctions.LoadString("IDS_HOME_NO_FEATURE_ACTIVATED");
        }
        //Init function
        private void Init()
        {
            //add backup task
            if (SettingsViewModel.Instance.FeturesSettings.IsSupportProtectFeature)
            {
                // Backup and restore are added together under the protect feature. Each may still
                // be dropped by AddTask when it is not licensed.
                AddTask(BackupTask.Instance);
                AddTask(RestoreTask.Instance);
            }

            //add sync task
            if (SettingsViewModel.Instance.FeturesSettings.IsSupportSyncFeature)
                AddTask(SyncTask.Instance);

            //add social task
            if (SettingsViewModel.Instance.FeturesSettings.IsSupportSocialFeature)
                AddTask(SocialTask.Instance);

            //add mobile backup task
            if (SettingsViewModel.Instance.FeturesSettings.IsSupportMobileBackupFeature)
                AddTask(MobileBackupTask.Instance);
        }

        /// <summary>
        /// Remove a task from the task group
        /// </summary>
        /// <param name="task">target task</param>
        public void RemoveTask(ITask task)
        {
            // Removes the task from the current collection in place, so this raises a collection
            // change rather than a Tasks property change. A task that is absent is ignored.
            if (Tasks.Contains(task))
            {
                Tasks.Remove(task);
            }
        }

        /// <summary>
        /// Add a task to the task group
        /// </summary>
        /// <param name="task">target task</param>
        public void AddTask(ITask task)
        {
            // Unlicensed tasks are dropped silently, even when their feature is supported.
            if (!task.IsLicensed)
            {
                return;
            }
            lock (Tasks)
            {
                // Duplicates are detected by TaskGUID, not by reference.
                var taskGUIDS = Tasks.Select(o => o.TaskGUID).ToArray();
                if (!taskGUIDS.Contains(task.TaskGUID))
                {
                    var items = Tasks.ToList();
                    items.Add(task);
                    // For example, tasks with Order 1 and 3 plus a new task with Order 2 give a
                    // new collection ordered 1, 2, 3. The Tasks setter then raises its property
                    // change.
                    Tasks = new ObservableCollection<ITask>(items.Distinct().OrderBy(t => t.Order));
                }
            }
        }

        #endregion

        #region private function
        #endregion

        /// <summary>
        /// This function used to refesh the task status in the task panel in the home page.
        /// </summary>
        public void RefreshStatus()
        {
            // The flag is set only when all four features are unsupported; with sync alone
            // supported it stays false. It is written on Instance, not on the object the method
            // was called on.
            if (!SettingsViewModel.Instance.FeturesSettings.IsSupportSocialFeature &&
                !SettingsViewModel.Instance.FeturesSettings.IsSupportProtectFeature &&
                !SettingsViewModel.Instance.FeturesSettings.IsSupportSyncFeature &&
                !SettingsViewModel.Instance.FeturesSettings.IsSupportMobileBackupFeature)
            {
                Instance.IsShowNoFeatureWarning = true;
            }
            else
            {
                Instance.IsShowNoFeatureWarning = false;
            }
            // Only the backup, social and sync tasks are refreshed here.
            BackupTask.Instance.RefreshStatus();
            SocialTask.Instance.RefreshStatus();
            SyncTask.Instance.RefreshStatus();
        }
    }
}
