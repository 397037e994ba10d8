/*
 * Holds three small pieces of saved state: the list of site callbacks, the list of paused work
 * tasks, and the time of the latest upload or download. Both lists are getter-only and created
 * with their object, so the XML serializer fills them by adding items.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Dalvetia.Dashboard.Contract.DataItem;
using Dalvetia.Dashboard.Uploader.Online;
using Utilities.Log;

namespace Dalvetia.Dashboard.Uploader.Helper
{
    /// <summary>
    /// Do NOT modify the serial attributes
    /// </summary>
    [Serializable]
    [XmlRoot("HistoryRecordsList")]
    public class HistoryRecords
    {
        private List<SnsCallback> recordList = new List<SnsCallback>();

        [XmlArray("SnsCallback")]
        public List<SnsCallback> RecordsList
        {
            get
            {
                return recordList;
            }
        }
    }

    [Serializable]
    [XmlRoot("PausedTasksList")]
    public class PausedTasksList
    {
        private List<WorkTaskItem> workTaskItemList = new List<WorkTaskItem>();

        [XmlArray("WorkTaskItemList")]
        public List<WorkTaskItem> WorkTaskItemList
        {
            get
            {
                return workTaskItemList;
            }
        }
    }

    /// <summary>
    /// Has no XmlRoot, so it serializes under its class name; IsUpload tells which direction Latest
    /// belongs to.
    /// </summary>
    [Serializable]
    public class LatestUploadDownloadTime
    {
        public bool IsUpload { get; set; }
        public DateTime Latest { get; set; }
    }


}
