using System;

namespace Dalvetia.Dashboard.Contract.DataItem
{
    /// <summary>
    /// A request to download a phone backup from a cloud drive into the DAS drive, published
    /// through WebManager; one with only a PlanID cancels that plan's download.
    /// </summary>
    [Serializable]
    public class WebAccessTask
    {
        /// <summary>
        /// The phone-backup plan.
        /// </summary>
        public string PlanID { get; set; }

        /// <summary>
        /// The cloud drive.
        /// </summary>
        public SnsSite Site { get; set; }

        /// <summary>
        /// The account on the cloud drive.
        /// </summary>
        public string CloudAccount { get; set; }

        /// <summary>
        /// The backup's folder on the cloud drive.
        /// </summary>
        public string CloudPath { get; set; }

        /// <summary>
        /// The folder on the DAS drive to download into.
        /// </summary>
        public string DownloadPath { get; set; }

        /// <summary>
        /// Whether files are deleted from the cloud drive once downloaded.
        /// </summary>
        public bool IsDeleteFilesAfterDownload { get; set; }

        /// <summary>
        /// The DAS drive's name, for the log.
        /// </summary>
        public string DASName { get; set; }

        /// <summary>
        /// The phone's name, for the log.
        /// </summary>
        public string PhoneName { get; set; }

        /// <summary>
        /// The user's Dalvetia account.
        /// </summary>
        public string DalvetiaAcccount { get; set; }
    }
}
