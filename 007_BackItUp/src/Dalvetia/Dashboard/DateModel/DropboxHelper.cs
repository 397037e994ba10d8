/*
 * Adapts a Dropbox COM client to the WebAccessBase contract used by the dashboard for sign-in,
 * account details, listing, downloading and deleting cloud files. The constructor creates the COM
 * object. It makes sure a log folder and a per-account data folder exist under the roaming AppData
 * path, then binds the client to either the main or the backup app credentials. Sign-in runs as
 * GetAuthorizationUrl and then FinishLogin, and both account paths copy fields from the returned
 * key/value object into the inherited Login properties. File operations share the one client and
 * call CheckError after each call. Downloads report progress through a DownloadCallBack that
 * forwards to this helper, and Dispose releases the COM object.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Dalvetia.Dashboard.Contract;
using Dalvetia.Dashboard.Contract.DataItem;
using NBOnlineServiceLib;
using Utilities;
using Utilities.Log;

namespace Dalvetia.Dashboard.DateModel
{
    public class DropboxHelper : WebAccessBase
    {
        #region Define
        /// <summary>
        /// Set only by init. If COM creation or any earlier step throws, it stays null.
        /// GetUserName, GetAuthorizationUrl and LogOut test for that, while the other members rely
        /// on their catch blocks to turn the null dereference into a false, null or empty result.
        /// </summary>
        private NBDropbox _client = null;
        private const string appID = @"YOUR_DROPBOX_APP_KEY";
        private const string appSecret = @"YOUR_DROPBOX_APP_SECRET";
        private const string backupAppId = @"YOUR_DROPBOX_BACKUP_APP_KEY";
        private const string backupAppSecret = @"YOUR_DROPBOX_BACKUP_APP_SECRET";
        /// <summary>
        /// Names the account's data folder. It is reused from an existing token folder or freshly
        /// generated per instance, so two helpers built without a valid token path get different
        /// folders.
        /// </summary>
        private string _GUID = null;
        #endregion

        #region Method
        /// <summary>
        /// Return true if application state, including access token, is authorized
        /// Used to check app state before or after operations
        /// </summary>
        /// <param name="bRefresh"></param>
        /// <returns></returns>
        public override bool IsAuthorized(bool bRefresh)
        {
            // Any failure, including a missing client, reads as not authorized rather than
            // propagating.
            try
            {
                return this._client.ILogin().IsAuthorized(bRefresh);
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Field
        /// <summary>
        /// Return site name of this Website object
        /// </summary>
        public override string SiteName
        {
            get { 
                var name = UtilityFunctions.LoadString("IDS_DROPBOX");
                // When the resource lookup hands back the key itself, no localized name was found,
                // so the literal service name is used instead.
                if (name == "IDS_DROPBOX")
                {
                    name = "Dropbox";
                }
                return name;
            }
        }

        public override SnsSite SnsSite 
        { 
            get 
            { 
                return SnsSite.Dropbox; 
            } 
        }

        public string GUID
        {
            get
            {
                return this._GUID;
            }
        }
        #endregion

        #region Constructor And Destructor
        public DropboxHelper(string tokenPath = @"", bool bLogin = true)
        {
            init(tokenPath, bLogin);
        }
        #endregion

        #region Init
        private void init(string tokenPath = @"", bool bLogin = true)
        {
            try
            {
                // The COM class is resolved by its fixed CLSID at run time. If it is not
                // registered, this throws and the catch below leaves _client null.
                Type type = Type.GetTypeFromCLSID(new Guid(@"{5292D11B-CB50-452B-9F5C-CE2CE8ADDB4D}"));
                this._client = (NBDropbox)Activator.CreateInstance(type);

                var logPath = Environment.ExpandEnvironmentVariables(@"%Appdata%\Dalvetia\Dalvetia Dashboard 2.0\Log\");
                if (!Directory.Exists(logPath))
                {
                    Directory.CreateDirectory(logPath);
                }

                // Folder choice. An existing directory such as "...\Users\abc" is reused and gives
                // GUID "abc". Any other value, including the default empty string, creates a new
                // GUID-named folder under Users.
                var dataPath = string.Empty;
                // Generate guid for every account according to token path
                if (Directory.Exists(tokenPath))
                {
                    this._GUID = Path.GetFileName(tokenPath);
                    dataPath = tokenPath;
                }
                else
                {
                    this._GUID = Guid.NewGuid().ToString();
                    dataPath = Environment.ExpandEnvironmentVariables(@"%Appdata%\Dalvetia\Dalvetia Dashboard 2.0\Users\") + _GUID;
                }

                if (!Directory.Exists(dataPath))
                {
                    Directory.CreateDirectory(dataPath);
                }


                // Initial must run before SetApp and GetAccountInfo. Its result is only logged; a
                // false value does not stop the credential and account steps above this log line.
                var ret = this._client.Initial(false, logPath, dataPath);
                // bLogin picks the credential pair. True uses the main app and then fetches
                // account info. False uses the backup app and skips the account lookup, so the
                // Login properties stay unset.
                if (bLogin)
                {
                    this._client.ILogin().SetApp(appID, appSecret);
                }
                else
                {
                    this._client.ILogin().SetApp(backupAppId, backupAppSecret);
                }

                if (bLogin)
                {
                    var dict = this._client.ILogin().GetAccountInfo();
                    if (dict != null)
                    {
                        // Index 1 of the key/value object holds the user name and index 0 the
                        // email. GetAccountInfo and FinishLogin read the same layout.
                        this.LoginUserName = dict.GetData(1);
                        this.LoginEmail = dict.GetData(0);
                    }
                }

                Loger.WriteLine("DropboxHelper.init:{0} ",
                    ret);

                if (!ret)
                    return;
            }
            catch (Exception e)
            {
                Loger.WriteLine("DropboxHelper.init ex {0}",
                                e);
            }
        }
        #endregion

        #region Misc
        public override void SetLoginInfo(string token, string rtoken, int expireIn, string email, string displayName)
        {
            //nothing to do
        }

        public override string GetUserName()
        {
            if (this._client == null)
                return string.Empty;

            var userName = string.Empty;
            try
            {
                userName = this._client.ILogin().GetUserName();
                Loger.WriteLine("DropboxHelper.GetUserName :{0} ",
               userName);
            }
            catch (Exception e)
            {
                Loger.WriteLine("DropboxHelper.GetUserName ex {0}",
                                e);
            }
            return userName;
        }

        /// <summary>
        /// Returns true only when the client hands back account data. Indices 3, 4 and 5 fill
        /// shared, total and used space. A null result clears all five Login properties and returns
        /// false, and an exception returns false without clearing them.
        /// </summary>
        public override bool GetAccountInfo()
        {
            try
            {
                var dict = this._client.ILogin().GetAccountInfo();
                if (dict != null)
                {
                    this.LoginUserName = dict.GetData(1);
                    this.LoginEmail = dict.GetData(0);

                    this.LoginShared = dict.GetData(3);
                    this.LoginTotal = dict.GetData(4);
                    this.LoginUsedSpace = dict.GetData(5);
                    return true;
                }
                else
                {
                    this.LoginUserName = string.Empty;
                    this.LoginEmail = string.Empty;
                    this.LoginShared = string.Empty;
                    this.LoginTotal = string.Empty;
                    this.LoginUsedSpace = string.Empty;
                    return false;
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine("DropboxHelper.GetAccountInfo ex {0}",
                                e);
                return false;
            }
        }

        /// <summary>
        /// Second step of sign-in, taking the URL reached after the user approves access. It fills
        /// or clears the Login properties like GetAccountInfo but reports nothing; callers must
        /// inspect those properties or call IsAuthorized afterwards.
        /// </summary>
        public override void FinishLogin(string url)
        {
            try
            {
                var dict = this._client.ILogin().FinishAuthorization(url);

                if (dict != null)
                {
                    this.LoginUserName = dict.GetData(1);
                    this.LoginEmail = dict.GetData(0);

                    this.LoginShared = dict.GetData(3);
                    this.LoginTotal = dict.GetData(4);
                    this.LoginUsedSpace = dict.GetData(5);
                }
                else
                {
                    this.LoginUserName = string.Empty;
                    this.LoginEmail = string.Empty;
                    this.LoginShared = string.Empty;
                    this.LoginTotal = string.Empty;
                    this.LoginUsedSpace = string.Empty;
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine("DropboxHelper.FinishLogin ex {0}",
                                e);
            }
        }

        /// <summary>
        /// SetApp runs on every call, so the credential pair chosen at construction can be switched
        /// here. The URL then belongs to whichever app bBackup selects, and FinishLogin completes
        /// against that same app. Any failure yields an empty string.
        /// </summary>
        public override string GetAuthorizationUrl(bool bBackup)
        {
            if (this._client == null)
            {
                return string.Empty;
            }

            var uri = string.Empty;
            try
            {
                if (bBackup)
                {
                    this._client.ILogin().SetApp(backupAppId, backupAppSecret);
                }
                else
                {
                    this._client.ILogin().SetApp(appID, appSecret);
                }
                uri = this._client.ILogin().GetAuthorizationUrl();

                Loger.WriteLine("DropboxHelper.GetAuthorizationUrl :{0} ",
                               uri);
            }
            catch (Exception e)
            {
                Loger.WriteLine("DropboxHelper.GetAuthorizationUrl ex {0}",
                               e);
            }

            return uri;
        }

        public override void LogOut()
        {
            if (this._client == null)
            {
                return;
            }

            try
            {
                // Only LoginUserName is cleared. Email and storage figures keep their last values
                // until the next account lookup.
                var bLogout = this._client.ILogin().ResetAuthorization();

                this.LoginUserName = string.Empty;
                Loger.WriteLine("DropboxHelper.LogOut :{0} ",
                               bLogout);
            }
            catch (Exception e)
            {
                Loger.WriteLine("DropboxHelper.LogOut ex {0}",
                               e);
            }
        }
        #endregion

        #region Sync Operation
        /// <summary>
        /// folderID is not used; Dropbox entries are addressed by folderName alone. Returns null on
        /// any exception, and callers treat null as a listing failure.
        /// </summary>
        public override NBDataCollection GetFileSystemEntries(string folderName, string folderID)
        {
            try
            {
                var files = this._client.ListFiles(folderName);
                CheckError();
                return files;
            }
            catch (Exception e)
            {
                Utilities.Log.Loger.WriteLine(e.ToString());
            }
            return null;
        }

        public override List<CloudFiles> GetAllFiles(string folderName, string folderId)
        {
            return null;
        }

        /// <summary>
        /// Keeps only file entries, reading the path from index 10 and the folder flag from index
        /// 11. Example: a listing of three entries, two with flag "false" and one with "true",
        /// gives two paths. The flag check is an exact, case-sensitive match on "true", and items
        /// that are not key/value objects are skipped.
        /// </summary>
        public override List<string> GetAllFilesInFolder(string folderName, string folderID)
        {
            var fileSystems = this.GetFileSystemEntries(folderName, folderID);
            if (fileSystems == null)
            {
                Loger.WriteLine("DropboxHelper.GetAllFilesInFolder Can't list files from Dropbox {0}",
                                folderName);
                return null;
            }
            uint count = fileSystems.GetCount();

            uint index = 0;

            var lsPaths = new List<string>();

            for (; index < count; ++index)
            {
                var file = fileSystems.At(index) as NBDataPaires;
                if (file != null)
                {
                    string filePath = file.GetData(10);
                    string isDir = (string)file.GetData(11);
                    if (isDir != "true") //Ignore all folders
                    {
                        lsPaths.Add(filePath);
                    }
                }
            }
            // The collection is a COM object and is released once its paths have been copied out;
            // the null-return path above has nothing to release.
            UtilityFunctions.DisposeCOMObject(fileSystems);
            return lsPaths;
        }

        /// <summary>
        /// Maps index 10 to path, 9 to modified time, 8 to size and 11 to the folder flag. Unlike
        /// GetAllFilesInFolder, the flag here is compared ignoring case. A null or failing data
        /// object yields null.
        /// </summary>
        public override DownloadFile GetDownloadFile(NBDataPaires data)
        {
            try
            {
                return new DownloadFile() 
                {
                    Path = data.GetData(10),
                    LastModifyTime = data.GetData(9),
                    Bytes = data.GetData(8),
                    IsDir = string.Equals((string)data.GetData(11), "true", StringComparison.CurrentCultureIgnoreCase),//NBDataPaires.GetData always return string type, explicit conversion is needed here.
                };
            }
            catch (Exception e)
            {
                Loger.WriteLine("DropboxHelper.GetDownloadFile ex {0}",
                                e);
            }
            return null;
        }

        public override bool Delete(string fileID, string filePath)
        {
            try
            {
                // Dropbox deletes by path, so fileID is not used.
                var ret = this._client.DeleteFileObject(filePath);
                CheckError();
                return ret;
            }
            catch (Exception e)
            {
                Utilities.Log.Loger.WriteLine(e.ToString());
            }
            return false;
        }

        /// <summary>
        /// fileURL and size are not used. The request object carries the service name at index 12
        /// and the remote path at index 10. The remote path also serves as the transfer's unique id
        /// and the callback's id.
        /// </summary>
        public override bool DownloadFile(string filePath, string fileURL, string size, string targetPath)
        {
            try
            {
                var client = this._client.ITransfer();
                var uniqueId = filePath;

                var data = new NBDataPaires();
                data.SetData(12, @"dropbox");
                data.SetData(10, filePath);
                // The transfer writes to targetPath, so its parent folder is created first. A bare
                // file name gives an empty directory, and CreateDirectory then throws into the
                // catch.
                var strDir = Path.GetDirectoryName(targetPath);

                if (!Directory.Exists(strDir))
                {
                    Directory.CreateDirectory(strDir);
                } 
                var cb = new DownloadCallBack();
                cb.uniqueId = uniqueId;
                cb.WebAccess = this;
                client.DownLoadFile(targetPath, data, false, uniqueId, cb);
                
                CheckError();
                // Success is judged only by whether a file exists at targetPath once DownLoadFile
                // returns, not by a status from the transfer.
                return File.Exists(targetPath);
            }
            catch (Exception e)
            {
                Loger.WriteLine("DropboxHelper.DownloadFile ex {0}",
                                e);
            }
            return false;
        }

        public override string GetLastError()
        {
            try
            {
                return _client.GetLastErrorString();
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }

        public override WebAccessErrorCode GetLastErrorCode()
        {
            try
            {
                WebAccessErrorCode code = WebAccessErrorCode.NoError;
                var oriCode = _client.GetLastErrorCode();
                // Any native code not listed, such as one added to the COM enum, falls through and
                // reports NoError, as does an exception.
                switch(oriCode)
                {
                    case E_DROPBOX_ERROR_CODE.DROPBOX_ERROR_SUCCESS:
                        code = WebAccessErrorCode.NoError;
                        break;
                    case E_DROPBOX_ERROR_CODE.DROPBOX_ERROR_TOKEN_EXPIRED:
                        code = WebAccessErrorCode.TokenExpired;
                        break;
                    case E_DROPBOX_ERROR_CODE.DROPBOX_ERROR_NETWORK_DISCONNECT:
                        code = WebAccessErrorCode.NetworkDisconnect;
                        break;
                    case E_DROPBOX_ERROR_CODE.DROPBOX_ERROR_DEST_NOT_EXIST:
                        code = WebAccessErrorCode.DestNotExist;
                        break;
                    case E_DROPBOX_ERROR_CODE.DROPBOX_ERROR_SPACE_NOT_ENOUGH:
                        code = WebAccessErrorCode.SpaceNotEnough;
                        break;
                    case E_DROPBOX_ERROR_CODE.DROPBOX_ERROR_NOT_FOUND:
                        code = WebAccessErrorCode.NotFound;
                        break;
                }

                return code;
            }
            catch (Exception)
            {
                return WebAccessErrorCode.NoError;
            }
        }
        #endregion

        #region Destructors
        public override void Dispose()
        {
            try
            {
                // Marshal.ReleaseComObject throws for a null client, which is caught and logged
                // here.
                Marshal.ReleaseComObject(this._client);
            }
            catch (Exception e)
            {
                Loger.WriteLine("DropboxHelper.Dispose exception:{0}", e);
            }
        }
        #endregion
    }

    /// <summary>
    /// Receives transfer progress from the COM client during DownloadFile and passes it to the
    /// owning helper.
    /// </summary>
    public class DownloadCallBack : INBCallBack
    {
        #region constant
        const int E_FAIL = unchecked((int)0x80004005);
        #endregion
        #region Variable member

        public string url = null;

        public string uniqueId = null;

        #endregion

        #region Property member

        /// <summary>
        /// May be left null, in which case progress reports are dropped.
        /// </summary>
        public WebAccessBase WebAccess{get;set;}

        #endregion

        #region Functions
        //DownloadCallback
        void INBCallBack.DownloadCallback(uint progress, TRANSFER_STATE state)
        {
            // Only the progress value is forwarded; the transfer state argument is ignored.
            if (this.WebAccess != null)
            {
                this.WebAccess.UpdateSingleFileProgress(progress);
            }
        }

        //Others do nothing
        void INBCallBack.Callback(ref object iVal)
        {
            
        }
        #endregion
    }
}
