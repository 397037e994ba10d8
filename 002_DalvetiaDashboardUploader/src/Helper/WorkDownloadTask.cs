/*
 * Tracks a download run: how many albums are done, the album in progress, the albums already
 * finished, and an overall progress that only moves forward.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using Dalvetia.Dashboard.Contract.DataItem;

namespace Dalvetia.Dashboard.Uploader.Helper
{
    /// <summary>
    /// Do NOT modify the serial attributes
    /// </summary>
    [Serializable]
    [XmlRoot("WorkDownloadTask")]
    public class WorkDownloadTask
    {
        public WorkDownloadTask()
        {
        }

        public int CompletedNumber { get; set; }

        public double Progress { get; set; }

        public DownloadAlbum CurrentItem { get; set; }

        private List<DownloadAlbum> downloadedAlbumList = new List<DownloadAlbum>();
        public List<DownloadAlbum> DownloadedAlbumList
        {
            get
            {
                return this.downloadedAlbumList;
            }
        }

        /// <summary>
        /// Caps the value at 100 and never lowers the stored value. Example: with Progress at 40,
        /// SetProgress(30) leaves 40, and SetProgress(150) sets 100.
        /// </summary>
        public void SetProgress(double dbPgs)
        {
            if (dbPgs > 100)
                dbPgs = 100;

            if (dbPgs > this.Progress)
                this.Progress = dbPgs;
        }
    }
}
