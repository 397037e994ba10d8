/*
 * Holds the upload job for one album: the target album id, name and description, one
 * WorkUploadFile per source file, and counters that the upload worker advances as files end.
 * CurrentItem points at the file being sent and is cleared after each file.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Dalvetia.Dashboard.Contract.DataItem;

namespace Dalvetia.Dashboard.Uploader.Helper
{
    /// <summary>
    /// Do NOT modify the serial attributes
    /// </summary>
    [Serializable]
    [XmlRoot("WorkUploadTask")]
    public class WorkUploadTask
    {
        public WorkUploadTask()
        {
        }
        /// <summary>
        /// Each source file is wrapped, in the same order, as a new WorkUploadFile in the NotStart
        /// state. uploadTask.UploadFileList must not be null, because it is enumerated here.
        /// </summary>
        public WorkUploadTask(UploadTask uploadTask)
        {
            this.AlbumID = uploadTask.AlbumID;
            this.AlbumName = uploadTask.AlbumName;
            this.AlbumDescription = uploadTask.AlbumDescription;

            foreach (UploadFile uf in uploadTask.UploadFileList)
            {
                this.UploadFileList.Add(new WorkUploadFile(uf));
            }
        }

        public string AlbumID { get; set; }

        public string AlbumName { get; set; }

        public string AlbumDescription { get; set; }

        public double Progress { get; set; }

        public int CompletedNumber { get; set; }

        public int FailedNumber { get; set; }

        public int SuccessedNumber { get; set; }

        public WorkUploadFile CurrentItem { get; set; }

        private List<WorkUploadFile> fileList = new System.Collections.Generic.List<WorkUploadFile>();

        [XmlArray("UploadFileList")]
        public List<WorkUploadFile> UploadFileList
        {
            get
            {
                return fileList;
            }
        }

    }
}
