/*
 * Provides the restore entry of the dashboard's task list: localized title, description and
 * tooltip, a sort order, status values for the UI, and a command that opens the restore page when
 * the task is clicked. Consumers normally reach it through Instance, which creates one shared
 * object lazily. Building it may first refresh the backup plan list through BackupPageViewModel
 * when DataManager reports that the job list is not initialized yet. Most setters raise
 * property-change notifications through ModelBase so that bound views update.
 */
using System;
using System.ComponentModel;
using NBEngineLib;
using Ellemex.BackItUp.ViewModels;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ServiceProcess;
using BackItUp.Common;
using Ellemex.BackItUp.Models;
using System.Windows.Threading;

namespace Dalvetia.Dashboard
{
    public class RestoreTask : ModelBase, ITask
    {
        #region Constants
        /// <summary>
        /// Returned unchanged by AutomationId, and public so other code can refer to the same value
        /// without an instance.
        /// </summary>
        public const string AutomationIdString = "RestoreTask";
        #endregion

        #region Private Members

        /// <summary>
        /// Title and description are read from resource strings once, during field initialization,
        /// before the constructor body runs.
        /// </summary>
        private string _title = Utilities.UtilityFunctions.LoadString("IDS_RESTORE_TITLE");
        private string _description = Utilities.UtilityFunctions.LoadString("IDS_RESTORE_DESCRIPTION");
        /// <summary>
        /// Backs both RestoreTaskStatus and the read-only TaskStatus, so the two properties always
        /// report the same value.
        /// </summary>
        private RestoreTaskStatus _restoreTaskStatus;
        /// <summary>
        /// Filled on the first read of Instance and reused by every later read.
        /// </summary>
        private static RestoreTask _singleInstance = null;
        /// <summary>
        /// Starts at 4, the task's default position among the tasks; the Order setter can change it
        /// at run time.
        /// </summary>
        private int _order = 4;
        private string _subtext;
        private bool isShowMenuItem = true;
        private bool _isProgressBarPanelVisible;
        private JobStatus _jobExecutionStatus;
        private bool isSupportAction = false;
        private bool _isWaiting;
        #endregion

        #region Constructor

        public RestoreTask()
        {
            // The refresh happens only while DataManager reports the backup job list as
            // uninitialized, so once the list is ready, constructing this task has no side effect;
            // null is passed as the refresh argument.
            if (!Ellemex.BackItUp.ViewModels.DataManager.Instance.BackJobListInitialized)
            {
                BackupPageViewModel.Instance.RefreshPlanListCollectionManually(null);
            }
        }
        #endregion

        #region Public Properties
        public RestoreTaskStatus RestoreTaskStatus
        {
            get
            {
                return _restoreTaskStatus;
            }
            set
            {
                _restoreTaskStatus = value;
                OnPropertyChanged("RestoreTaskStatus");
                // TaskStatus has no setter and reads through this property, so it would never
                // notify bindings unless it is raised here together with RestoreTaskStatus.
                OnPropertyChanged("TaskStatus");  //Bindings are done to TaskStatus

            }
        }

        public RestoreTaskStatus TaskStatus
        {
            get
            {
                return RestoreTaskStatus;
            }
        }

        public static RestoreTask Instance
        {
            get
            {
                // The first read creates the object and later reads return that same object; the
                // public constructor can still create separate instances.
                if (_singleInstance == null)
                {
                    _singleInstance = new RestoreTask();
                }
                return _singleInstance;
            }
        }

        public string Title
        {
            get { return _title; }
            private set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public System.Windows.Controls.ToolTip ToolTip
        {
            get
            {
                // Uses the same resource key as the description, and a new ToolTip is built on
                // every read.
                BackItUp.Common.ToolTipData data = new BackItUp.Common.ToolTipData("IDS_RESTORE_DESCRIPTION");
                return 
                    Utilities.DashboardUtilityFunctions.CreateTooltip(data);
            }
        }

        public string Description
        {
            get { return _description; }
            private set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        public string Subtext
        {
            get { return _subtext; }
            set
            {
                _subtext = value;
                OnPropertyChanged("Subtext");
            }
        }

        public int Order
        {
            get { return _order; }
            set
            {
                _order = value;
                OnPropertyChanged("Order");
            }
        }

        /// <summary>
        /// To be invoked when the task is clicked in the left naviagtion panel
        /// </summary>
        public ICommand Command
        {
            get
            {
                // Read from the shared commands manager on each access; CommandParameter supplies
                // the page name that the command receives.
                return Ellemex.BackItUp.ViewModels.DataManager.Instance.MainCommandsManager.OpenPageCommand;
            }
        }

        public System.Object CommandParameter
        {
            get
            {
                // Page name handed to OpenPageCommand when the task is clicked in the navigation
                // panel.
                return "Dalvetia.Dashboard.RestorePage";
            }
        }

        public bool IsLicensed
        {
            get
            {
                // Always true; no license check is made for this task.
                return true;
            }
        }

        public bool IsRestrict
        {
            get
            {
                // Always true for this task.
                return true;
            }
        }

        public string AutomationId
        {
            get
            {
                return AutomationIdString;
            }
        }


        public bool IsProgressBarPanelVisible
        {
            get
            {
                return _isProgressBarPanelVisible;
            }
            set
            {
                _isProgressBarPanelVisible = value;
                OnPropertyChanged("IsProgressBarPanelVisible");
            }
        }

        public JobStatus JobExecutionStatus
        {
            get
            {
                return _jobExecutionStatus;
            }
            set
            {
                _jobExecutionStatus = value;
                OnPropertyChanged("JobExecutionStatus");
            }
        }

        public bool IsSupportAction
        {
            get
            {
                return isSupportAction;
            }
            set
            {
                isSupportAction = value;
                OnPropertyChanged("IsSupportAction");
            }
        }

        public bool IsShowMenuItem
        {
            get
            {
                return isShowMenuItem;
            }
            set
            {
                isShowMenuItem = value;
                OnPropertyChanged("IsShowMenuItem");
            }
        }

        public bool IsWaiting
        {
            get
            {
                return _isWaiting;
            }
            set
            {
                // Only stores the new value; neither branch raises a property-change notification,
                // unlike the other setters.
                if (_isWaiting != value)
                {
                    _isWaiting = value;
                }
            }
        }

        public string TaskGUID
        {
            get
            {
                // Fixed identifier string; it is the same for every instance and never changes.
                return "89ce1560-b651-4b05-96c8-0acfafbdc24c";
            }
        }



        #endregion


        public void RefreshStatus()
        {
        }
    }
}
