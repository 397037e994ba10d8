/*
 * View model for one mobile backup plan, built around a MobileBackupPlanWrapper. UpdateUI works
 * out the source, disk and cloud names, the plan status and the title from the wrapper. Commands
 * open modal windows or queue work on the named "DeletePlanSession" and "UpdatePlanSession" task
 * queues, whose one-shot handlers show and hide the main window's loading splash. onBackup starts
 * a cloud download through UITaskFactory or, for Wi-Fi plans, waits for MobileWifiService state
 * events. Global progress events then drive Percent and the status, and every start and finish
 * adds or subtracts a flag on the shared MobileBackupViewModel.Instance.BackupIsRunningOnType.
 * CompareTo orders plans by status and then by newest update time.
 */
using BackItUp.Common;
using BackItUp.Common.Converters;
using BackItUp.WebAccess;
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.ViewModels;
using Dalvetia.Dashboard.Contract.DataItem;
using Dalvetia.Dashboard.Models;
using Dalvetia.Dashboard.NordeRix;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Utilities;
using DownloadPathHelper = Dalvetia.Dashboard.DateModel.DownloadPathHelper;
using SnsSite = Dalvetia.Dashboard.Contract.DataItem.SnsSite;
using UITaskFactory = Dalvetia.Dashboard.SNSBLL.UITaskFactory;
using WebAccessManager = BackItUp.WebAccess.WebAccessManager;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// IComparable lets plan lists be sorted through CompareTo at the end of this class.
    /// </summary>
    public class MobileBackupPlanUI : ViewModelBase, IComparable
    {
        private MobileBackPlanStatus _planStatus;

        private double _percent;

        private bool _isDeletePlanData;

        /// <summary>
        /// Holds the plan id once onBackup starts a transfer; onCancelBackup passes it to
        /// UITaskFactory to find the download to cancel.
        /// </summary>
        private string m_downloadPath = string.Empty;

        private string _title = string.Empty;

        private string _subTitle = string.Empty;

        private bool _isCloud = true;

        private string _lastBackuptime = string.Empty;

        /// <summary>
        /// Starts at the exact text "0%", which IsScheduleZero compares against.
        /// </summary>
        private string _schedule = "0%";

        private string _via = string.Empty;

        private string _from = string.Empty;

        private string _to = string.Empty;

        private bool _isIdle = true;

        private ICommand _login3rdCloudCommand;

        private ICommand _selectTargetCommand;

        private ICommand _editDeleteAfterDownloadCommand;

        private ICommand _backupCommand;

        private ICommand _cancelBackupCommand;

        private ICommand _openDeleteBackupWindowCommand;

        private ICommand _deleteBackupCommand;

        public string DelPlanAndDataString
        {
            get
            {
                // Needs PlanWrapper and its planInfo to be set; the cloud site's ToString fills
                // the localized message's placeholder.
                return string.Format(UtilityFunctions.LoadString("IDS_MOBILEBACKUP_DELETEFILES_FROM"), PlanWrapper.planInfo.CloudSite.ToString());
            }
        }

        public MobileBackupPlanWrapper PlanWrapper
        {
            get;
            set;
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public string SubTitle
        {
            get
            {
                return _subTitle;
            }
            set
            {
                _subTitle = value;
                OnPropertyChanged("SubTitle");
            }
        }

        /// <summary>
        /// IsCanEditPlan and EditButtonTooltip are computed from this value, so their change
        /// notifications are raised here as well.
        /// </summary>
        public bool IsCloud
        {
            get
            {
                return _isCloud;
            }
            set
            {
                _isCloud = value;
                OnPropertyChanged("IsCloud");
                OnPropertyChanged("IsCanEditPlan");
                OnPropertyChanged("EditButtonTooltip");
            }
        }

        public string LastBackupTime
        {
            get
            {
                return _lastBackuptime;
            }
            set
            {
                _lastBackuptime = value;
                OnPropertyChanged("LastBackupTime");
            }
        }

        public MobileBackPlanStatus PlanStatus
        {
            get
            {
                return _planStatus;
            }
            set
            {
                _planStatus = value;
                OnPropertyChanged("PlanStatus");
            }
        }

        public string Schedule
        {
            get
            {
                return _schedule;
            }
            set
            {
                _schedule = value;
                OnPropertyChanged("Schedule");
            }
        }

        public bool IsScheduleZero
        {
            get
            {
                // A plain string comparison, so only the exact "0%" counts; "0.0%" or "0 %" gives
                // false.
                return _schedule == "0%";
            }
        }

        public string Via
        {
            get
            {
                return _via;
            }
            set
            {
                _via = value;
                OnPropertyChanged("Via");
            }
        }

        public string From
        {
            get
            {
                return _from;
            }
            set
            {
                _from = value;
                OnPropertyChanged("From");
            }
        }

        public string To
        {
            get
            {
                return _to;
            }
            set
            {
                _to = value;
                OnPropertyChanged("To");
            }
        }

        public double Percent
        {
            get
            {
                return _percent;
            }
            set
            {
                _percent = value;
                OnPropertyChanged("Percent");
            }
        }

        /// <summary>
        /// Also raises the notifications for the two properties derived from it, as the IsCloud
        /// setter does.
        /// </summary>
        public bool IsIdle
        {
            get
            {
                return _isIdle;
            }
            set
            {
                _isIdle = value;
                OnPropertyChanged("IsIdle");
                OnPropertyChanged("IsCanEditPlan");
                OnPropertyChanged("EditButtonTooltip");
            }
        }

        public bool IsDeletePlanData
        {
            get
            {
                return _isDeletePlanData;
            }
            set
            {
                _isDeletePlanData = value;
                OnPropertyChanged("IsDeletePlanData");
            }
        }

        public string EditButtonTooltip
        {
            get
            {
                // Empty when editing is allowed; otherwise it shows the localized
                // cannot-edit-while-running text.
                if (IsCanEditPlan)
                {
                    return string.Empty;
                }

                return UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_CANNOT_EDIT_WHILE_RUNNING");
            }
        }

        public bool IsCanEditPlan
        {
            get
            {
                // A Wi-Fi plan is never editable, and a cloud plan is editable only while IsIdle
                // is true.
                return IsCloud && IsIdle;
            }
        }

        public ICommand Login3rdCloudCommand
        {
            get
            {
                // Each command is built on first read and then cached, so bindings always get the
                // same instance.
                if (_login3rdCloudCommand == null)
                {
                    _login3rdCloudCommand = new DelegateCommand(onLogin3rdCloud, CanDo);
                }

                return _login3rdCloudCommand;
            }
        }

        public ICommand SelectTargetCommand
        {
            get
            {
                if (_selectTargetCommand == null)
                {
                    _selectTargetCommand = new DelegateCommand(onSelectTarget, CanDo);
                }

                return _selectTargetCommand;
            }
        }

        public ICommand EditDeleteAfterDownloadCommand
        {
            get
            {
                if (_editDeleteAfterDownloadCommand == null)
                {
                    _editDeleteAfterDownloadCommand = new DelegateCommand(onEditDeleteAfterDownload, canEditDeleteAfterDownload);
                }

                return _editDeleteAfterDownloadCommand;
            }
        }

        public ICommand BackupCommand
        {
            get
            {
                if (_backupCommand == null)
                {
                    // Unlike the other commands, its can-execute check looks up the target disk
                    // each time it is evaluated.
                    _backupCommand = new DelegateCommand(onBackup, CanBackup);
                }

                return _backupCommand;
            }
        }

        public ICommand CancelBackupCommand
        {
            get
            {
                if (_cancelBackupCommand == null)
                {
                    _cancelBackupCommand = new DelegateCommand(onCancelBackup, CanDo);
                }

                return _cancelBackupCommand;
            }
        }

        public ICommand OpenDeleteBackupWindowCommand
        {
            get
            {
                if (_openDeleteBackupWindowCommand == null)
                {
                    _openDeleteBackupWindowCommand = new DelegateCommand(onOpenDeletePlanDialog, CanDo);
                }

                return _openDeleteBackupWindowCommand;
            }
        }

        public ICommand DeleteBackupCommand
        {
            get
            {
                if (_deleteBackupCommand == null)
                {
                    _deleteBackupCommand = new DelegateCommand(onDeletePlan, CanDo);
                }

                return _deleteBackupCommand;
            }
        }

        /// <summary>
        /// PlanWrapper must be assigned before UpdateUI, which reads the property and not its
        /// argument. The progress event is shared by every plan, so the handler filters by plan id
        /// and site.
        /// </summary>
        public MobileBackupPlanUI(MobileBackupPlanWrapper wrapper)
        {
            PlanWrapper = wrapper;
            UpdateUI(wrapper, true);
            WebAccessManager.Instance.DownloadProgressChanged += WebAccessManager_DownloadProgressChanged;
        }

        /// <summary>
        /// Always true, so every command using it is always enabled.
        /// </summary>
        private bool CanDo()
        {
            return true;
        }

        private void onOpenDeletePlanDialog()
        {
            DeleteMobilePlanWindow deleteMobilePlanWindow = new DeleteMobilePlanWindow();
            deleteMobilePlanWindow.Owner = Application.Current.MainWindow;
            // The dialog gets this instance as its data context, so it works on this plan.
            deleteMobilePlanWindow.DataContext = this;
            deleteMobilePlanWindow.ShowDialog();
        }

        /// <summary>
        /// Both handlers are attached before the task is queued, and each removes itself on first
        /// use. target_state is set to "delete" on the shared wrapper before the task goes in.
        /// </summary>
        private void onDeletePlan()
        {
            TaskQueue taskQueue = TaskQueueTable.Instance.GetTaskQueue("DeletePlanSession");
            taskQueue.TaskStarting += deletePlanTaskQueue_TaskStarting;
            taskQueue.Finished += deletePlanTaskQueue_Finished;
            DeletePlanRequest deletePlanQuest = new DeletePlanRequest();
            deletePlanQuest.id = PlanWrapper.id;
            deletePlanQuest.token = LocalDataManager.Instance.LocalUserData.token;
            DeleteBackupPlanTask task = new DeleteBackupPlanTask(deletePlanQuest, "DeletePlanSession");
            PlanWrapper.target_state = "delete";
            taskQueue.AddTask(task);
        }

        private void deletePlanTaskQueue_TaskStarting(WorkTask task, ref object param)
        {
            TaskQueue taskQueue = TaskQueueTable.Instance.GetTaskQueue("DeletePlanSession");
            taskQueue.TaskStarting -= deletePlanTaskQueue_TaskStarting;
            // Removes itself, so only the first task start on this queue turns the splash on.
            MainWindowViewModel.Instance.IsShowLoadingSpalash = true;
        }

        private void deletePlanTaskQueue_Finished(object sender, CancelEventArgs e)
        {
            TaskQueue taskQueue = TaskQueueTable.Instance.GetTaskQueue("DeletePlanSession");
            taskQueue.Finished -= deletePlanTaskQueue_Finished;
            // For cloud-to-disk plans the plan id is also removed from WebAccesPlanManager before
            // the splash is hidden.
            if (PlanWrapper.planInfo.BackupPlanType == MobileBackupPlanType.CLOUDTODAS)
            {
                WebAccesPlanManager.Instance.Remove(PlanWrapper.id);
            }

            MainWindowViewModel.Instance.IsShowLoadingSpalash = false;
        }

        /// <summary>
        /// Disabled when the target disk's root paths cannot be found. Otherwise enabled when no
        /// backup runs, or when the running ones are not Wi-Fi backups alone (BackupIsRunningOnType
        /// is not a multiple of the WiFi flag).
        /// </summary>
        private bool CanBackup()
        {
            // A null list means no disk with the plan's target serial number was found.
            List<string> diskRootPathsBySerialNumber = MobileBackupToDASHelper.GetDiskRootPathsBySerialNumber(PlanWrapper.target);
            if (diskRootPathsBySerialNumber == null)
            {
                return false;
            }

            return MobileBackupViewModel.Instance.BackupIsRunningOnType == MobileBackupViewModel.BackupOnType.None || !(MobileBackupViewModel.Instance.BackupIsRunningOnType % MobileBackupViewModel.BackupOnType.WiFi == 0);
        }

        /// <summary>
        /// Does nothing when the choice equals the current IsDeleteAfterDownload value. Otherwise
        /// it stores the choice as the text "1" or "0" and queues a plan update.
        /// </summary>
        public void SaveBackup(bool isDelete)
        {
            if (isDelete == PlanWrapper.planInfo.IsDeleteAfterDownload)
            {
                return;
            }

            PlanWrapper.planInfo.isDeleteAfterDownload = (isDelete ? "1" : "0");
            UpdateBackupPlan();
        }

        /// <summary>
        /// Records the chosen disk's serial number both in planInfo and as PlanWrapper.target, and
        /// queues the plan update before any transfer starts. Cloud plans begin backing up at once;
        /// Wi-Fi plans only refresh their display.
        /// </summary>
        public void StartBackup(MobileTargetDevice device, bool isDelete = false)
        {
            PlanWrapper.planInfo.DriveSerialNumber = device.DiskSerialNumber;
            PlanWrapper.planInfo.targetName = device.productName;
            PlanWrapper.target = device.DiskSerialNumber;
            PlanWrapper.planInfo.isDeleteAfterDownload = (isDelete ? "1" : "0");
            // Written to the field, so no To change notification is raised here.
            _to = MobileBackupToDASHelper.GetDiskNameBySerialNumber(PlanWrapper.target);
            UpdateBackupPlan();
            if (PlanWrapper.planInfo.BackupPlanType == MobileBackupPlanType.CLOUDTODAS)
            {
                PlanStatus = MobileBackPlanStatus.Pending;
                onBackup();
            }
            else
            {
                PlanStatus = MobileBackPlanStatus.Pending;
                // UpdateUI works the status out again from the wrapper, so the Pending set just
                // before may be replaced.
                UpdateUI(PlanWrapper);
            }
        }

        private void UpdateBackupPlan()
        {
            MobileBackupPlan4Update mobileBackupPlan4Update = new MobileBackupPlan4Update();
            // Fills targetName only when the body holds the exact text "targetName":"", followed
            // by a comma; a name already present is left as it is.
            mobileBackupPlan4Update.body = PlanWrapper.body.Replace("\"targetName\":\"\",", "\"targetName\":\"" + PlanWrapper.planInfo.targetName + "\",");
            if (PlanWrapper.planInfo.isDeleteAfterDownload == "1")
            {
                string text = "\"isDeleteAfterDownload\":\"1\"";
                // When the key is missing it is put first. For example, {"a":1} has its "{"
                // removed to give "a":1}, then becomes {"isDeleteAfterDownload":"1","a":1}.
                if (mobileBackupPlan4Update.body.IndexOf("isDeleteAfterDownload") <= -1)
                {
                    mobileBackupPlan4Update.body = "{" + text + "," + mobileBackupPlan4Update.body.Replace("{", "");
                }
                else
                {
                    // Covers a numeric or quoted 0, followed by a comma or preceded by one. For
                    // example, "isDeleteAfterDownload":0, becomes "isDeleteAfterDownload":"1",.
                    // The value is always written quoted.
                    mobileBackupPlan4Update.body = mobileBackupPlan4Update.body.Replace("\"isDeleteAfterDownload\":0,", text + ",");
                    mobileBackupPlan4Update.body = mobileBackupPlan4Update.body.Replace("\"isDeleteAfterDownload\":\"0\",", text + ",");
                    mobileBackupPlan4Update.body = mobileBackupPlan4Update.body.Replace(",\"isDeleteAfterDownload\":0", "," + text);
                    mobileBackupPlan4Update.body = mobileBackupPlan4Update.body.Replace(",\"isDeleteAfterDownload\":\"0\"", "," + text);
                }
            }

            // Mirror of the branch above: the key is set to the quoted "0", replacing a numeric or
            // quoted 1.
            if (PlanWrapper.planInfo.isDeleteAfterDownload == "0")
            {
                string text2 = "\"isDeleteAfterDownload\":\"0\"";
                if (mobileBackupPlan4Update.body.IndexOf("isDeleteAfterDownload") <= -1)
                {
                    mobileBackupPlan4Update.body = "{" + text2 + "," + mobileBackupPlan4Update.body.Replace("{", "");
                }
                else
                {
                    mobileBackupPlan4Update.body = mobileBackupPlan4Update.body.Replace("\"isDeleteAfterDownload\":1,", text2 + ",");
                    mobileBackupPlan4Update.body = mobileBackupPlan4Update.body.Replace("\"isDeleteAfterDownload\":\"1\",", text2 + ",");
                    mobileBackupPlan4Update.body = mobileBackupPlan4Update.body.Replace(",\"isDeleteAfterDownload\":1", "," + text2);
                    mobileBackupPlan4Update.body = mobileBackupPlan4Update.body.Replace(",\"isDeleteAfterDownload\":\"1\"", "," + text2);
                }
            }

            mobileBackupPlan4Update.id = PlanWrapper.id;
            mobileBackupPlan4Update.source = PlanWrapper.source;
            mobileBackupPlan4Update.target_state = "edit";
            mobileBackupPlan4Update.target = PlanWrapper.target;
            // Like the delete flow, the splash handlers remove themselves after one use, but here
            // they hook the queue's Starting event instead of TaskStarting.
            TaskQueue taskQueue = TaskQueueTable.Instance.GetTaskQueue("UpdatePlanSession");
            taskQueue.Starting += taskQueue_Starting;
            taskQueue.Finished += taskQueue_Finished;
            UpdateBackupPlanTask task = new UpdateBackupPlanTask(mobileBackupPlan4Update);
            taskQueue.AddTask(task);
        }

        private void taskQueue_Finished(object sender, CancelEventArgs e)
        {
            TaskQueue taskQueue = TaskQueueTable.Instance.GetTaskQueue("UpdatePlanSession");
            taskQueue.Finished -= taskQueue_Finished;
            MainWindowViewModel.Instance.IsShowLoadingSpalash = false;
        }

        private void taskQueue_Starting(object sender, CancelEventArgs e)
        {
            TaskQueue taskQueue = TaskQueueTable.Instance.GetTaskQueue("UpdatePlanSession");
            taskQueue.Starting -= taskQueue_Starting;
            MainWindowViewModel.Instance.IsShowLoadingSpalash = true;
        }

        public void onCancelBackup()
        {
            // Only cloud-to-disk plans can be cancelled; for any other type this method does
            // nothing.
            if (PlanWrapper.planInfo.BackupPlanType == MobileBackupPlanType.CLOUDTODAS)
            {
                UITaskFactory.CancelDownLoadTask(m_downloadPath);
                Percent = 0.0;
                Title = string.Format(Utilities.UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_PLAN_FULL_TITLE_VIA"), _from, _to, _via);
                PlanStatus = MobileBackPlanStatus.Pending;
                IsIdle = true;
                // Undoes the Cloud flag that onBackup added when it started the download.
                MobileBackupViewModel.Instance.BackupIsRunningOnType -= MobileBackupViewModel.BackupOnType.Cloud;
            }
        }

        public void onBackup()
        {
            // Only these two exact statuses block a start; any other status goes on to the disk
            // check.
            if (PlanStatus == MobileBackPlanStatus.NoTarget || PlanStatus == MobileBackPlanStatus.NotLogin)
            {
                return;
            }

            List<string> diskRootPathsBySerialNumber = MobileBackupToDASHelper.GetDiskRootPathsBySerialNumber(PlanWrapper.target);
            if (diskRootPathsBySerialNumber == null)
            {
                // The disk is offline, so nothing is started, and a Wi-Fi plan also has its
                // download path cleared in the Wi-Fi service.
                Utilities.Log.Loger.WriteLine("[DALVETIA error] does the disk is online????");
                if (PlanWrapper.planInfo.BackupPlanType == MobileBackupPlanType.WIFITODAS)
                {
                    MobileWifiService.Instance.ClearDownloadPath(3);
                }

                return;
            }

            // Resolves the folder on the disk from the plan's source, the disk's root paths, the
            // user's email and the plan's save folder name.
            string text = DownloadPathHelper.FindTarget(PlanWrapper.source, diskRootPathsBySerialNumber, LocalDataManager.Instance.LocalUserData.email, PlanWrapper.planInfo.SaveFolderName);
            WebAccessTask webAccessTask = new WebAccessTask();
            webAccessTask.CloudAccount = PlanWrapper.planInfo.backupBridgeAccount;
            webAccessTask.CloudPath = PlanWrapper.planInfo.backupBridgePath;
            webAccessTask.DASName = To;
            webAccessTask.DownloadPath = text;
            // Any casing of "1" turns on deleting the files after download; every other value
            // leaves it off.
            webAccessTask.IsDeleteFilesAfterDownload = string.Equals(PlanWrapper.planInfo.isDeleteAfterDownload, "1", StringComparison.CurrentCultureIgnoreCase);
            webAccessTask.PhoneName = PlanWrapper.planInfo.deviceName;
            webAccessTask.PlanID = PlanWrapper.id;
            webAccessTask.Site = PlanWrapper.planInfo.CloudSite;
            webAccessTask.DalvetiaAcccount = LocalDataManager.Instance.LocalUserData.email;
            WebAccessTask webAccessTask2 = webAccessTask;
            if (!webAccessTask2.CloudPath.StartsWith(webAccessTask2.DalvetiaAcccount))
            {
                webAccessTask2.CloudPath = webAccessTask2.DalvetiaAcccount + "\\" + webAccessTask2.CloudPath;
            }

            if (PlanWrapper.planInfo.BackupPlanType == MobileBackupPlanType.CLOUDTODAS)
            {
                // The status becomes Transfering before the download task is created. The Cloud
                // flag added here is removed by cancel or by the 100% progress event.
                PlanStatus = MobileBackPlanStatus.Transfering;
                UITaskFactory.CreateDownLoadTask(webAccessTask2);
                m_downloadPath = PlanWrapper.id;
                Title = string.Format(Utilities.UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_PLAN_FULL_TITLE_VIA"), _from, _to, _via);
                MobileBackupViewModel.Instance.BackupIsRunningOnType += MobileBackupViewModel.BackupOnType.Cloud;
            }
            else if (PlanWrapper.planInfo.BackupPlanType == MobileBackupPlanType.WIFITODAS)
            {
                // A Wi-Fi plan only becomes Ready here; the transfer starts when the service
                // raises WorkStateChanged, and that handler later unsubscribes itself.
                PlanStatus = MobileBackPlanStatus.Ready;
                m_downloadPath = PlanWrapper.id;
                MobileWifiService.Instance.WorkStateChanged += Wifi_workStateChanged;
                MobileBackupViewModel.Instance.BackupIsRunningOnType += MobileBackupViewModel.BackupOnType.WiFi;
                Title = string.Format(Utilities.UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_PLAN_FULL_TITLE_VIA"), _from, _to, UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_WIRELESS"));
            }

            // This checks the shared counter, so the plan is marked busy whenever any backup is
            // running, not just its own.
            if (MobileBackupViewModel.Instance.BackupIsRunningOnType != MobileBackupViewModel.BackupOnType.None)
            {
                IsIdle = false;
            }
        }

        private void WebAccessManager_DownloadProgressChanged(double percent, TaskState webAccessState, string planID, SnsSite site)
        {
            Utilities.Log.Loger.WriteLine(string.Format("percent:{0} TaskState:{1} planID:{2} SnsSite:{3}", percent, webAccessState, planID, site));
            // Handles only events whose plan id and cloud site match this plan.
            if (!(planID != PlanWrapper.id) && site == PlanWrapper.planInfo.CloudSite)
            {
                PlanStatus = MobileBackPlanStatus.Transfering;
                Percent = percent;
                Title = string.Format(Utilities.UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_PLAN_FULL_TITLE_VIA"), _from, _to, _via);
                // At 100% the plan goes back to Pending and idle and drops the Cloud flag. The
                // first finished mobile backup sets MobileRated and saves, unless IsRated or
                // MobileRated is already set.
                if (percent >= 100.0)
                {
                    PlanStatus = MobileBackPlanStatus.Pending;
                    IsIdle = true;
                    MobileBackupViewModel.Instance.BackupIsRunningOnType -= MobileBackupViewModel.BackupOnType.Cloud;
                    if (SettingsViewModel.Instance.FeturesSettings != null && !SettingsViewModel.Instance.FeturesSettings.IsRated && !SettingsViewModel.Instance.FeturesSettings.MobileRated)
                    {
                        SettingsViewModel.Instance.FeturesSettings.MobileRated = true;
                        SettingsViewModel.Instance.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Reports of work in progress only set Transfering. A stop report resets the status, drops
        /// the WiFi flag and unsubscribes, so a new Wi-Fi run needs onBackup again.
        /// </summary>
        private void Wifi_workStateChanged(string deviceID, string planID, bool isWorking)
        {
            if (isWorking)
            {
                PlanStatus = MobileBackPlanStatus.Transfering;
                return;
            }

            PlanStatus = MobileBackPlanStatus.Pending;
            IsIdle = true;
            MobileBackupViewModel.Instance.BackupIsRunningOnType -= MobileBackupViewModel.BackupOnType.WiFi;
            MobileWifiService.Instance.WorkStateChanged -= Wifi_workStateChanged;
        }

        private void onLogin3rdCloud()
        {
            // The login is tied to this plan's cloud site and id, and its result comes back
            // through instance_LoginCompleted.
            WebAccessLoginHelper webAccessLoginHelper = new WebAccessLoginHelper(PlanWrapper.planInfo.CloudSite, PlanWrapper.id, "", true);
            webAccessLoginHelper.LoginCompleted += instance_LoginCompleted;
            webAccessLoginHelper.Login();
        }

        /// <summary>
        /// An authorized login with the wrong account is rolled back by removing that account's
        /// authorization. On success every plan is refreshed and every idle one restarted, not just
        /// this one.
        /// </summary>
        private void instance_LoginCompleted(string email, bool isAuthorize, string cloudName)
        {
            if (isAuthorize && !verifyAccount(email))
            {
                WebAccessManager.Instance.Remove(email, PlanWrapper.planInfo.CloudSite);
                return;
            }

            if (isAuthorize)
            {
                // PlanStatus is tested as a bit set, so a status sharing any bit with
                // NotLoginOrNoTarget becomes NoTarget; any other becomes Pending.
                if ((PlanStatus & MobileBackPlanStatus.NotLoginOrNoTarget) != 0)
                {
                    PlanStatus = MobileBackPlanStatus.NoTarget;
                }
                else
                {
                    PlanStatus = MobileBackPlanStatus.Pending;
                }

                // Copied to a list so the loop is not affected if onBackup or UpdateUI changes
                // MyPlans. A plan that is already running is left running, as RefreshPlans does.
                List<MobileBackupPlanUI> list = MobileBackupViewModel.Instance.MyPlans.ToList();
                foreach (MobileBackupPlanUI item in list)
                {
                    item.UpdateUI(item.PlanWrapper);
                    if (item.IsIdle)
                    {
                        item.onBackup();
                    }
                }
            }
        }

        private void onSelectTarget()
        {
            MobileBackupTutorialWindow mobileBackupTutorialWindow = new MobileBackupTutorialWindow();
            // Gives the tutorial window this plan to report back to. The step depends on the plan
            // type, and a type other than the two listed opens no window.
            mobileBackupTutorialWindow.SetCallbackTarget(this);
            if (PlanWrapper.planInfo.BackupPlanType == MobileBackupPlanType.CLOUDTODAS)
            {
                mobileBackupTutorialWindow.Step = MobileBackupTutorialStatus.SelectTarget;
            }
            else if (PlanWrapper.planInfo.BackupPlanType == MobileBackupPlanType.WIFITODAS)
            {
                mobileBackupTutorialWindow.Step = MobileBackupTutorialStatus.SelectTarget4WIFI;
            }
            else
            {
                return;
            }

            mobileBackupTutorialWindow.Owner = Application.Current.MainWindow;
            mobileBackupTutorialWindow.ShowDialog();
        }

        private bool canEditDeleteAfterDownload()
        {
            return true;
        }

        private void onEditDeleteAfterDownload()
        {
            DeleteAfterDownloadWindow deleteAfterDownloadWindow = new DeleteAfterDownloadWindow();
            // Gives the delete-after-download window this plan to report back to; SaveBackup is
            // its public entry for storing the choice.
            deleteAfterDownloadWindow.SetCallbackTarget(this);
            deleteAfterDownloadWindow.Owner = Application.Current.MainWindow;
            deleteAfterDownloadWindow.ShowDialog();
        }

        /// <summary>
        /// True only when the logged-in name equals the plan's bridge account, ignoring case. On a
        /// mismatch the user sees a message: login failed for an empty name, otherwise the expected
        /// account in brackets. Any exception also gives false.
        /// </summary>
        private bool verifyAccount(string userName)
        {
            try
            {
                string backupBridgeAccount = PlanWrapper.planInfo.backupBridgeAccount;
                if (!string.Equals(backupBridgeAccount, userName, StringComparison.CurrentCultureIgnoreCase))
                {
                    string appTitle = BackItUp.App.AppTitle;
                    string text;
                    if (string.IsNullOrEmpty(userName))
                    {
                        text = string.Format(UtilityFunctions.LoadString("IDS_SNS_ERROR_LOGINFAILED"));
                    }
                    else
                    {
                        text = string.Format(UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_USER_ACCOUNT_TO_LOGIN"), "[" + backupBridgeAccount + "]");
                    }

                    CustomMessageBox.Show(text, appTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads PlanWrapper rather than the wrapper argument, so the property must already hold
        /// the plan being shown.
        /// </summary>
        public void UpdateUI(MobileBackupPlanWrapper wrapper, bool Init = false)
        {
            _from = PlanWrapper.planInfo.deviceName;
            _to = MobileBackupToDASHelper.GetDiskNameBySerialNumber(PlanWrapper.target);
            _via = PlanWrapper.planInfo.CloudSiteString;
            // Checks authorization without checking expiry. A cloud-to-disk plan whose bridge
            // account is not authorized has that account removed for the site.
            bool flag = WebAccessManager.Instance.IsAuthorized(PlanWrapper.planInfo.backupBridgeAccount, PlanWrapper.planInfo.CloudSite, checkExpired: false);
            if (PlanWrapper.planInfo.BackupPlanType == MobileBackupPlanType.CLOUDTODAS && !flag)
            {
                WebAccessManager.Instance.Remove(PlanWrapper.planInfo.backupBridgeAccount, PlanWrapper.planInfo.CloudSite);
            }

            // Example: with no disk name and no target, an authorized cloud plan gets NoTarget,
            // while an unauthorized one gets NotLoginOrNoTarget plus a subtitle. With a target,
            // authorized or Wi-Fi gives Pending, and otherwise NotLogin.
            if (string.IsNullOrEmpty(_to) && string.IsNullOrEmpty(PlanWrapper.target))
            {
                if (flag || PlanWrapper.planInfo.BackupPlanType == MobileBackupPlanType.WIFITODAS)
                {
                    PlanStatus = MobileBackPlanStatus.NoTarget;
                }
                else
                {
                    PlanStatus = MobileBackPlanStatus.NotLoginOrNoTarget;
                    SubTitle = string.Format(UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_PLAN_NOT_LOGIN_NO_TARGET"), _via);
                }
            }
            else if (flag || PlanWrapper.planInfo.BackupPlanType == MobileBackupPlanType.WIFITODAS)
            {
                PlanStatus = MobileBackPlanStatus.Pending;
            }
            else
            {
                PlanStatus = MobileBackPlanStatus.NotLogin;
                SubTitle = string.Format(UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_PLAN_NOT_LOGIN"), _via);
            }

            UtilityFunctions.TimeZoneInformation timeZone = UtilityFunctions.GetTimeZone();
            // updated is parsed with en-US rules as local time, then shifted by minus the bias.
            // For example, a bias of -60 adds 60 minutes. The result is formatted as MM/dd/yyyy
            // hh:mm:ss tt.
            LastBackupTime = string.Format(Utilities.UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_PLAN_LAST_BACKUP_TIME"), DateTime.Parse(PlanWrapper.updated, new CultureInfo("en-us"), DateTimeStyles.AssumeLocal).AddMinutes(-timeZone.bias).ToString("MM/dd/yyyy hh:mm:ss tt", new CultureInfo("en-us")));
            if (PlanWrapper.planInfo.BackupPlanType == MobileBackupPlanType.WIFITODAS)
            {
                // The full title needs a status sharing a bit with Ready and a known disk name;
                // otherwise a shorter title is shown. Wi-Fi plans use the wireless label in place
                // of the cloud name.
                if ((PlanStatus & MobileBackPlanStatus.Ready) != 0 && !string.IsNullOrEmpty(_to))
                {
                    Title = string.Format(Utilities.UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_PLAN_FULL_TITLE_VIA"), _from, _to, UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_WIRELESS"));
                }
                else
                {
                    Title = string.Format(Utilities.UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_PLAN_NOTARGET_DESC"), _from, UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_WIRELESS"));
                }
            }
            else if ((PlanStatus & MobileBackPlanStatus.Ready) != 0 && !string.IsNullOrEmpty(_to))
            {
                Title = string.Format(Utilities.UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_PLAN_FULL_TITLE_VIA"), _from, _to, _via);
            }
            else
            {
                Title = string.Format(Utilities.UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_PLAN_PARTIAL_TITLE"), _from, _via);
            }

            // Set last so that IsCanEditPlan and the tooltip are notified after the status and
            // title are in place.
            IsCloud = (PlanWrapper.planInfo.BackupPlanType == MobileBackupPlanType.CLOUDTODAS);
        }

        public int CompareTo(object obj)
        {
            int result;
            try
            {
                MobileBackupPlanUI mobileBackupPlanUI = obj as MobileBackupPlanUI;
                // A higher status sorts later. When two statuses are equal, the newer updated time
                // sorts first: 10:00 against 09:00 gives -1.
                if (PlanStatus > mobileBackupPlanUI.PlanStatus)
                {
                    result = 1;
                }
                else if (PlanStatus == mobileBackupPlanUI.PlanStatus)
                {
                    DateTime dateTime = DateTime.Parse(PlanWrapper.updated, new CultureInfo("en-us"), DateTimeStyles.AssumeLocal);
                    DateTime dateTime2 = DateTime.Parse(mobileBackupPlanUI.PlanWrapper.updated, new CultureInfo("en-us"), DateTimeStyles.AssumeLocal);
                    if (dateTime > dateTime2)
                    {
                        result = -1;
                    }
                    else if (dateTime == dateTime2)
                    {
                        result = 0;
                    }
                    else
                    {
                        result = 1;
                    }
                }
                else
                {
                    result = -1;
                }
            }
            catch (Exception ex)
            {
                Utilities.Log.Loger.WriteLine("CompareTo Error {0}", ex.Message);
                return 0;
            }

            return result;
        }
    }
}
