using System;
using System.IO;
using System.Net;
using Dalvetia.Dashboard.Contract.DataItem;
using Utilities.Log;

namespace Dalvetia.Dashboard.Uploader.Helper
{
    /// <summary>
    /// Downloads a file of a site that has a web address of its own.
    /// </summary>
    public class HttpsDownloadFileStream : DownloadFileStream
    {
        private readonly string url;

        /// <summary>
        /// A download of file from url to destPath, which calls progressCallback as it comes
        /// further.
        /// </summary>
        public HttpsDownloadFileStream(string url, string destPath, DownloadFile file, DownloadTaskProgressCallbackDelegate progressCallback)
            : base(destPath, file, progressCallback)
        {
            this.url = url;
        }

        /// <summary>
        /// Downloads the file; false when it was not written whole.
        /// </summary>
        public override bool SaveToFile()
        {
            try
            {
                using (WebResponse response = WebRequest.Create(url).GetResponse())
                using (Stream input = response.GetResponseStream())
                {
                    return SaveStream(buffer => input.Read(buffer, 0, buffer.Length), response.ContentLength);
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine("HttpsDownloadFileStream.SaveToFile {0} ex {1}", url, e.Message);
                file.DownloadState = TaskState.Failed;
                return false;
            }
        }
    }
}
