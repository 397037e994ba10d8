using System;

namespace Dalvetia.Dashboard.Contract.DataItem
{
    /// <summary>
    /// An album (or set, or the root video list) on a site.
    /// </summary>
    [Serializable]
    public class Album
    {
        /// <summary>
        /// The site's id of the album; empty for the root album.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The album's name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The album's description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// When the album was posted.
        /// </summary>
        public DateTime PostedDate { get; set; }

        /// <summary>
        /// When the album was last changed.
        /// </summary>
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Whether this is the site's root album, the one that holds the videos.
        /// </summary>
        public bool IsRoot { get; set; }

        /// <summary>
        /// How many photos the album holds.
        /// </summary>
        public int PhotoCount { get; set; }

        /// <summary>
        /// How many videos the album holds.
        /// </summary>
        public int VideoCount { get; set; }

        /// <summary>
        /// How many items the album holds: its photos and its videos.
        /// </summary>
        public int ItemCount
        {
            get { return PhotoCount + VideoCount; }
        }
    }
}
