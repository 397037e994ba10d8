/*
 * Wraps a COM OneDrive client behind the WebAccessBase interface. The constructor creates the
 * client and makes sure a log folder and a per-account token folder exist. It then initialises the
 * client with those folders, sets the app credentials and, when asked, reads the account name and
 * email. Login methods fill the Login properties from account data the client returns. Listing,
 * download and delete go through the client's enumeration, transfer and delete calls and then call
 * CheckError. Most methods catch every exception and return false, null or an empty string, so
 * failures surface through return values and GetLastError or GetLastErrorCode.
 */
using System;
using System.Collections.Generic;
using NBOnlineServiceLib;
using System.IO;
using Utilities;
using Dalvetia.Dashboard.Contract.DataItem;


namespace Dalvetia.Dashboard.DateModel
{
    public class OneDriveHelper : WebAccessBase
    {
        public override bool IsAuthorized(bool bRefresh = false)
        {
            try
            {
                // Any exception, including one from a client left null when init failed, is
                // reported as not authorized.
                return _client.ILogin().IsAuthorized(bRefresh);
            }
            catch
            {
                return false;
            }
        }

        public override string SiteName
        {
            get
            {
                // When the resource lookup hands back the key itself, the text is treated as
                // missing and the fixed name is used instead.
                var name = UtilityFunctions.LoadString("IDS_ONEDRIVE");
                if (name == "IDS_ONEDRIVE")
                {
                    name = "OneDrive";
                }
                return name;
            }
        }

        public override SnsSite SnsSite
        {
            get
            {
                return SnsSite.OneDrive;
            }
        }

        private const string appID = "YOUR_APP_ID";
        private const string appSecret = "YOUR_APP_SECRET";

        /// <summary>
        /// COM client created in init and released in Dispose; most other members call through it.
        /// </summary>
        private INBSkyDrive _client;
        /// <summary>
        /// Name of this account's token folder, either reused from an existing tokenPath or newly
        /// generated.
        /// </summary>
        private string _GUID;

        public string GUID
        {
            get
            {
                return _GUID;
            }
        }
        public OneDriveHelper(string tokenPath = "", bool bLogin = true)
        {
            init(tokenPath, bLogin);
        }

        /// <summary>
        /// Any exception here is swallowed, so the object is still constructed with whatever state
        /// was reached, possibly with _client null or no credentials set.
        /// </summary>
        private void init(string tokenPath = "", bool bLogin = true)
        {
            try
            {
                _client = new NBOnlineServiceLib.NBSkyDrive();
                // The log folder is created up front because its path is handed to Initial.
                var logFilePath = Environment.ExpandEnvironmentVariables("%Appdata%\\Dalvetia\\Dalvetia Dashboard 2.0\\Log\\");
                if (!Directory.Exists(logFilePath))
                {
                    Directory.CreateDirectory(logFilePath);
                }
                string accessTokenPath;
                // An existing folder is reused as the token store and its last path segment
                // becomes the GUID, so a folder ending in Users\abc gives GUID abc. Any other
                // value, including the empty default, gets a new GUID and a new folder under
                // Users.
                if (Directory.Exists(tokenPath))
                {
                    _GUID = Path.GetFileName(tokenPath);
                    accessTokenPath = tokenPath;
                }
                else
                {
                    _GUID = Guid.NewGuid().ToString();
                    accessTokenPath = Environment.ExpandEnvironmentVariables("%Appdata%\\Dalvetia\\Dalvetia Dashboard 2.0\\Users\\") + _GUID;
                }

                if (!Directory.Exists(accessTokenPath))
                {
                    Directory.CreateDirectory(accessTokenPath);
                }

                // Initial receives the log and token folders before SetApp and any account lookup
                // on the login interface.
                var ret = _client.Initial(false, logFilePath, accessTokenPath);
                _client.ILogin().SetApp(appID, appSecret);

                if (bLogin)
                {
                    // Only name and email are read here; the storage figures are filled by
                    // GetAccountInfo or FinishLogin.
                    var data = _client.ILogin().GetAccountInfo();
                    if (data != null)
                    {
                        LoginUserName = data.GetData(1);
                        LoginEmail = data.GetData(0);
                    }
                }

                if (!ret)
                {
                    return;
                }

            }
            catch (Exception ex)
            {
            }
        }

        public override void SetLoginInfo(string token, string rtoken, int expireIn, string email, string displayName)
        {
        }

        public override string GetUserName()
        {
            // Returns an empty string when the client was never created or the call throws.
            if (_client == null)
            {
                return string.Empty;
            }            
            string name = string.Empty;
            try
            {
                name = _client.ILogin().GetUserName();
            }
            catch (Exception ex)
            {
            }
                
            return name;
        }

