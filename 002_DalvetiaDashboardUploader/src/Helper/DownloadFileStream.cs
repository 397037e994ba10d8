using System;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using Dalvetia.Dashboard.Contract.DataItem;
using Utilities.Log;

namespace Dalvetia.Dashboard.Uploader.Helper
{
    /// <summary>
    /// Base for download targets; implementers should check IsCancelled and IsPaused while writing,
    /// as the upload stream does.
    /// </summary>
    public abstract class DownloadFileStream
    {
        protected readonly string destPath;
        protected readonly DownloadFile file;
        private readonly DownloadTaskProgressCallbackDelegate progressCallback;

        /// <summary>
        /// A download of file to destPath, which calls progressCallback as it comes further.
        /// </summary>
        protected DownloadFileStream(string destPath, DownloadFile file, DownloadTaskProgressCallbackDelegate progressCallback)
        {
            this.destPath = destPath;
            this.file = file;
            this.progressCallback = progressCallback;
        }

        public bool IsCancelled
        {
            get;
            set;
        }
        public bool IsPaused
        {
            get;
            set;
        }

        /// <summary>
        /// Returns false when the save did not complete.
        /// </summary>
        public abstract bool SaveToFile();

        /// <summary>
        /// Writes what read gives (a chunk a call, 0 bytes at the end) to destPath, and sets the
        /// file's progress from length (when known) and its state: Completed, Pause or
        /// UserCanceled (the part written is deleted), or Failed. True when the whole file was
        /// written.
        /// </summary>
        protected bool SaveStream(Func<byte[], int> read, long length)
        {
            try
            {
                using (FileStream output = new FileStream(destPath, FileMode.Create, FileAccess.Write))
                {
                    byte[] buffer = new byte[64 * 1024];
                    long written = 0;
                    int size;
                    while (!IsCancelled && !IsPaused && (size = read(buffer)) > 0)
                    {
                        output.Write(buffer, 0, size);
                        written += size;
                        if (length > 0 && written * 100.0 / length > file.Progress + 2)
                        {
                            file.Progress = written * 100.0 / length;
                            progressCallback?.Invoke();
                        }
                    }
                }
                if (IsCancelled || IsPaused)
                {
                    file.DownloadState = IsCancelled ? TaskState.UserCanceled : TaskState.Pause;
                    File.Delete(destPath);
                    return false;
                }
                file.Progress = 100;
                file.IsDownloaded = true;
                file.LocalModifiedDateUtc = File.GetLastWriteTimeUtc(destPath);
                file.DownloadState = TaskState.Completed;
                return true;
            }
            catch (Exception e)
            {
                Loger.WriteLine("DownloadFileStream.SaveStream {0} ex {1}", destPath, e);
                file.DownloadState = TaskState.Failed;
                return false;
            }
        }
    }
}
