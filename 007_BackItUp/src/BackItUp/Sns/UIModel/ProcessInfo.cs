using System;
using System.ComponentModel;

namespace BackItUp.Sns.UIModel
{
    /// <summary>
    /// How a service's share or save is going, as its page and the Social tile show it.
    /// </summary>
    public abstract class ProcessInfo : INotifyPropertyChanged
    {
        private SNSJobStatus jobStatus;
        private string message;
        private double progress;
        private int fileCount;
        private bool isEnableClick = true;

        /// <summary>
        /// Raised after a property's value changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The state of the job.
        /// </summary>
        public SNSJobStatus JobStatus
        {
            get { return jobStatus; }
            set
            {
                jobStatus = value;
                OnPropertyChanged("JobStatus");
                OnPropertyChanged("IsInprocess");
            }
        }

        /// <summary>
        /// True while the job is queued or running, null while it is paused, false otherwise.
        /// </summary>
        public bool? IsInprocess
        {
            get
            {
                switch (jobStatus)
                {
                    case SNSJobStatus.Start:
                    case SNSJobStatus.ProcessInData:
                        return true;
                    case SNSJobStatus.Paused:
                        return null;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// The text shown under the service.
        /// </summary>
        public string Message
        {
            get { return message; }
            set { message = value; OnPropertyChanged("Message"); }
        }

        /// <summary>
        /// Percent done, 0 to 100.
        /// </summary>
        public double Progress
        {
            get { return progress; }
            set { progress = value; OnPropertyChanged("Progress"); }
        }

        /// <summary>
        /// How many files the running job holds.
        /// </summary>
        public int FileCount
        {
            get { return fileCount; }
            set { fileCount = value; OnPropertyChanged("FileCount"); }
        }

        /// <summary>
        /// When the last job of this kind ended.
        /// </summary>
        public DateTime LastExecutedDateTime { get; set; }

        /// <summary>
        /// Whether the job's buttons take a click (false until a pause, resume or cancel is
        /// answered).
        /// </summary>
        public bool IsEnableClick
        {
            get { return isEnableClick; }
            set { isEnableClick = value; OnPropertyChanged("IsEnableClick"); }
        }

        /// <summary>
        /// Tells bindings that the named property changed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// How a service's share is going.
    /// </summary>
    public class UploadProcessInfo : ProcessInfo
    {
    }

    /// <summary>
    /// How a service's save is going.
    /// </summary>
    public class DownloadProcessInfo : ProcessInfo
    {
    }
}
