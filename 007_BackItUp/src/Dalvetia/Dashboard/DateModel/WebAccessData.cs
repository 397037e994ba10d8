using System;
using System.Collections.Generic;
using Dalvetia.Dashboard.Contract.DataItem;

namespace Dalvetia.Dashboard.DateModel
{
    /// <summary>
    /// A file on a cloud drive, as a listing of files gives it.
    /// </summary>
    public class CloudFiles
    {
        /// <summary>
        /// The file's id on the drive.
        /// </summary>
        public string fileId { get; set; }

        /// <summary>
        /// The file's name.
        /// </summary>
        public string fileName { get; set; }

        /// <summary>
        /// Where the file can be downloaded from.
        /// </summary>
        public string fileUrl { get; set; }
    }

    /// <summary>
    /// A file or folder of a cloud drive that the downloader walks and downloads.
    /// </summary>
    public class DownloadFile
    {
        /// <summary>
        /// The entry's path on the drive.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// The entry's id on the drive.
        /// </summary>
        public string FileID { get; set; }

        /// <summary>
        /// The entry's name.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Whether the entry is a folder.
        /// </summary>
        public bool IsDir { get; set; }

        /// <summary>
        /// When the file was last changed, as the drive writes it.
        /// </summary>
        public string LastModifyTime { get; set; }

        /// <summary>
        /// The file's size in bytes, as the drive writes it.
        /// </summary>
        public string Bytes { get; set; }

        /// <summary>
        /// Where the file can be downloaded from.
        /// </summary>
        public string DownloadURL { get; set; }
    }

    /// <summary>
    /// The record of a cloud download run, published through WebManager for the dashboard's
    /// mobile backup log.
    /// </summary>
    [Serializable]
    public class MobileBackupLogParm
    {
        private readonly List<string> failFilesList = new List<string>();

        /// <summary>
        /// When the run started.
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// When the run ended.
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// The phone whose backup was downloaded.
        /// </summary>
        public string PhoneName { get; set; }

        /// <summary>
        /// The DAS drive it was downloaded to.
        /// </summary>
        public string DASName { get; set; }

        /// <summary>
        /// The cloud drive it was downloaded from.
        /// </summary>
        public string CloudName { get; set; }

        /// <summary>
        /// How many files were new.
        /// </summary>
        public int NewFilesCount { get; set; }

        /// <summary>
        /// How many files were downloaded.
        /// </summary>
        public int SuccessFilesCount { get; set; }

        /// <summary>
        /// How many bytes were downloaded.
        /// </summary>
        public string SucccessFileSize { get; set; }

        /// <summary>
        /// The files that failed.
        /// </summary>
        public List<string> FailFilesList
        {
            get { return failFilesList; }
        }

        /// <summary>
        /// The text of the last failure.
        /// </summary>
        public string FailReason { get; set; }

        /// <summary>
        /// The last failure.
        /// </summary>
        public WebAccessErrorCode ErrorCode { get; set; }
    }

    /// <summary>
    /// An error of a cloud drive's client, published through WebManager so that the dashboard
    /// can check the login again.
    /// </summary>
    [Serializable]
    public class WebAccessError
    {
        /// <summary>
        /// The drive.
        /// </summary>
        public SnsSite Site { get; set; }

        /// <summary>
        /// The error.
        /// </summary>
        public WebAccessErrorCode ErrorCode { get; set; }

        /// <summary>
        /// The client's text of the error.
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
