/*
 * Downloads new or changed files from one cloud folder into a local folder on a background thread
 * and publishes progress. StartDownload launches download, which checks the task, the
 * authorization, the site match and the local folder. Next, getAllFiles and getFileItems walk the
 * cloud tree, filling _waitFiles with entries that DownloadFileDataProvider reports as new. Each
 * file is then fetched, recorded locally, optionally deleted in the cloud, and reported as a
 * TaskProgress through WebManager. A MobileBackupLogParm summary is published when the run ends.
 * The pause and cancel flags are static, so they are shared by every DownloadHelper instance.
 */
using NBOnlineServiceLib;
using Dalvetia.Dashboard.Contract.DataItem;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Utilities;
using Utilities.Log;

namespace Dalvetia.Dashboard.DateModel
{
    /// <summary>
    /// This class is for download backup file from web storage
    /// </summary>
    public class DownloadHelper
    {
        #region Fields
        /// <summary>
        /// Set from the caller's thread by CancelDownload, PauseDownload and ResumeDownload, and
        /// polled by the download thread.
        /// </summary>
        private static bool _isCancel;
        private static bool _isPause;
        private Thread _downloadThread;
        /// <summary>
        /// Keyed by each file's cloud path. getFileItems fills it, the download loop consumes it,
        /// and it is cleared at the start of every run.
        /// </summary>
        private Dictionary<string, DownloadFile> _waitFiles = new Dictionary<string, DownloadFile>();
        private int _downloadFailCount;
        /// <summary>
        /// Holds whatever the last reportProgress call received as its third argument, which is the
        /// plan ID. The per-file progress handler reuses it so its reports carry the same plan ID.
        /// </summary>
        private string _cloudFolderName = string.Empty;
        private IWebAccessHelper _webAccess;
        private DownloadFileDataProvider _downloadFileProvider;
        /// <summary>
        /// One summary object is reused across runs. Its fields are filled during download and
        /// published at the end.
        /// </summary>
        private MobileBackupLogParm logParm = new MobileBackupLogParm();
        /// <summary>
        /// Whole percent reached before the current file starts. The per-file progress handler adds
        /// to it.
        /// </summary>
        private double _currentProgress;
        /// <summary>
        /// Total file count, stored as a double so the handler divides without integer truncation.
        /// </summary>
        private double _fileCount;
        #endregion

        #region Properties
        /// <summary>
        /// Get PlanID of current downloader
        /// </summary>
        public string PlanID { get; set; }
        
        /// <summary>
        /// Is running
        /// </summary>
        public bool IsRunning { get; private set; }

        #endregion

        #region Public Method
        public DownloadHelper(IWebAccessHelper webAccess)
        {
            _webAccess = webAccess;
        }
        /// <summary>
        /// Start to download one backup folder
        /// </summary>
        public void StartDownload(WebAccessTask task)
        {
            Loger.WriteLine("DownloadHelper.StartDownload  ...{0}", task);
            // A second start while the earlier thread is alive is only logged and ignored.
            if (_downloadThread != null && _downloadThread.IsAlive)
            {
                Loger.WriteLine("DownloadHelper.StartDownload This downloader has been running:{0}", task);
                return;
            }
            // The task travels as the thread argument, and download casts it back.
            _downloadThread = new Thread(download);
            _downloadThread.Start(task);
        }

