/*
 * Holds the display state of one social item bound to a view, and turns job progress and status
 * into bound text. Setting JobProgress also rebuilds the progress tooltip. Setting
 * JobExecutionStatus also raises the change for the computed Message. The view therefore refreshes
 * both derived values without their own setters being called.
 */
using Ellemex.BackItUp.ViewModels;
using NBEngineLib;
using Utilities;
using System.Windows.Input;
using System.Windows.Media;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Social item bind with view model
    /// </summary>

    public class SocialItem : ViewModelBase
    {
        #region private var

        private double _jobProgress = 0;
        private bool isProgressBarPanelVisible;
        private string _progressBarToolTip;
        private JobStatus _jobExecutionStatus;
        #endregion

        #region public var

        /// <summary>
        /// Icon, Title, Description, SocialType and GoCommand are plain auto-properties that raise
        /// no change notification, so bindings do not see values changed after binding.
        /// </summary>
        public ImageSource Icon { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Chooses which running-state text Message returns.
        /// </summary>
        public SocialTypes SocialType { get; set; }

        public ICommand GoCommand { get; set; }

        /// <summary>
        /// job percent
        /// </summary>
        public double JobProgress
        {
            get
            {
                return _jobProgress;
            }
            set
            {
                _jobProgress = value;

                // Progress is rounded to one decimal by formatting with f1 and parsing back, so
                // 42.37 becomes 42.4 before it fills the resource format string. Both steps use
                // the current culture, so the round trip matches. The tooltip field is written
                // directly, bypassing the ProgressBarToolTip setter, and its change is raised
                // below.
                _progressBarToolTip = string.Format(UtilityFunctions.LoadString("IDS_PROGRESS_COMPLETE"), double.Parse(_jobProgress.ToString("f1")));

                OnPropertyChanged("JobProgress");
                OnPropertyChanged("ProgressBarToolTip");
            }
        }

        /// <summary>
        /// used to show the progress bar asynchronous
        /// </summary>
        public bool IsProgressBarPanelVisible
        {
            get
            {
                return isProgressBarPanelVisible;
            }
            set
            {
                isProgressBarPanelVisible = value;
                OnPropertyChanged("IsProgressBarPanelVisible");
            }
        }

        /// <summary>
        /// tool tip in the progress bar
        /// </summary>
        public string ProgressBarToolTip
        {
            get
            {
                return _progressBarToolTip;
            }
            set
            {
                _progressBarToolTip = value;
                OnPropertyChanged("ProgressBarToolTip");
            }
        }

        /// <summary>
        /// Current job execution status
        /// </summary>
        /// <returns></returns>
        public JobStatus JobExecutionStatus
        {
            get
            {
                return _jobExecutionStatus;
            }
            set
            {
                // The change is raised only when the status differs. Message is raised with it
                // because Message has no field of its own.
                if (_jobExecutionStatus != value)
                {
                    _jobExecutionStatus = value;
                    OnPropertyChanged("JobExecutionStatus");
                    OnPropertyChanged("Message");
                }
            }
        }

        /// <summary>
        /// Job execution status inormation
        /// </summary>
        public string Message
        {
            get
            {
                // A running job shows the upload text for Share and the downloading text for any
                // other social type. Paused and halted jobs have their own texts.
                switch (JobExecutionStatus)
                {
                    case JobStatus.eJobRunning:
                        if (SocialType == SocialTypes.Share)
                        {
                            return UtilityFunctions.LoadString("IDS_SHARE_UPLOADING");
                        }
                        else
                        {
                            return UtilityFunctions.LoadString("IDS_ARCHIVE_DOWNLOADING");
                        }
                    case JobStatus.eJobPaused:
                        return UtilityFunctions.LoadString("IDS_PAUSED");
                    case JobStatus.eJobHalted:
                        return UtilityFunctions.LoadString("IDS_HALTED");
                    // Every other status gives an empty message.
                    default:
                        return string.Empty;
                }
            }
        }
        #endregion

        #region private var
        /// <summary>
        /// Judge the item on homepage is available for cliking
        /// </summary>
        private bool _isEnableClick = true;
        #endregion

        #region public properties
        /// <summary>
        /// Used to judge this item is cliking able or not
        /// </summary>
        public bool IsEnableClick
        {
            get
            {
                return _isEnableClick;
            }
            set
            {
                // Notifies only on an actual change. Items start clickable because the field is
                // initialised to true.
                if (_isEnableClick != value)
                {
                    _isEnableClick = value;
                    OnPropertyChanged("IsEnableClick");
                }
            }
        }
        #endregion

    }
}
