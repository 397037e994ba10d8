/*
 * Describes one online album as kept in the download history XML, with its files in FileList and a
 * local folder name built from its name and server id. The second constructor copies an album
 * fetched from the site. The properties marked XmlIgnore (item count, validity, progress window)
 * exist only while the program runs and come back as defaults after a reload.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using Dalvetia.Dashboard.Uploader.Online;

namespace Dalvetia.Dashboard.Uploader.Helper
{
    /// <summary>
    /// Do NOT modify the serial attributes
    /// </summary>
    [Serializable, XmlRoot("Album")]
    public class DownloadAlbum
    {
        /// <summary>
        /// Created with the object so the XML serializer, which fills a getter-only list by adding
        /// to it, always has a list to add to.
        /// </summary>
        private List<DownloadFile> fileList = new List<DownloadFile>();

        public DownloadAlbum() { }
        public DownloadAlbum(Dalvetia.Dashboard.Contract.DataItem.Album al)
        {
            this.Name = al.Name;
            this.ID = al.Id;
            this.Description = al.Description;
            this.PostedDate = al.PostedDate;
            this.ModifiedDate = al.ModifiedDate;
            this.IsRoot = al.IsRoot;
            this.ItemCount = al.ItemCount;
        }

        [XmlElement("Name")]
        public string Name { get; set; }

        [XmlElement("ServerID")]
        public string ID { get; set; }

        [XmlElement("Description")]
        public string Description { get; set; }

        [XmlElement("PostedDate")]
        public DateTime PostedDate { get; set; }

        [XmlElement("ModifiedDate")]
        public DateTime ModifiedDate { get; set; }

        [XmlArray("Files")]
        public List<DownloadFile> FileList { get { return fileList; } }

        [XmlElement("IsRoot")]
        public bool IsRoot { get; set; }

        [XmlIgnore]
        public int ItemCount { get; set; }

        [XmlIgnore]
        public bool IsLocalValid { get; set; }

        [XmlIgnore]
        public double ProgressStart { get; set; }

        [XmlIgnore]
        public double ProgressTake { get; set; }


        [XmlElement("LocalName")]
        public string LocalFixedName
        {
            get
            {
                // The tagged-in album keeps only the fixed name, and every other album gets "_"
                // and its id appended so same-named albums stay distinct. Example: Name "Trip"
                // with ID "123" gives the fixed form of "Trip" followed by "_123". ID must be set
                // before this is read, because Equals is called on it.
                string result = HistoryFileHelper.GetFixedLongName(this.Name);
                if (this.ID.Equals(FacebookThreadWorker.TAGINID))
                {
                    return HistoryFileHelper.GetFixedFileName(result);
                }
                else
                {
                    return HistoryFileHelper.GetFixedFileName(result) + "_" + this.ID;
                }
            }
        }
    }
}
