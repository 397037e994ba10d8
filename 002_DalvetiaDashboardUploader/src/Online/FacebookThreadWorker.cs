/*
 * Runs upload work and download listing for the Facebook site through the nosWeb object provided
 * by BasicThreadWorker. Upload walks the files of a WorkTaskItem, may first create the target
 * album, tries each file up to three times through UploadFile and updates the task's success,
 * failure and completion counters. For downloads, GetAlbumList builds the album list (a root video
 * album, a tagged-in album and the site's albums), and GetWebSiteFilesInAlbum lists each album's
 * items and fills in their metadata. The myfiles directory is looked up lazily and kept in
 * myfilesDir for metadata reads. The cancel, pause and halt flags on currentWorkingItem are
 * checked between items, so work stops at item boundaries.
 */
using System;
using System.Collections.Generic;
using System.IO;

using NOSWebDSPluginLib;
using NMCoFoundationLib;
using NMDataServicesLib;

using Dalvetia.Dashboard.Contract.DataItem;
using Dalvetia.Dashboard.Uploader.Helper;
using Utilities.Log;

namespace Dalvetia.Dashboard.Uploader.Online
{
    class FacebookThreadWorker : BasicThreadWorker
    {
        /// <summary>
        /// Id of the tagged-in album. DownloadAlbum.LocalFixedName compares against it to leave the
        /// id off that album's folder name, and TAGIN is the display name given to the album.
        /// </summary>
        public static string TAGINID = "tagin";
        const string TAGIN = "Tagged";

        /// <summary>
        /// Fixes the site to Facebook. objLock is the object GetAlbumList locks on, so workers
        /// given the same object list albums one at a time.
        /// </summary>
        public FacebookThreadWorker(bool isUploadThread, object objLock)
            : base(SnsSite.Facebook, isUploadThread, objLock)
        {

        }

