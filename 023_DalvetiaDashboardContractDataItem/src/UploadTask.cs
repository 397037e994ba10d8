using System;
using System.Collections.Generic;

namespace Dalvetia.Dashboard.Contract.DataItem
{
    /// <summary>
    /// A file to share, with the title and description it gets on the site.
    /// </summary>
    [Serializable]
    public class UploadFile
    {
        /// <summary>
        /// The local file.
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// The title it gets on the site.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The description it gets on the site.
        /// </summary>
        public string Description { get; set; }
    }

    /// <summary>
    /// Files to share into one album: an existing one (AlbumID) or a new one (AlbumName).
    /// </summary>
    [Serializable]
    public class UploadTask
    {
        private readonly List<UploadFile> uploadFileList = new List<UploadFile>();

        /// <summary>
        /// The existing album to share into; empty for a new album.
        /// </summary>
        public string AlbumID { get; set; }

        /// <summary>
        /// The album's name; the new album's when AlbumID is empty.
        /// </summary>
        public string AlbumName { get; set; }

        /// <summary>
        /// The album's description.
        /// </summary>
        public string AlbumDescription { get; set; }

        /// <summary>
        /// The files to share.
        /// </summary>
        public List<UploadFile> UploadFileList
        {
            get { return uploadFileList; }
        }
    }
}
