using System;
using System.Collections.Generic;
using Dalvetia.Dashboard.Contract.DataItem;
using NBOnlineServiceLib;
using Utilities.Log;

namespace Dalvetia.Dashboard.DateModel
{
    /// <summary>
    /// A cloud drive's client for one account: its login and account data, its listings and
    /// transfers, and the report of its errors.
    /// </summary>
    public abstract class WebAccessBase : IWebAccessHelper, IDisposable
    {
        /// <summary>
        /// The account's user name.
        /// </summary>
        public string LoginUserName { get; set; }

        /// <summary>
        /// The account's e-mail.
        /// </summary>
        public string LoginEmail { get; set; }

        /// <summary>
        /// The account's shared space.
        /// </summary>
        public string LoginShared { get; set; }

        /// <summary>
        /// The account's total space.
        /// </summary>
        public string LoginTotal { get; set; }

        /// <summary>
        /// The account's used space.
        /// </summary>
        public string LoginUsedSpace { get; set; }

        /// <inheritdoc/>
        public abstract string SiteName { get; }

        /// <inheritdoc/>
        public abstract SnsSite SnsSite { get; }

        /// <inheritdoc/>
        public event DownloadFileProgressChangedEventHandler DownloadSingleFileProgressChanged;

        /// <inheritdoc/>
        public abstract bool IsAuthorized(bool bRefresh);

        /// <summary>
        /// Hands the client a login that was made elsewhere.
        /// </summary>
        public abstract void SetLoginInfo(string token, string rtoken, int expireIn, string email, string displayName);

        /// <summary>
        /// The logged-in user's name.
        /// </summary>
        public abstract string GetUserName();

        /// <summary>
        /// Reads the account's data into the Login properties; false when there is none.
        /// </summary>
        public abstract bool GetAccountInfo();

        /// <summary>
        /// The address where the user authorizes the dashboard (the backup app when bBackup).
        /// </summary>
        public abstract string GetAuthorizationUrl(bool bBackup);

        /// <summary>
        /// Ends the authorization from the address the site sent the user back to.
        /// </summary>
        public abstract void FinishLogin(string url);

        /// <inheritdoc/>
        public abstract void LogOut();

        /// <inheritdoc/>
        public abstract NBDataCollection GetFileSystemEntries(string folderName, string folderID);

        /// <summary>
        /// The files (not folders) in a folder; null when it cannot be listed.
        /// </summary>
        public abstract List<CloudFiles> GetAllFiles(string folderName, string folderId);

        /// <summary>
        /// The paths of the files (not folders) in a folder; null when it cannot be listed.
        /// </summary>
        public abstract List<string> GetAllFilesInFolder(string folderName, string folderID);

        /// <inheritdoc/>
        public abstract DownloadFile GetDownloadFile(NBDataPaires data);

        /// <inheritdoc/>
        public abstract bool DownloadFile(string filePath, string fileURL, string size, string targetPath);

        /// <inheritdoc/>
        public abstract bool Delete(string fileID, string filePath);

        /// <inheritdoc/>
        public abstract string GetLastError();

        /// <inheritdoc/>
        public abstract WebAccessErrorCode GetLastErrorCode();

        /// <summary>
        /// Releases the client.
        /// </summary>
        public abstract void Dispose();

        /// <summary>
        /// Raises DownloadSingleFileProgressChanged with the percent done of the file being
        /// downloaded.
        /// </summary>
        public void UpdateSingleFileProgress(uint progress)
        {
            DownloadFileProgressChangedEventHandler handler = DownloadSingleFileProgressChanged;
            if (handler != null)
            {
                handler(progress);
            }
        }

        /// <summary>
        /// Reports the client's last error, if any, to the dashboard as a WebAccessError.
        /// </summary>
        protected void CheckError()
        {
            WebAccessErrorCode errorCode = GetLastErrorCode();
            if (errorCode == WebAccessErrorCode.NoError)
            {
                return;
            }
            WebAccessError error = new WebAccessError() { Site = SnsSite, ErrorCode = errorCode, ErrorMessage = GetLastError() };
            Loger.WriteLine("WebAccessBase.CheckError {0} {1}: {2}", error.Site, error.ErrorCode, error.ErrorMessage);
            WebManager.Instance.Publish(error);
        }
    }
}
