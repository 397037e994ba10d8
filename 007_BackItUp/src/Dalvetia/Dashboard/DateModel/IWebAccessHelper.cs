using Dalvetia.Dashboard.Contract.DataItem;
using NBOnlineServiceLib;

namespace Dalvetia.Dashboard.DateModel
{
    /// <summary>
    /// Called with the percent done of the file being downloaded.
    /// </summary>
    public delegate void DownloadFileProgressChangedEventHandler(double percent);

    /// <summary>
    /// What the downloader needs of a cloud drive's client: its site, its login, its listings,
    /// its transfers and its last error.
    /// </summary>
    public interface IWebAccessHelper
    {
        /// <summary>
        /// The drive's name as the user reads it.
        /// </summary>
        string SiteName { get; }

        /// <summary>
        /// The drive.
        /// </summary>
        SnsSite SnsSite { get; }

        /// <summary>
        /// Raised as the file being downloaded comes further.
        /// </summary>
        event DownloadFileProgressChangedEventHandler DownloadSingleFileProgressChanged;

        /// <summary>
        /// Whether the client holds a valid authorization; bRefresh renews it first.
        /// </summary>
        bool IsAuthorized(bool bRefresh);

        /// <summary>
        /// Signs the user out.
        /// </summary>
        void LogOut();

        /// <summary>
        /// The files and folders in a folder, by its path or id; null when it cannot be listed.
        /// </summary>
        NBDataCollection GetFileSystemEntries(string folderName, string folderID);

        /// <summary>
        /// An entry of a listing as a DownloadFile.
        /// </summary>
        DownloadFile GetDownloadFile(NBDataPaires data);

        /// <summary>
        /// Downloads a file to targetPath; true when the file is there.
        /// </summary>
        bool DownloadFile(string filePath, string fileURL, string size, string targetPath);

        /// <summary>
        /// Deletes a file from the drive.
        /// </summary>
        bool Delete(string fileID, string filePath);

        /// <summary>
        /// The text of the last error.
        /// </summary>
        string GetLastError();

        /// <summary>
        /// The last error.
        /// </summary>
        WebAccessErrorCode GetLastErrorCode();
    }
}
