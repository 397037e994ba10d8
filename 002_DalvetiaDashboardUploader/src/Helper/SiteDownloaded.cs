/*
 * Forms the root of the saved download history: a DownloadFiles element holding an Albums array,
 * where each DownloadAlbum carries its own Files array, giving a tree of site, albums and files.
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
    [XmlRoot("DownloadFiles")]
    public class SiteDownloaded
    {
        private List<DownloadAlbum> downloadAlbumList = new List<DownloadAlbum>();

        [XmlArray("Albums")]
        public List<DownloadAlbum> DownloadAlbumList
        {
            get
            {
                return this.downloadAlbumList;
            }
        }
    }
}
