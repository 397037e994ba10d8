using System;

namespace Dalvetia.Dashboard.Contract.DataItem
{
    /// <summary>
    /// The properties that a site's plug-in reports for an album or a file.
    /// </summary>
    [Serializable]
    public class Metadata
    {
        /// <summary>
        /// The name or title.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Whether the user may upload into the album.
        /// </summary>
        public bool IsCanUpload { get; set; }

        /// <summary>
        /// When it was posted.
        /// </summary>
        public DateTime PostedDate { get; set; }

        /// <summary>
        /// When it was last changed.
        /// </summary>
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// The MIME type of a file.
        /// </summary>
        public string MimeType { get; set; }

        /// <summary>
        /// The stream type of a file.
        /// </summary>
        public string StreamType { get; set; }

        /// <summary>
        /// The container format of a file.
        /// </summary>
        public string ContainerFormat { get; set; }

        /// <summary>
        /// The album that a file is in.
        /// </summary>
        public string AlbumID { get; set; }

        /// <summary>
        /// Where the file can be downloaded from.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// The id of a photo.
        /// </summary>
        public string PhotoID { get; set; }

        /// <summary>
        /// The id of the album's cover photo.
        /// </summary>
        public string Primary { get; set; }

        /// <summary>
        /// How many photos an album holds.
        /// </summary>
        public int PhotoCount { get; set; }

        /// <summary>
        /// How many videos an album holds.
        /// </summary>
        public int VideoCount { get; set; }
    }
}