        public override bool GetAccountInfo()
        {
            try
            {
                // Entry 1 is stored as the user name, 0 as the email, 30 as the total and 31 as
                // free space. Used space is total minus free, so "1000" and "250" give "750". A
                // value that fails to parse counts as 0, so an unparseable total with free "250"
                // gives "-250".
                var data = _client.ILogin().GetAccountInfo();
                if (data != null)
                {
                    LoginUserName = data.GetData(1);
                    LoginEmail = data.GetData(0);
                    LoginTotal = data.GetData(30);
                    var freeSpace = data.GetData(31);
                    long total = 0;
                    long.TryParse(LoginTotal, out total);
                    long free = 0;
                    long.TryParse(freeSpace, out free);
                    LoginUsedSpace = (total - free).ToString();
                    return true;
                }
                else
                {
                    // When no account data comes back, all four login fields are cleared and false
                    // is returned, so values from an earlier login do not remain.
                    LoginUserName = string.Empty;
                    LoginEmail = string.Empty;
                    LoginTotal = string.Empty;
                    LoginUsedSpace = string.Empty;
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }

        }

        public override void FinishLogin(string url)
        {
            try
            {
                // Fills the login fields from the FinishAuthorization result exactly as
                // GetAccountInfo does but returns nothing, so callers learn the outcome only from
                // IsAuthorized or the properties.
                var data = _client.ILogin().FinishAuthorization(url);
                if (data != null)
                {
                    LoginUserName = data.GetData(1);
                    LoginEmail = data.GetData(0);
                    LoginTotal = data.GetData(30);
                    var freeSpace = data.GetData(31);
                    long total = 0;
                    long.TryParse(LoginTotal, out total);
                    long free = 0;
                    long.TryParse(freeSpace, out free);
                    LoginUsedSpace = (total - free).ToString();
                }
                else
                {
                    LoginUserName = string.Empty;
                    LoginEmail = string.Empty;
                    LoginTotal = string.Empty;
                    LoginUsedSpace = string.Empty;
                }
            }
            catch (Exception ex)
            {
            }
        }

        public override string GetAuthorizationUrl(bool bBackup)
        {
            if (_client == null)
            {
                return string.Empty;
            }
            string url = string.Empty;
            try
            {
                // Credentials are set again so that building the URL does not depend on init
                // having reached its own SetApp call.
                _client.ILogin().SetApp(appID, appSecret);
                url = _client.ILogin().GetAuthorizationUrl();
            }
            catch (Exception ex)
            {
            }
            return url;
        }

        public override void LogOut()
        {
            if (_client == null)
            {
                return;
            }
            try
            {
                // Only the user name is cleared; email, total and used space keep their last
                // values.
                _client.ILogin().ResetAuthorization();
                LoginUserName = string.Empty;
            }
            catch (Exception ex)
            {
            }

        }

        public override NBDataCollection GetFileSystemEntries(string folderName, string folderID)
        {
            NBDataCollection collection = null; 
            // A non-empty folderID enumerates by ID; otherwise folderName is passed with the
            // second argument true. Unlike most members, exceptions from the client reach the
            // caller here and in GetAllFiles.
            if(!string.IsNullOrEmpty(folderID))
                collection = _client.IEnumer().EnumFiles(folderID, false, SD_OBJECT_TYPE.SD_OBJECT_ALL, 0, string.Empty, false);
            else
                collection = _client.IEnumer().EnumFiles(folderName, true, SD_OBJECT_TYPE.SD_OBJECT_ALL, 0, string.Empty, false);

            CheckError();
            return collection;
        }

        public override List<CloudFiles> GetAllFiles(string folderName, string folderId)
        {
            NBDataCollection files = GetFileSystemEntries(folderName, folderId);

            // A null collection gives null, while a folder with no files gives an empty list.
            if (files == null)
            {
                return null;
            }

            uint count = files.GetCount();
            uint index = 0;

            List<CloudFiles> cFiles = new List<CloudFiles>();

            while (index < count)
            {
                // Entries that are not NBDataPaires are skipped, and the index still advances past
                // them.
                NBDataPaires data = files.At(index) as NBDataPaires;
                if (data != null)
                {
                    string strName = data.GetData(FILE_META_DATA_ITEM_TYPE.SD_FILE_NAME);
                    string strID = data.GetData(FILE_META_DATA_ITEM_TYPE.SD_FILE_EX_ID);
                    string strFolder = data.GetData(FILE_META_DATA_ITEM_TYPE.SD_FILE_TYPE);

                    // Items whose type is "folder" or "album", in any letter case, are left out,
                    // so the list holds only files with their ID and name.
                    bool isDir = string.Equals(strFolder, "folder", StringComparison.CurrentCultureIgnoreCase) 
                        || string.Equals(strFolder, "album", StringComparison.CurrentCultureIgnoreCase);
                    if (!isDir)
                    {
                        CloudFiles file = new CloudFiles();
                        file.fileId = strID;
                        file.fileName = strName;
                        cFiles.Add(file);
                    }
                }
                index++;
            }
            // The COM collection is released only after every entry has been read, since the loop
            // reads from it by index.
            UtilityFunctions.DisposeCOMObject(files);
            return cFiles;
        }

        public override List<string> GetAllFilesInFolder(string folderName, string folderID)
        {
            return null;
        }

        public override DownloadFile GetDownloadFile(NBDataPaires data)
        {
            try
            {
                DownloadFile item = new DownloadFile();
                item.FileID = data.GetData(FILE_META_DATA_ITEM_TYPE.SD_FILE_EX_ID);
                item.LastModifyTime = data.GetData(FILE_META_DATA_ITEM_TYPE.SD_FILE_UPDATE_TIME);
                item.Bytes = data.GetData(FILE_META_DATA_ITEM_TYPE.SD_FILE_SIZE);
                // The download URL is the item's ID, because DownloadFile puts its fileURL
                // argument into the SD_FILE_EX_ID slot of the request metadata.
                item.DownloadURL = item.FileID;
                string strFolder = data.GetData(FILE_META_DATA_ITEM_TYPE.SD_FILE_TYPE);
                item.IsDir = string.Equals(strFolder, "folder", StringComparison.CurrentCultureIgnoreCase) || string.Equals(strFolder, "album", StringComparison.CurrentCultureIgnoreCase);
                item.Title = data.GetData(FILE_META_DATA_ITEM_TYPE.SD_FILE_NAME);
                return item;
            }
            catch (Exception ex)
            {
            }
            // Reached only when reading the metadata throws, for example when data is null.
            return null;
        }

        public override bool DownloadFile(string filePath, string fileURL, string size, string targetPath)
        {
            try
            {
                INBDataTransfer iDataTransfer = _client.ITransfer();
                // The caller's filePath serves only as the transfer's unique ID, which is also
                // given to the callback object along with this helper.
                var uniqueId = filePath;
                NBDataPaires meta = new NBDataPaires();
                meta.SetData(FILE_META_DATA_ITEM_TYPE.SD_FILE_EX_ID, fileURL);
                // The target's parent folder is created first. A targetPath with no parent gives a
                // null folder, the create call then throws, and the method returns false.
                var folder = Path.GetDirectoryName(targetPath);
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                DownloadCallBack myCallBack = new DownloadCallBack() { uniqueId = uniqueId, WebAccess = this };
                iDataTransfer.DownLoadFile(targetPath, meta, false, uniqueId, myCallBack);
                CheckError();

                // Success is judged only by the target file existing after the transfer call, not
                // by any result from the transfer itself.
                return File.Exists(targetPath);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public override bool Delete(string fileID, string filePath)
        {
            try
            {
                // An empty ID returns false without calling the client.
                if (string.IsNullOrEmpty(fileID))
                {
                    return false;
                }

                // DeleteFolder is used for any ID, and its result is returned after CheckError
                // runs.
                var ret =  _client.DeleteFolder(fileID, false);
                CheckError();
                return ret;
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        public override string GetLastError()
        {
            try
            {
                return _client.GetLastErrorString();
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        public override WebAccessErrorCode GetLastErrorCode()
        {
            try
            {
                var error = WebAccessErrorCode.NoError;
                var errorCode = _client.GetLastErrorCode();
                // Only six client codes are mapped. Any other code, and any exception while
                // reading it, is reported as NoError.
                switch (errorCode)
                {
                    case E_ONEDRIVE_ERROR_CODE.ONEDRIVE_ERROR_SUCCESS:
                        error = WebAccessErrorCode.NoError;
                        break;
                    case E_ONEDRIVE_ERROR_CODE.ONEDRIVE_ERROR_TOKEN_EXPIRED:
                        error = WebAccessErrorCode.TokenExpired;
                        break;
                    case E_ONEDRIVE_ERROR_CODE.ONEDRIVE_ERROR_NETWORK_DISCONNECT:
                        error = WebAccessErrorCode.NetworkDisconnect;
                        break;
                    case E_ONEDRIVE_ERROR_CODE.ONEDRIVE_ERROR_DEST_NOT_EXIST:
                        error = WebAccessErrorCode.DestNotExist;
                        break;
                    case E_ONEDRIVE_ERROR_CODE.ONEDRIVE_ERROR_SPACE_NOT_ENOUGH:
                        error = WebAccessErrorCode.SpaceNotEnough;
                        break;
                    case E_ONEDRIVE_ERROR_CODE.ONEDRIVE_ERROR_NOT_FOUND:
                        error = WebAccessErrorCode.NotFound;
                        break;
                    default:
                        break;
                }
                return error;
            }
            catch (Exception ex)
            {
                return WebAccessErrorCode.NoError;
            }
        }

        public override void Dispose()
        {
            try
            {
                // Releases the COM client; any exception, such as when init never created it, is
                // ignored.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(_client);
            }
            catch (Exception ex)
            {
            }
        }
    }
}