        protected override void Upload(WorkTaskItem aItem)
        {
            if (aItem == null || aItem.WorkUploadTask == null)
            {
                return;
            }
            Loger.WriteLine("FacebookThreadWorker.Upload Process Enter");

            // With no network, only the NetworkIssue reason is set and no file changes state.
            if (!NetworkHelper.GetNetworkState())
            {
                currentWorkingItem.CallbackReason = CallbackReason.NetworkIssue;
                return;
            }

            try
            {
                // If nosWeb does not support INOSWebUpload2, nothing is sent and the method only
                // logs.
                INOSWebUpload2 upload = this.nosWeb as INOSWebUpload2;
                WorkUploadTask workUploadTask = aItem.WorkUploadTask;

                if (upload != null)
                {
                    // isForPhoto stays true when videoExt is null or empty, or when every file's
                    // extension is in it. Extensions are compared as Path.GetExtension returns
                    // them, with the dot included.
                    bool isForPhoto = true;

                    if (this.videoExt != null && this.videoExt.Count > 0)
                    {
                        foreach (WorkUploadFile file in workUploadTask.UploadFileList)
                        {
                            string ext = Path.GetExtension(file.FilePath);
                            if (!this.videoExt.Contains(ext))
                            {
                                isForPhoto = false;
                            }
                        }
                    }

                    // An album is created only when isForPhoto is false, no AlbumID is set yet and
                    // a name is given. The new id is stored on the task, so a resumed task reuses
                    // it. If creation throws, the files are sent with AlbumID as it was.
                    if (!isForPhoto
                        && string.IsNullOrEmpty(workUploadTask.AlbumID)
                        && !string.IsNullOrEmpty(workUploadTask.AlbumName))
                    {
                        try
                        {
                            workUploadTask.AlbumID = upload.CreateAlbum(
                                workUploadTask.AlbumName
                                , workUploadTask.AlbumDescription, null);
                        }
                        catch (Exception ex)
                        {
                            Loger.WriteLine("FacebookThreadWorker.Upload CreateAlbum Failed ex:{0}", ex.ToString());
                        }
                    }

                    foreach (WorkUploadFile file in workUploadTask.UploadFileList)
                    {
                        // The flags are checked before each file, not during one; a transfer
                        // already running ends through its stream's own pause or cancel state.
                        if (aItem.IsCancelled || aItem.IsPaused || aItem.IsHalted)
                        {
                            break;
                        }
                        // Files already in an end state are skipped, so when a paused task runs
                        // again only the files not yet finished are sent.
                        if (file.State != TaskState.Failed
                            && file.State != TaskState.Success
                            && file.State != TaskState.Cancelled)
                        {
                            workUploadTask.CurrentItem = file;

                            // Allows up to three attempts. Example: a file that fails every time
                            // logs remaining counts of 3, 2 and 1, and is then counted once in
                            // FailedNumber and once in CompletedNumber.
                            for (int retryIndex = 3; retryIndex > 0; retryIndex--)
                            {
                                this.UploadFile(file, workUploadTask.AlbumID, uploadProgressCallback);

                                if (file.State == TaskState.Success)
                                {
                                    workUploadTask.SuccessedNumber++;
                                    break;
                                }
                                else if (file.State == TaskState.Pause
                                    || file.State == TaskState.Cancelled
                                    || file.ErrorInfo.ErrorCode == 6
                                    || IsFailedForSourceDeviceRemoved(file.State, file.FilePath))
                                {
                                    // Pause, cancel, error code 6 or a true
                                    // IsFailedForSourceDeviceRemoved ends the retries at once, and
                                    // the file keeps the state its last attempt gave it.
                                    break;
                                }
                                else
                                {
                                    Loger.WriteLine("FacebookThreadWorker.Upload UploadFile failed,rest retry number is:" + retryIndex);
                                }
                            }

                            // Every end state other than Success and Paused counts as failed,
                            // including cancelled.
                            if (file.State != TaskState.Success && file.State != TaskState.Pause)
                            {
                                workUploadTask.FailedNumber++;
                            }

                            // Counts every file that ended here, so CompletedNumber equals
                            // SuccessedNumber plus FailedNumber for these files. A paused file is
                            // counted when it ends after resuming.
                            if (file.State != TaskState.Pause)
                            {
                                workUploadTask.CompletedNumber++;
                            }
                            // Cleared once the file has ended or paused.
                            workUploadTask.CurrentItem = null;

                            // An AccountNotExist reason on the working item stops the remaining
                            // files, which keep their states for a later run.
                            if (currentWorkingItem.CallbackReason == CallbackReason.AccountNotExist)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception here ends the whole upload, and the counters keep the values they
                // had reached.
                Loger.WriteLine("FacebookThreadWorker.Upload GetAlbumList", ex);
            }
            Loger.WriteLine("FacebookThreadWorker.Upload Process Leave");
        }

        /// <summary>
        /// Retrieves the list of videos and albums.
        /// </summary>
        protected override IList<Album> GetAlbumList()
        {
            // Runs under the shared objLock, so workers created with the same lock object do not
            // list albums at the same time.
            lock (objLock)
            {
                Loger.WriteLine("FacebookThreadWorker.GetAlbumList");

                IList<Album> list = new List<Album>();
                try
                {
                    // myfilesDir is looked up once and reused; the album metadata reads below need
                    // it.
                    if (this.myfilesDir == null)
                    {
                        lock ((ThreadManager.Instance != null) ? ThreadManager.Instance : null)
                        {
                            this.GetMyFilesDirectory();
                        }
                    }

                    // Without the myfiles directory, an empty list is returned.
                    if (this.myfilesDir != null)
                    {
                        INOSWebInfoAlbum album = this.nosWeb as INOSWebInfoAlbum;
                        if (album != null)
                        {
                            // The empty-string key gives the root list. It is presented as an
                            // album with an empty id and name whose items count as videos, and it
                            // is added whenever the list exists, even with zero entries.
                            INMCFConstStringList rootList = album[string.Empty];
                            int rootVideoCount = (rootList != null) ? rootList.GetCount() : 0;
                            if (rootList != null)
                            {
                                rootList.GetEnumerator();
                                Album rootAlbum = new Album();
                                rootAlbum.Id = string.Empty;
                                rootAlbum.Name = string.Empty;
                                rootAlbum.PhotoCount = 0;
                                rootAlbum.VideoCount = rootVideoCount;
                                list.Add(rootAlbum);

                                rootAlbum.IsRoot = true;
                                Loger.WriteLine("FacebookThreadWorker.GetAlbumList Root Album (Video Album): ID={0}, Name={1}, PhotoCount={2}, VideoCount={3}", rootAlbum.Id, rootAlbum.Name, rootAlbum.PhotoCount, rootAlbum.VideoCount);
                            }

                            // The tagged-in album is added only when it has at least one entry.
                            // Example: a root list of 5 and an empty tagged list give only the
                            // root album with VideoCount 5, ahead of the site albums.
                            INMCFConstStringList taggedList = album[TAGINID];
                            int taggedPhotoCount = (taggedList != null) ? taggedList.GetCount() : 0;
                            if (taggedList != null && taggedPhotoCount > 0)
                            {
                                Album taggedInAlbum = new Album();
                                taggedInAlbum.Id = TAGINID;
                                taggedInAlbum.Name = TAGIN;
                                taggedInAlbum.PhotoCount = taggedPhotoCount;
                                taggedInAlbum.VideoCount = 0;
                                list.Add(taggedInAlbum);
                            }

                            INMCFConstStringList albList = album.Albums;
                            if(albList != null)
                            {
                                INMCFStringEnumerator albumEnum = albList.GetEnumerator();
                                while (albumEnum.MoveNext())
                                {
                                    // Stopping early returns the albums gathered so far, not an
                                    // empty list.
                                    if (currentWorkingItem.IsCancelled || currentWorkingItem.IsPaused || currentWorkingItem.IsHalted)
                                    {
                                        break;
                                    }

                                    string id = albumEnum.GetCurrent();
                                    Metadata md = new Metadata();
                                    // The name, dates, counts and upload permission come from the
                                    // item's metadata in the myfiles directory.
                                    this.ReadItemMetadata(this.myfilesDir, id, md);

                                    Album al = new Album();
                                    al.Id = id;
                                    al.Name = md.Name;
                                    al.PostedDate = md.PostedDate;
                                    al.ModifiedDate = md.ModifiedDate;
                                    al.PhotoCount = md.PhotoCount;
                                    al.VideoCount = md.VideoCount;

                                    al.Description = md.Description;

                                    // An upload worker lists only albums whose metadata allows
                                    // uploading, while a download worker lists every album.
                                    if (isUploadThread && md.IsCanUpload)
                                    {
                                        list.Add(al);
                                    }
                                    else if (!isUploadThread)
                                    {
                                        list.Add(al);
                                    }

                                    Loger.WriteLine("FacebookThreadWorker.GetAlbumList Find Album: ID={0}, Name={1}, PhotoCount={2}, VideoCount={3}", al.Id, al.Name, al.PhotoCount, al.VideoCount);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On an exception, the albums collected before it are still returned.
                    Loger.WriteLine("FacebookThreadWorker.GetAlbumList ex {0}", ex.ToString());
                }

                return list;
            }
        }
        /// <summary>
        /// Searches the provider's root directory for the child whose id is "myfiles" and whose
        /// attribute value is 2, and stores its directory accessor in myfilesDir. It returns true
        /// in every case, including when nothing matched or an exception was logged, so
        /// GetAlbumList checks myfilesDir afterwards rather than the result.
        /// </summary>
        private bool GetMyFilesDirectory()
        {
            if (this.myfilesDir != null)
            {
                return true;
            }

            try
            {
                string siteString = WebSite.GetSiteString(this.snsSite);
                INMDSDirectory dirProvider = this.nosWeb.GetRootDirectoryForProvider(siteString);

                INMCFStringEnumerator dirProviderEnum = dirProvider.EnumChildrenIds(0);
                while (dirProviderEnum.MoveNext())
                {
                    string id = dirProviderEnum.GetCurrent();
                    //retrieves the display name
                    dirProvider.GetDisplayNameForId(id, 0);

                    // We need to get whether current folder is "myfiles" or not
                    INMDSDirEntryBasicInfo basicInfo = dirProvider.GetAccessorForId(id, NMDS_ACCESSOR_BASICINFO);
                    int fileAttributes = basicInfo.GetAttributes();
                    if (fileAttributes == 2 && id == "myfiles")
                    {
                        this.myfilesDir = dirProvider.GetAccessorForId(id, NMDS_ACCESSOR_DIRECTORY);
                        // The first match is used and later children are not examined.
                        break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Loger.WriteLine("FacebookThreadWorker.GetMyFilesDirectory ex {0}", ex.ToString());
            }

            return true;
        }
        /// <summary>
        /// Sends one file to albumId and records the outcome in upFile.State and upFile.ErrorInfo.
        /// The returned id is whatever the site gave for the new item, and stays empty when nothing
        /// came back or the stream was invalid.
        /// </summary>
        private string UploadFile(WorkUploadFile upFile, string albumId, UploadTaskProgressCallbackDelegate progressCallback)
        {
            string id = string.Empty;
            Loger.WriteLine("FacebookThreadWorker.UploadFile Enter:{0}", upFile.FilePath);

            try
            {
                // Clears the error state left by an earlier attempt, so GetErrorCode below
                // reflects only this one.
                base.CleanErrorCode();
                INOSWebUpload2 upload = this.nosWeb as INOSWebUpload2;
                // Title and description are set as properties on nosWeb before the transfer, so
                // they go with this upload.
                this.nosWeb[UPLOAD_PROP_TITLE] = upFile.Title;
                this.nosWeb[UPLOAD_PROP_DESCRIPTION] = upFile.Description;
                // The stream is held in currentTransferStream during the transfer and reports
                // progress through progressCallback. Its pause and cancel flags decide the state
                // when no id comes back.
                this.currentTransferStream = new OnlineFileStream(upFile.FilePath, upFile, progressCallback, true);
                if (this.currentTransferStream.IsValidStream)
                {
                    id = upload.UploadStreamToAlbum(this.currentTransferStream, upFile.FilePath, albumId);
                    Loger.WriteLine("FacebookThreadWorker.UploadFile newPhotoId:{0}", id);
                    // A returned id means success even if a pause or cancel was also requested.
                    // Otherwise pause is tested before cancel, and anything else is a failure.
                    if (!string.IsNullOrEmpty(id))
                    {
                        upFile.State = TaskState.Success;
                    }
                    else if (this.currentTransferStream.IsPaused)
                    {
                        upFile.State = TaskState.Pause;
                    }
                    else if (this.currentTransferStream.IsCancelled)
                    {
                        upFile.State = TaskState.Cancelled;
                    }
                    else
                    {
                        upFile.State = TaskState.Failed;
                    }
                    // ErrorInfo is taken from the worker's error state after every attempt on a
                    // valid stream, including successful ones.
                    upFile.ErrorInfo = base.GetErrorCode(ErrorType.UploadError);
                    // Released and cleared here and in the catch block, so no stream is left in
                    // currentTransferStream after the call.
                    this.currentTransferStream.ReleaseFile();
                    this.currentTransferStream = null;
                }
                else
                {
                    // A source that cannot be opened as a stream fails with error code -10,
                    // without UploadStreamToAlbum being called.
                    upFile.State = TaskState.Failed;
                    upFile.ErrorInfo = new Dalvetia.Dashboard.Contract.DataItem.ErrorInfo();
                    upFile.ErrorInfo.ErrorCode = -10;
                    Loger.WriteLine("FacebookThreadWorker.UploadFile InavlidSourceFile");
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("FacebookThreadWorker.UploadFile Failed ex {0}", ex.ToString());
                if (this.currentTransferStream != null)
                {
                    this.currentTransferStream.ReleaseFile();
                    this.currentTransferStream = null;
                }
                upFile.State = TaskState.Failed;
                upFile.ErrorInfo = GetErrorCode(ErrorType.UploadError);
            }
            Loger.WriteLine("FacebookThreadWorker.UploadFile Leave:{0}", upFile.FilePath);
            return id;
        }
        /// <summary>
        /// Appends one DownloadFile per item id in the album to dal.FileList, holding only the id;
        /// FillDownloadFileInfo fills in the names, dates and URLs later. Entries are appended, not
        /// replaced, so calling this twice on the same album repeats them.
        /// </summary>
        private void GetAlbumPhotos(DownloadAlbum dal)
        {
            if (dal == null)
            {
                Loger.WriteLine("FacebookThreadWorker.GetAlbumPhotos  -> dal == null || dal.Album == null");
                return;
            }
            if (currentWorkingItem.IsCancelled || currentWorkingItem.IsPaused || currentWorkingItem.IsHalted)
            {
                return;
            }

            Loger.WriteLine("FacebookThreadWorker.GetAlbumPhotos Enter: Name={0}, Id ={1}", dal.Name, dal.ID);
            try
            {
                INOSWebInfoAlbum album = this.nosWeb as INOSWebInfoAlbum;
                if (album != null)
                {
                    INMCFConstStringList photos = album[dal.ID];
                    if (photos != null)
                    {
                        INMCFStringEnumerator photoEnum = photos.GetEnumerator();
                        while (photoEnum.MoveNext())
                        {
                            // A stop request leaves FileList holding the ids read so far.
                            if (currentWorkingItem.IsCancelled || currentWorkingItem.IsPaused || currentWorkingItem.IsHalted)
                            {
                                break;
                            }
                            string pId = photoEnum.GetCurrent();

                            DownloadFile photo = new DownloadFile();
                            photo.ID = pId;
                            dal.FileList.Add(photo);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("FacebookThreadWorker.GetAlbumPhotos ex {0}", ex.ToString());
            }
            Loger.WriteLine("FacebookThreadWorker.GetAlbumPhotos Leave:{0}", dal.Name);
        }
        /// <summary>
        /// Copies the name, dates and URL from the item's metadata onto df. Root album items are
        /// given ".mp4". Other items keep their existing FileExtension, and a new DownloadFile has
        /// none, so its LocalFixedName ends in ".jpg".
        /// </summary>
        private void FillDownloadFileInfo(DownloadFile df, bool isRoot) //12/18/2014 added bool isRoot for the parameter and assign .mp4 as file extension
        {
            Metadata md = new Metadata();
            this.ReadItemMetadata(this.myfilesDir, df.ID, md);

            df.Name = md.Name;
            df.ModifiedDate = md.ModifiedDate;
            df.PostedDate = md.PostedDate;
            df.Url = md.Url;

            //12/18/2014 for root album (video album) item assigned with .mp4 not to calculate real extension
            if (isRoot)
                df.FileExtension = ".mp4";
        }

        /// <summary>
        /// Returns an empty string for every id. Each file's URL is stored on DownloadFile.Url by
        /// FillDownloadFileInfo.
        /// </summary>
        protected override string GetItemDownloadUrl(string id)
        {
            return "";
        }

        /// <summary>
        /// Retrieves the files in the given album.
        /// </summary>
        protected override bool GetWebSiteFilesInAlbum(DownloadAlbum dal)
        {
            // Returns false only for a null album; a stopped run or an album with no items still
            // returns true.
            if (dal == null)
            {
                return false;
            }
            Loger.WriteLine("FacebookThreadWorker.GetWebSiteFilesInAlbum, Name={0}, Id = {1}", dal.Name, dal.ID);

            // Makes sure myfilesDir is set before metadata is read for each file below.
            if (this.myfilesDir == null)
            {
                this.GetMyFilesDirectory();
            }
            GetAlbumPhotos(dal);

            // Metadata is read one file at a time. If a stop is requested partway, the later files
            // keep only their id.
            foreach (DownloadFile photo in dal.FileList)
            {
                if (currentWorkingItem.IsCancelled || currentWorkingItem.IsPaused || currentWorkingItem.IsHalted)
                {
                    break;
                }
                FillDownloadFileInfo(photo, dal.IsRoot); //12/18/2014 root album (video album) require .mp4 as file extension
            }

            Loger.WriteLine("FacebookThreadWorker.GetWebSiteFilesInAlbum Leave");
            return true;
        }
        /// <summary>
        /// Appends eight extra entries to the caller's list without checking for entries already
        /// present.
        /// </summary>
        protected override void AddExtraMimeType(IList<string> supportedMimeType)
        {
            Loger.WriteLine("FacebookThreadWorker.AddExtraMimeType");

            supportedMimeType.Add("image/psd");
            supportedMimeType.Add("image/vnd.wap.wbmp");
            supportedMimeType.Add("image/x-bmp");
            supportedMimeType.Add("dat");
            supportedMimeType.Add("audio/mod");
            supportedMimeType.Add("video/tod");
            supportedMimeType.Add("video/x-nsv");
            supportedMimeType.Add("image/iff"); 
        }
    }
}
