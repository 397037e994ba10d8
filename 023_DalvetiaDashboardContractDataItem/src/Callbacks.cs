using System;
using System.Collections.Generic;

namespace Dalvetia.Dashboard.Contract.DataItem
{
    /// <summary>
    /// Called when a file of an upload has come further.
    /// </summary>
    public delegate void UploadTaskProgressCallbackDelegate();

    /// <summary>
    /// Called when a file of a download has come further.
    /// </summary>
    public delegate void DownloadTaskProgressCallbackDelegate();

    /// <summary>
    /// A result of the SNS workers for the dashboard, published through WebManager; the part
    /// that answers the request is set, the others are null.
    /// </summary>
    [Serializable]
    public class SnsCallback
    {
        /// <summary>
        /// The site that answers.
        /// </summary>
        public SnsSite Site { get; set; }

        /// <summary>
        /// The work that this callback answers.
        /// </summary>
        public WorkType WorkType { get; set; }

        /// <summary>
        /// For a query of running or past work: the work it is about.
        /// </summary>
        public WorkType RunningType { get; set; }

        /// <summary>
        /// Why the work ended as it did.
        /// </summary>
        public CallbackReason Reason { get; set; }

        /// <summary>
        /// Whether the site can be reached, and when the last transfers ended.
        /// </summary>
        public WebSiteCallback WebSiteInfo { get; set; }

        /// <summary>
        /// Whether the user is logged in, and as whom.
        /// </summary>
        public LoginCallback LoginInfo { get; set; }

        /// <summary>
        /// The site's albums.
        /// </summary>
        public AlbumListCallback AlbumListInfo { get; set; }

        /// <summary>
        /// How far the running and queued transfers have come.
        /// </summary>
        public ProgressCallback ProgressCallback { get; set; }

        /// <summary>
        /// The result of an ended transfer.
        /// </summary>
        public TaskCompletedCallback TaskCompletedCallback { get; set; }

        /// <summary>
        /// The files on the site that are not saved yet.
        /// </summary>
        public NewFilesCallback NewFilesCallback { get; set; }
    }

    /// <summary>
    /// Whether a site can be reached, the media types it takes, and when the last transfers ended.
    /// </summary>
    [Serializable]
    public class WebSiteCallback
    {
        private readonly List<string> supportedMimeType = new List<string>();

        /// <summary>
        /// Whether the site answered.
        /// </summary>
        public bool IsWebSiteAccessable { get; set; }

        /// <summary>
        /// When the last upload ended.
        /// </summary>
        public DateTime LatestUpload { get; set; }

        /// <summary>
        /// When the last download ended.
        /// </summary>
        public DateTime LatestDownload { get; set; }

        /// <summary>
        /// The MIME types that the site takes.
        /// </summary>
        public List<string> SupportedMimeType
        {
            get { return supportedMimeType; }
        }
    }

    /// <summary>
    /// Whether the user is logged in to a site, and as whom.
    /// </summary>
    [Serializable]
    public class LoginCallback
    {
        /// <summary>
        /// Whether the user is logged in.
        /// </summary>
        public bool IsLoggedIn { get; set; }

        /// <summary>
        /// The logged-in user's name.
        /// </summary>
        public string LoginUserName { get; set; }
    }

    /// <summary>
    /// The albums of a site.
    /// </summary>
    [Serializable]
    public class AlbumListCallback
    {
        private readonly List<Album> albumList = new List<Album>();

        /// <summary>
        /// The albums, in the site's order.
        /// </summary>
        public List<Album> AlbumList
        {
            get { return albumList; }
        }
    }

    /// <summary>
    /// How far the running and queued transfers of a site have come.
    /// </summary>
    [Serializable]
    public class ProgressCallback
    {
        private readonly List<TaskProgress> progressList = new List<TaskProgress>();

        /// <summary>
        /// One entry a transfer.
        /// </summary>
        public List<TaskProgress> ProgressList
        {
            get { return progressList; }
        }
    }

    /// <summary>
    /// The result of an ended upload or download, one entry a file.
    /// </summary>
    [Serializable]
    public class TaskCompletedCallback
    {
        private readonly List<CompletedUploadFileInfo> uploadFilelList = new List<CompletedUploadFileInfo>();
        private readonly List<DownloadFileInfo> downloadFilelList = new List<DownloadFileInfo>();

        /// <summary>
        /// When the transfer started.
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// When the transfer ended.
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// When the transfer was last resumed.
        /// </summary>
        public DateTime ResumedTime { get; set; }

        /// <summary>
        /// Whether no work of this kind is left.
        /// </summary>
        public bool IsAllTaskCompleted { get; set; }

        /// <summary>
        /// How the transfer ended.
        /// </summary>
        public TaskState TaskState { get; set; }

        /// <summary>
        /// The user that the transfer ran for.
        /// </summary>
        public string LoginUserName { get; set; }

        /// <summary>
        /// The files of an upload.
        /// </summary>
        public List<CompletedUploadFileInfo> UploadFilelList
        {
            get { return uploadFilelList; }
        }

        /// <summary>
        /// The files of a download.
        /// </summary>
        public List<DownloadFileInfo> DownloadFilelList
        {
            get { return downloadFilelList; }
        }
    }

    /// <summary>
    /// The files on a site that are not saved yet.
    /// </summary>
    [Serializable]
    public class NewFilesCallback
    {
        private readonly List<DownloadFileInfo> newFilesList = new List<DownloadFileInfo>();

        /// <summary>
        /// How many files are new.
        /// </summary>
        public int TotalCount { get; set; }

        /// <summary>
        /// The new files.
        /// </summary>
        public List<DownloadFileInfo> NewFilesList
        {
            get { return newFilesList; }
        }
    }

    /// <summary>
    /// How the upload of one file ended.
    /// </summary>
    [Serializable]
    public class CompletedUploadFileInfo
    {
        /// <summary>
        /// The local file.
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// The album it went to.
        /// </summary>
        public string ToAlbum { get; set; }

        /// <summary>
        /// Whether it was sent.
        /// </summary>
        public bool IsSuccessed { get; set; }

        /// <summary>
        /// The error, when it was not.
        /// </summary>
        public ErrorInfo ErrorInfo { get; set; }
    }

    /// <summary>
    /// A file of a site's album: new, or how its download ended.
    /// </summary>
    [Serializable]
    public class DownloadFileInfo
    {
        /// <summary>
        /// The album's name.
        /// </summary>
        public string Album { get; set; }

        /// <summary>
        /// The album's id.
        /// </summary>
        public string AlbumID { get; set; }

        /// <summary>
        /// The file's name on the site.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Where the file was saved.
        /// </summary>
        public string DestPath { get; set; }

        /// <summary>
        /// Whether it was saved.
        /// </summary>
        public bool IsSuccessed { get; set; }

        /// <summary>
        /// The error, when it was not.
        /// </summary>
        public ErrorInfo ErrorInfo { get; set; }
    }
}
