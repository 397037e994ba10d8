/*
 * Describes one online photo or video in the download history XML: its server id, its dates and a
 * local file name built from its name, id and extension. Transfer state such as progress,
 * destination and download state is XmlIgnore and lasts only while the program runs.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using Dalvetia.Dashboard.Contract.DataItem;

namespace Dalvetia.Dashboard.Uploader.Helper
{
    /// <summary>
    /// Do NOT modify the serial attributes
    /// </summary>
    [Serializable]
    [XmlRoot("File")]
    public class DownloadFile
    {
        public DownloadFile()
        {
            // The serializer also runs this constructor, so a file read back from history starts
            // as Success, because DownloadState itself is not saved.
            this.DownloadState = TaskState.Success;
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

        [XmlElement("LocalModifiedDate")]
        public DateTime LocalModifiedDateUtc { get; set; }

        //Marked if it has been downloaded.
        [XmlIgnore]
        public bool IsDownloaded { get; set; }

        [XmlIgnore]
        public bool IsLocalValid { get; set; }

        [XmlIgnore]
        public double Progress { get; set; }

        [XmlIgnore]
        public TaskState DownloadState { get; set; }

        [XmlIgnore]
        public string DownloadDest { get; set; }

        [XmlElement("FileExtension")]
        public string FileExtension { get; set; }

        [XmlElement("LocalName")]
        public string LocalFixedName
        {
            get
            {
                // The id goes before the extension so same-named items stay distinct, and ".jpg"
                // is assumed when no extension is set. Example: Name "Beach" with ID "77" and no
                // extension gives the fixed form of "Beach_77.jpg"; with ".mp4" it gives
                // "Beach_77.mp4".
                string result = HistoryFileHelper.GetFixedLongName(this.Name);
                // the file should have extension
                if (string.IsNullOrEmpty(this.FileExtension))
                {
                    return HistoryFileHelper.GetFixedFileName(result + "_" + this.ID + ".jpg");
                }
                else
                {
                    return HistoryFileHelper.GetFixedFileName(result + "_" + this.ID + this.FileExtension);
                }

            }
        }

        [XmlIgnore]
        public string Url { get; set; }

        [XmlElement("ErrorInfo")]
        public Dalvetia.Dashboard.Contract.DataItem.ErrorInfo ErrorInfo { get; set; }
    }
}
