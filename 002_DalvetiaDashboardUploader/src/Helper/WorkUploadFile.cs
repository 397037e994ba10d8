using System;
using System.Xml.Serialization;

using Dalvetia.Dashboard.Contract.DataItem;

namespace Dalvetia.Dashboard.Uploader.Helper
{
    /// <summary>
    /// Do NOT modify the serial attributes
    /// </summary>
    [Serializable]
    [XmlRoot("WorkUploadFile")]
    public class WorkUploadFile
    {
        public WorkUploadFile()
        {
        }

        /// <summary>
        /// A new file starts in the NotStart state with zero progress. ErrorInfo stays null until the
        /// first attempt.
        /// </summary>
        public WorkUploadFile(UploadFile uf)
        {
            this.State = TaskState.NotStart;
            this.FilePath = uf.FilePath;
            this.Title = uf.Title;
            this.Description = uf.Description;
            this.Progress = 0.0;
        }

        public TaskState State { get; set; }

        public string FilePath { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public double Progress { get; set; }

        public Dalvetia.Dashboard.Contract.DataItem.ErrorInfo ErrorInfo { get; set; }
    }

}
