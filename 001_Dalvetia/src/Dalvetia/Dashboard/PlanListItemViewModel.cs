using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using Dalvetia.Dashboard.Devices;
using Ellemex.BackItUp.Models;
using Ellemex.BackItUp.ViewModels;
using NBEngineLib;
using Utilities;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// One row of a plan list (backup, sync, restore): the plan, its backups, and how its run is
    /// shown (progress, status, shading).
    /// </summary>
    public class PlanListItemViewModel : ViewModelBase
    {
        private UIJobData uiJobData;
        private ObservableCollection<UIJobData> backUpDataList;
        private int jobProgress;
        private JobStatus jobExecutionStatus = JobStatus.eJobNoStatus;
        private JobStatus mergeJobStatus = JobStatus.eJobNoStatus;
        private Visibility isProgressBarPanelVisible = Visibility.Hidden;
        private string taskStatusString;
        private CellColor showBackground;
        private bool? isChecked = false;
        private bool canRestore = true;

        /// <summary>The plan.</summary>
        public UIJobData UIJobData
        {
            get { return uiJobData; }
            set
            {
                uiJobData = value;
                OnPropertyChanged("UIJobData");
                OnPropertyChanged("IsHidden");
                OnPropertyChanged("CanRestore");
            }
        }

        /// <summary>The plan's backups (what it can be restored from).</summary>
        public ObservableCollection<UIJobData> BackUpDataList
        {
            get { return backUpDataList; }
            set
            {
                backUpDataList = value;
                OnPropertyChanged("BackUpDataList");
                OnPropertyChanged("CanRestore");
            }
        }

        /// <summary>The progress (0 to 100) of the plan's run.</summary>
        public int JobProgress
        {
            get { return jobProgress; }
            set
            {
                jobProgress = value;
                OnPropertyChanged("JobProgress");
            }
        }

        /// <summary>The status of the plan's run as the row shows it.</summary>
        public JobStatus JobExecutionStatus
        {
            get { return jobExecutionStatus; }
            set
            {
                jobExecutionStatus = value;
                OnPropertyChanged("JobExecutionStatus");
            }
        }

        /// <summary>The status of the job that merges the plan's backups.</summary>
        public JobStatus MergeJobStatus
        {
            get { return mergeJobStatus; }
            set
            {
                mergeJobStatus = value;
                OnPropertyChanged("MergeJobStatus");
            }
        }

        /// <summary>Whether the row's progress bar is shown.</summary>
        public Visibility IsProgressBarPanelVisible
        {
            get { return isProgressBarPanelVisible; }
            set
            {
                isProgressBarPanelVisible = value;
                OnPropertyChanged("IsProgressBarPanelVisible");
            }
        }

        /// <summary>The text beside the row's progress.</summary>
        public string TaskStatusString
        {
            get { return taskStatusString; }
            set
            {
                taskStatusString = value;
                OnPropertyChanged("TaskStatusString");
            }
        }

        /// <summary>The row's background (rows alternate).</summary>
        public CellColor ShowBackground
        {
            get { return showBackground; }
            set
            {
                showBackground = value;
                OnPropertyChanged("ShowBackground");
            }
        }

        /// <summary>Whether the row is chosen (the restore page's plan list).</summary>
        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>True for a plan found on a device from its backups, which the engine doesn't hold.</summary>
        public bool IsVirtualPlan { get; set; }

        /// <summary>
        /// Whether the list leaves the row out: plans on the maker's own cloud are not shown.
        /// </summary>
        public bool IsHidden
        {
            get { return uiJobData != null && !uiJobData.IsNotEllemexCloudPlan; }
        }

        /// <summary>
        /// Whether the plan can be restored from: it has backups and its target can be reached
        /// (a cloud, or a drive that is connected); setting false holds it off (while backups are
        /// searched).
        /// </summary>
        public bool CanRestore
        {
            get
            {
                if (!canRestore || backUpDataList == null || backUpDataList.Count == 0 || uiJobData == null)
                {
                    return false;
                }
                var target = uiJobData.TargetPaths == null ? null : uiJobData.TargetPaths.Where(list => list.Paths != null).SelectMany(list => list.Paths).FirstOrDefault();
                return target == null || target.MediaType == Medium_Type.eOnlineStorage || string.IsNullOrEmpty(target.Path) || Directory.Exists(Path.GetPathRoot(target.Path));
            }
            set
            {
                canRestore = value;
                OnPropertyChanged("CanRestore");
            }
        }

        /// <summary>
        /// A device was connected or removed: what depends on the plan's target is shown anew.
        /// </summary>
        public void RaiseDeviceChanged()
        {
            OnPropertyChanged("CanRestore");
        }

        /// <summary>
        /// The device came back (perhaps under another drive letter): the plan's targets on it
        /// are moved to the root that its volume has now.
        /// </summary>
        public void UpdateUIJobData(IDeviceData deviceData)
        {
            if (deviceData == null || uiJobData == null || uiJobData.TargetPaths == null)
            {
                return;
            }

            foreach (var path in uiJobData.TargetPaths.Where(list => list.Paths != null).SelectMany(list => list.Paths))
            {
                if (path.DeviceUId == deviceData.SerialNumber && !string.IsNullOrEmpty(path.Path))
                {
                    string root = UtilityFunctions.QueryVolumeRootPath(path.VolumeSN);
                    if (!string.IsNullOrEmpty(root))
                    {
                        path.Path = UtilityFunctions.ReplaceRootPath(path.Path, root);
                    }
                }
            }
            RaiseDeviceChanged();
        }
    }
}
