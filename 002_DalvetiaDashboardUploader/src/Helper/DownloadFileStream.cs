using System.Runtime.InteropServices.ComTypes;
using Dalvetia.Dashboard.Contract.DataItem;

namespace Dalvetia.Dashboard.Uploader.Helper
{
    /// <summary>
    /// Base for download targets; implementers should check IsCancelled and IsPaused while writing,
    /// as the upload stream does.
    /// </summary>
    public abstract class DownloadFileStream
    {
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
    }
}