        /// <summary>
        /// Cancel download 
        /// </summary>
        public void CancelDownload()
        {
            Loger.WriteLine("DownloadHelper.CancelDownload {0}", PlanID);
            // The flag is set before the abort so that a loop still running sees it at its next
            // check.
            _isCancel = true;
            // Reporting 100 with isAllFail false publishes a cancel as TaskState.Success.
            this.reportProgress(100, false, PlanID);
            try
            {
                if (_downloadThread != null && _downloadThread.IsAlive)
                {
                    _downloadThread.Abort();
                    // Clearing the reference lets the next StartDownload create a fresh thread.
                    _downloadThread = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Pause download
        /// </summary>
        public void PauseDownload()
        {
            // The download thread polls this flag in 50 ms sleeps. While it is set, progress below
            // 100 is reported as TaskState.Pause.
            _isPause = true;
        }

        /// <summary>
        /// Resume download
        /// </summary>
        public void ResumeDownload()
        {
            _isPause = false;
        }
        #endregion

        #region Private Method
        private void download(object parm)
        {
            WebAccessTask task = parm as WebAccessTask;
            if (task == null) return;
            bool isAuthorized = _webAccess.IsAuthorized(false);
            Loger.WriteLine("DownloadHelper.download {0} IsAuthorized:{1}", _webAccess.SiteName, isAuthorized.ToString());
            // An unauthorized account ends the task as Failure at 100.
            if (!isAuthorized)
            {
                this.reportProgress(100, true, task.PlanID);
                return;
            }
            string downloadPath = task.DownloadPath;
            string cloudFolderName = task.CloudPath;
            // Backslashes are used so that the later Replace calls match keys that are converted
            // the same way.
            cloudFolderName = cloudFolderName == null ? null : cloudFolderName.Replace("/","\\");
            string planID = task.PlanID;
            bool isDeleteAfterDownload = task.IsDeleteFilesAfterDownload;
            string cloudSite = task.Site.ToString();
            string dasName = task.DASName;
            string phoneName = task.PhoneName;
            Loger.WriteLine("DownloadHelper.download downloadPath:{0} cloudFolderName:{1} planID:{2} isDeleteAfterDownload:{3} cloudType:{4}",
                downloadPath, cloudFolderName, planID, isDeleteAfterDownload, cloudSite);

            // Any missing value ends the run as Failed at 100, and planID may itself be null in
            // that report.
            if (string.IsNullOrEmpty(downloadPath) || string.IsNullOrEmpty(cloudFolderName) || string.IsNullOrEmpty(planID))
            {
                this.reportProgress(100, true, planID);
                return;
            }

            // The site name with spaces removed must equal the task's Site text. For example, a
            // site name of "Google Drive" becomes "GoogleDrive".
            string currentSiteName = _webAccess.SiteName.Replace(" ", "");
            if (!string.Equals(currentSiteName, cloudSite))
            {
                Loger.WriteLine("DownloadHelper.download wrong cloud type taskID:{0}", planID);
                this.reportProgress(100, true, planID);

                return;
            }
           
            // Filled before any work so the summary carries the phone, the DAS and the cloud even
            // when no files are found.
            logParm.StartTime = DateTime.Now;
            logParm.PhoneName = phoneName;
            logParm.DASName = dasName;
            logParm.CloudName = cloudSite;
            try
            {
                if (!Directory.Exists(downloadPath))
                {
                    Directory.CreateDirectory(downloadPath);
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DownloadHelper.download Create download path exception:{0}", ex.ToString());
            }
            // Covers both a failed create and a path that still cannot be seen. This return
            // reports Failure at 100.
            if (!Directory.Exists(downloadPath))
            {
                this.reportProgress(100, true, planID);
                return;
            }

            // Any pause or cancel set before this point is discarded, so each flag only counts
            // from here on.
            _isCancel = false;
            _isPause = false;
            _downloadFailCount = 0;
            _waitFiles.Clear();
            // Because the body returns, this while acts as a single check.
            while (_isCancel)
            {
                this.reportProgress(100, false, planID);
                return;
            }

            // Blocks while paused, polling every 50 ms.
            while (_isPause)
            {
                Thread.Sleep(50);
            }


            // IsRunning turns true only after every early-exit check has passed.
            IsRunning = true;

            // init local file storage
            _downloadFileProvider = new DownloadFileDataProvider(downloadPath);

            // init web file structure
            getAllFiles(cloudFolderName);
            // This is the number of files the provider judged new. It is zero when listing failed
            // or found nothing.
            logParm.NewFilesCount = _waitFiles.Count();
            // An empty list ends the run as Success at 100 and still publishes the summary.
            if (_waitFiles.Count() == 0)
            {
                Loger.WriteLine("DownloadHelper.download no new files....");
                this.reportProgress(100, false, planID);
                IsRunning = false;
                logParm.EndTime = DateTime.Now;
                WebManager.Instance.Publish(logParm);
                return;
            }
            Loger.WriteLine("DownloadHelper.download find new files,count:{0}", _waitFiles.Count);
            // A cancel at this point clears IsRunning and reports Success at 100, but publishes no
            // summary.
            while (_isCancel)
            {
                Loger.WriteLine("DownloadHelper.download Cancel ....");
                this.reportProgress(100, false, planID);
                IsRunning = false;
                return;
            }
            while (_isPause)
            {
                Thread.Sleep(50);
            }
            // Subscribed only for the file loop. The handler scales each file's percent into the
            // overall progress.
            _webAccess.DownloadSingleFileProgressChanged += new DownloadFileProgressChangedEventHandler(_webAccess_DownloadSingleFileProgressChanged);
            lock (_waitFiles)
            {
                long succussFileSize = 0;
                int fileTotalCount = _waitFiles.Count;
                int currentFileIndex = 0;
                foreach (string key in _waitFiles.Keys)
                {
                    if (_isCancel)
                    {
                        Loger.WriteLine("DownloadHelper.download Cancel ....");
                        this.reportProgress(100, false, planID);
                        break;
                    }
                    if (_isPause)
                    {
                        while (_isPause)
                        {
                            Thread.Sleep(50);
                        }
                    }
                    // This is integer division before storing: file 1 of 3 gives 33, not 33.33.
                    _currentProgress = currentFileIndex * 100 / fileTotalCount;
                    _fileCount = fileTotalCount;
                    string relativePath = key.Replace("/", "\\");
                    // Turns the cloud key into a local relative path by removing the root folder
                    // name and the plan's cloud folder. For example, "\Dalvetia
                    // Dashboard\A\B\x.jpg" with folder "A\B" becomes "\\x.jpg".
                    relativePath = relativePath.Replace("Dalvetia Dashboard", string.Empty);
                    relativePath = relativePath.Replace(cloudFolderName, string.Empty);
                    string localFileName = downloadPath + relativePath;
                    Loger.WriteLine("DownloadHelper.download Download File:" + localFileName);
                    // A key that resolves outside downloadPath, for example through "..", is
                    // counted as a failure and never fetched.
                    if (!IsInsideFolder(downloadPath, localFileName))
                    {
                        Loger.WriteLine("DownloadHelper.download file path is outside download folder:{0}", localFileName);
                        _downloadFailCount++;
                        logParm.FailFilesList.Add(key);
                    }
                    else if (_webAccess.DownloadFile(key,
                        _waitFiles[key].DownloadURL,
                        _waitFiles[key].Bytes,
                        localFileName))
                    {
                        // Recording the file lets the provider's CheckIsNew judge it against this
                        // copy on later runs.
                        _downloadFileProvider.WriteData(_waitFiles[key]);
                        // The size is read from the file on disk after the download and added to
                        // the summary total.
                        succussFileSize += (new FileInfo(localFileName)).Length;
                        if (isDeleteAfterDownload)
                        {
                            // Files sitting directly in the plan's folder are kept in the cloud.
                            // Only files in deeper subfolders are deleted.
                            bool isInRootFolder = IsInRootFolder(cloudFolderName, _waitFiles[key].Path);
                            if (isInRootFolder)
                            {
                                Loger.WriteLine("DownloadHelper.download don't delete this file :{0}", localFileName);
                            }
                            else
                            {
                                Loger.WriteLine("DownloadHelper.download delete file after backed:{0}", localFileName);
                                _webAccess.Delete(_waitFiles[key].FileID, key);
                            }
                        }
                    }
                    else
                    {
                        _downloadFailCount++;
                        logParm.FailFilesList.Add(key);
                        // Each failure overwrites the reason and the code, so the summary holds
                        // those of the most recent failure.
                        logParm.FailReason = _webAccess.GetLastError();
                        logParm.ErrorCode = _webAccess.GetLastErrorCode();
                        if (logParm.ErrorCode == WebAccessErrorCode.TokenExpired)
                        {
                            // An expired token logs the account out while the loop goes on with
                            // the remaining files.
                            _webAccess.LogOut();
                        }
                    }
                    // This is the total minus the failures so far, so files not yet processed
                    // count as successes until the loop ends.
                    logParm.SuccessFilesCount = fileTotalCount - _downloadFailCount;
                    logParm.SucccessFileSize = succussFileSize.ToString();
                    currentFileIndex++;
                    // Failed is reported only when the failures equal the total, which can happen
                    // only at the last file. For example, 3 of 3 failing gives Failed at 100,
                    // while 1 of 3 failing still ends as Success.
                    this.reportProgress(currentFileIndex * 100 / fileTotalCount,
                        _downloadFailCount == fileTotalCount,
                        planID);
                }
            }
            // Removing a new delegate instance works because delegates compare equal when they
            // share the same target and method.
            _webAccess.DownloadSingleFileProgressChanged -= new DownloadFileProgressChangedEventHandler(_webAccess_DownloadSingleFileProgressChanged);
            Loger.WriteLine("DownloadHelper.download download End:{0}", task);
            // This also runs after a cancel breaks the loop, so a cancelled run publishes 100
            // again along with the summary.
            this.reportProgress(100, _downloadFailCount == _waitFiles.Count, planID);
            IsRunning = false;
            logParm.EndTime = DateTime.Now;
            WebManager.Instance.Publish(logParm);
        }

        /// <summary>
        /// Both paths are resolved with GetFullPath, and the base gets exactly one trailing
        /// separator, so "C:\Down2\x" does not match the folder "C:\Down". The comparison ignores
        /// case, and any exception from an invalid path returns false, which the caller counts as a
        /// failure.
        /// </summary>
        private bool IsInsideFolder(string folder, string filePath)
        {
            try
            {
                string basePath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string fullPath = Path.GetFullPath(filePath);
                return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DownloadHelper.IsInsideFolder exception:{0}", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Checks whether a cloud file sits directly in the plan folder. For folderName "A\B", the
        /// path "/Dalvetia Dashboard/A/B/x.jpg" is trimmed to "Dalvetia Dashboard\A\B\x.jpg". Its
        /// last segment "\x.jpg" is appended to "Dalvetia Dashboard\A\B", the two strings are
        /// equal, and the result is true. A file under "A\B\C" gives an expected path of
        /// "...A\B\y.jpg", which does not match, so the result is false.
        /// </summary>
        private bool IsInRootFolder(string folderName, string filePath)
        {
            // Google Drive paths mix "/" and "\" (see getFileItems), so both separators are
            // reduced to backslashes first.
            filePath = filePath.Replace("/", "\\");
            filePath = filePath.TrimStart('\\');
            filePath = filePath.TrimEnd('\\');

            string tempPath = "Dalvetia Dashboard\\" + folderName;
            int pos = filePath.LastIndexOf('\\');
            string otherPart = filePath.Substring(pos);
            tempPath = tempPath + otherPart;
            if (string.Compare(filePath, tempPath) == 0)
            {
                return true;
            }
            return false;
        }

        void _webAccess_DownloadSingleFileProgressChanged(double percent)
        {
            // Completion of a file is reported by the loop itself, so 100 from this event is
            // ignored.
            if (percent == 100)
            {
                return;
            }
            if (_currentProgress == 100)
            {
                return;
            }
            // With 4 files and the loop at index 2, _currentProgress is 50. A file percent of 40
            // then gives 50 + 40/4 = 60.
            double currentProgress = _currentProgress + percent / (double)_fileCount;
            this.reportProgress(currentProgress, false, _cloudFolderName);
        }

        /// <summary>
        /// Report download progress
        /// </summary>
        /// <param name="progress"></param>
        /// <param name="isAllFail"></param>
        private void reportProgress(double progress, bool isAllFail, string cloudFolderName)
        {
            // Exactly 100 reports Success or Failed according to isAllFail. Any other value
            // reports Pause or Running according to the pause flag. The third argument becomes the
            // PlanID and is also stored for the per-file progress handler.
            TaskProgress taskResult = null;
            _cloudFolderName = cloudFolderName;
            if (progress == 100)
            {
                taskResult = new TaskProgress
                {
                    Progress = progress,
                    TaskState = isAllFail ? TaskState.Failed : TaskState.Success
                    , PlanID = cloudFolderName
                };
            }
            else
            {
                taskResult = new TaskProgress
                {
                    Progress = progress,
                    TaskState = _isPause ? TaskState.Pause : TaskState.Running
                    , PlanID = cloudFolderName
                };
            }
            taskResult.SnsSite = _webAccess.SnsSite;
            Loger.WriteLine("DownloadHelper.reportProgress progress:{0} planID:{1}", progress, cloudFolderName);
            WebManager.Instance.Publish(taskResult);
        }

        /// <summary>
        /// Get files under specific folder
        /// </summary>
        private void getAllFiles(string cloudFolderName)
        {
            // Dropbox and GoogleDriveFolders are listed by path with an empty ID. GoogleDrive is
            // resolved through folder IDs instead. Any failure below returns with _waitFiles
            // empty, which download then reports as a run with no new files.
            if (_webAccess.SnsSite == SnsSite.Dropbox)
            {
                string dropBoxFolderPath = "Dalvetia Dashboard\\" + cloudFolderName;
                getFileItems(dropBoxFolderPath, string.Empty);
            }
            if (_webAccess.SnsSite == SnsSite.GoogleDriveFolders)
            {
                string googleFolderPath = "Dalvetia Dashboard\\" + cloudFolderName;
                getFileItems(googleFolderPath, string.Empty);
            }
            if (_webAccess.SnsSite == SnsSite.GoogleDrive)
            {
                try
                {
                    // The first two segments name the DAS folder and the account folder. With
                    // fewer than two segments, folders[1] throws, and the catch below logs it.
                    string[] folders = cloudFolderName.Split(new string[] { "\\", "/" }, StringSplitOptions.RemoveEmptyEntries);
                    string dasFolderName = folders[0];
                    string accountFolderName = folders[1];
                    // Lists the root folder by name with an empty ID, looking for a directory
                    // whose Title matches the DAS folder. The first match wins.
                    NBDataCollection webFolders = _webAccess.GetFileSystemEntries("Dalvetia Dashboard", string.Empty);
                    DownloadFile dasDownloadFile = null;
                    if (webFolders == null)
                    {
                        Loger.WriteLine("DownloadHelper.getAllFiles Can't list files from GoogleDrive");
                        return;
                    }
                    uint count = webFolders.GetCount();
                    for (uint index = 0; index < count; index++)
                    {
                        NBDataPaires pairItem = webFolders.At(index) as NBDataPaires;
                        if (pairItem != null)
                        {
                            DownloadFile newFile = _webAccess.GetDownloadFile(pairItem);
                            if (newFile != null && newFile.IsDir && string.Equals(newFile.Title, dasFolderName))
                            {
                                dasDownloadFile = newFile;
                                break;
                            }
                        }
                    }
                    // The COM collection is released before the variable is reused for the next
                    // listing.
                    UtilityFunctions.DisposeCOMObject(webFolders);
                    webFolders = null;

                    if (dasDownloadFile == null)
                    {
                        return;
                    }
                    DownloadFile accountDownloadFile = null;
                    // Lists the DAS folder by its ID with an empty name, looking for the account
                    // directory.
                    webFolders = _webAccess.GetFileSystemEntries(string.Empty, dasDownloadFile.FileID);
                    if (webFolders == null)
                    {
                        Loger.WriteLine("DownloadHelper.getAllFiles Can't list files from acccount folder");
                        return;
                    }
                    count = webFolders.GetCount();
                    for (uint index = 0; index < count; index++)
                    {
                        NBDataPaires pairItem = webFolders.At(index) as NBDataPaires;
                        if (pairItem != null)
                        {
                            DownloadFile newFile = _webAccess.GetDownloadFile(pairItem);
                            if (newFile != null && newFile.IsDir && string.Equals(newFile.Title, accountFolderName))
                            {
                                accountDownloadFile = newFile;
                                break;
                            }
                        }
                    }
                    UtilityFunctions.DisposeCOMObject(webFolders);
                    webFolders = null;

                    if (accountDownloadFile == null)
                    {
                        return;
                    }

                    // This forward-slash prefix becomes the start of every Google Drive file Path
                    // built in getFileItems, and it is the key that download later converts to
                    // backslashes.
                    string googleFolderPath = "/Dalvetia Dashboard/" + cloudFolderName;
                    getFileItems(googleFolderPath, accountDownloadFile.FileID);
                }
                catch (Exception ex)
                {
                    Loger.WriteLine("DownloadHelper.getAllFiles ex {0}", ex.ToString());
                }
            }
        }

        private string getFolderName(string folderName)
        {
            // Returns the last non-empty backslash segment: "A\B\" gives "B", and a string with no
            // segments gives an empty string.
            string[] temp = folderName.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
            if (temp.Length < 1)
            {
                return string.Empty;
            }
            return temp[temp.Length - 1];
        }

        /// <summary>
        /// Get all Download File under a specific folder
        /// </summary>
        /// <param name="folderName"></param>
        /// <param name="folderID"></param>
        private void getFileItems(string folderName, string folderID)
        {
            // Walks the folder depth first. Directories recurse with their own Path and FileID. A
            // file is queued only when CheckIsNew accepts its path, modified time and size, and
            // when its path is not already a key, so the first of any duplicates is kept.
            NBDataCollection newFiles = _webAccess.GetFileSystemEntries(folderName, folderID);
            Loger.WriteLine("DownloadHelper.getFileItems:{0} child:{1}", folderName, newFiles == null ? "null" : newFiles.GetCount().ToString());
            if (newFiles == null)
            {
                return;
            }

            uint count = newFiles.GetCount();
            uint index = 0;
            while (index < count)
            {
                NBDataPaires pairItem = newFiles.At(index) as NBDataPaires;
                if (pairItem != null)
                {
                    DownloadFile newFile = null;
                    newFile = _webAccess.GetDownloadFile(pairItem);
                    // The index must be advanced before continue, or the loop would revisit the
                    // same entry forever.
                    if (newFile == null)
                    {
                        index++;
                        continue;
                    }

                    if (_webAccess.SnsSite == SnsSite.GoogleDrive
                        || _webAccess.SnsSite == SnsSite.GoogleDriveFolders)
                    {
                        // For Google sites, the Path is rebuilt from the parent path and the
                        // title, so nested entries carry their full cloud path.
                        newFile.Path = folderName + "/" + newFile.Title;
                    }
                    if (newFile.IsDir)
                    {
                        getFileItems(newFile.Path, newFile.FileID);
                    }
                    else
                        if (_downloadFileProvider.CheckIsNew(newFile.Path, newFile.LastModifyTime, newFile.Bytes))
                        {
                            if (!_waitFiles.ContainsKey(newFile.Path))
                            {
                                _waitFiles.Add(newFile.Path, newFile);
                            }
                        }
                }
                index++;
            }
            // The collection is released only after every child, including those of nested
            // folders, has been processed.
            UtilityFunctions.DisposeCOMObject(newFiles);
            newFiles = null;
        }

        #endregion
    }
}
