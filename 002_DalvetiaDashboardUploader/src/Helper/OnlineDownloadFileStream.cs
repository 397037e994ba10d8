using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Dalvetia.Dashboard.Contract.DataItem;
using Utilities.Log;

namespace Dalvetia.Dashboard.Uploader.Helper
{
    /// <summary>
    /// Downloads a file of a site through the stream that the SNS plug-in opens for it.
    /// </summary>
    public class OnlineDownloadFileStream : DownloadFileStream
    {
        private const int STATFLAG_NONAME = 1;

        private readonly IStream stream;

        /// <summary>
        /// A download of file from the plug-in's stream to destPath, which calls progressCallback
        /// as it comes further.
        /// </summary>
        public OnlineDownloadFileStream(IStream stream, string destPath, DownloadFile file, DownloadTaskProgressCallbackDelegate progressCallback)
            : base(destPath, file, progressCallback)
        {
            this.stream = stream;
        }

        /// <summary>
        /// Downloads the file; false when it was not written whole.
        /// </summary>
        public override bool SaveToFile()
        {
            IntPtr readSize = Marshal.AllocHGlobal(sizeof(int));
            try
            {
                System.Runtime.InteropServices.ComTypes.STATSTG stat;
                stream.Stat(out stat, STATFLAG_NONAME);
                return SaveStream(buffer =>
                {
                    stream.Read(buffer, buffer.Length, readSize);
                    return Marshal.ReadInt32(readSize);
                }, stat.cbSize);
            }
            catch (Exception e)
            {
                Loger.WriteLine("OnlineDownloadFileStream.SaveToFile {0} ex {1}", destPath, e.Message);
                file.DownloadState = TaskState.Failed;
                return false;
            }
            finally
            {
                Marshal.FreeHGlobal(readSize);
            }
        }
    }
}
