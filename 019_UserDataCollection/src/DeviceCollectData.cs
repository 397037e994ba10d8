/*
 * Plain field-only containers: per-volume file counts and sizes for eight categories, a backup
 * plan's settings, and a device and volume description. They carry no DataContract or JsonProperty
 * attributes, so Newtonsoft serialization of them uses the field names exactly as written.
 */
using Newtonsoft.Json;

namespace UserDataCollection
{
    /// <summary>
    /// sn and vol identify the volume, and the eight count/size pairs cover the same categories as
    /// the FileCount_/FileSize_ pairs of PayloadMonthlyReport.
    /// </summary>
    public class DeviceCollectData
    {
        public string sn;
        public string vol;
        public long music_count;
        public long music_size;
        public long video_count;
        public long video_size;
        public long doc_count;
        public long doc_size;
        public long game_count;
        public long game_size;
        public long photo_count;
        public long photo_size;
        public long archive_count;
        public long archive_size;
        public long backup_count;
        public long backup_size;
        public long other_count;
        public long other_size;

        public DeviceCollectData() { }
    }
    public class PlanData
    {
        public string backup_id;
        public string sn;
        public string jobFile;
        public bool bBackupNow;
        public TargetType targetType;
        public string backupCloud;
        public bool bPublic;
        /// <summary>
        /// From here the seven flags line up with backup_def, backup_per, backup_doc, backup_music,
        /// backup_pic, backup_vid and backup_custom in PayloadBackupCreate.
        /// </summary>
        public bool bDefaultSetting;
        public bool bPersonal;        
        public bool bDocument;
        public bool bMusic;
        public bool bPicture;
        public bool bVideo;
        public bool bCustom;
        public string schedule;    
        public PlanData()
        {
        }
    }

    public class DeviceVolumeInfo
    {
        public string device_sn;
        public long device_cap;
        public long volume_cap;
        public long volume_used;
        public string volume_name;
        public string device_vid;
        public string device_manufacturer;
        public string device_model;
        public string volume_format;
        public bool volume_isOS;
    }

}
