using System;

using Dalvetia.Dashboard.Contract.DataItem;

namespace Dalvetia.Dashboard.Uploader.Helper
{
    /// <summary>
    /// Do NOT modify the serial attributes
    /// </summary>
    [Serializable]
    public class TaskGeneralInfo
    {
        /// <summary>
        /// The property names become XML element names, so renaming one breaks reading saved data.
        /// </summary>
        public SnsSite Site { get; set; }
        public bool IsUpload { get; set; }
        public WorkType WorkType { get; set; }
        public TaskState TaskState { get; set; }
    }
}
