/*
 * Defines a batched report envelope: a header that names the request and the client, followed by a
 * list of payload records. Every record derives from Payload, so each one carries an activity_id
 * and a timestamp. The subclasses add the fields for one kind of event: device state, backup and
 * restore activity, ratings, monthly file statistics, social sharing, LED and power state,
 * thumbnails, and smart-copy jobs. JSON keys come only from the DataMember names, so differences
 * in C# casing, such as backup_uuid against Backup_uuid, do not change the output.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using System.Runtime.Serialization;

using UserDataCollection.HttpHelper;
using Utilities;
using System.Globalization;
using System.Reflection;

namespace UserDataCollection
{
    /// <summary>
    /// Order 0 and Order 1 put "header" before "payload" in the written output.
    /// </summary>
    [DataContract]
    public class CollectedUserData
    {
        [DataMember(Name = "header", Order = 0)]
        public HeaderData headerData { get; set; }
        [DataMember(Name = "payload", Order = 1)]
        public List<Payload> payloadData { get; set; }

        public CollectedUserData() { }
    }

    /// <summary>
    /// Request-level metadata written once per envelope; each payload still keeps its own timestamp
    /// beside it.
    /// </summary>
    [DataContract]
    public class HeaderData
    {
        /// <summary>
        /// Request_ts is a long here and in Payload, while UserData writes its log time as a
        /// formatted string.
        /// </summary>
        [DataMember(Name = "request_ts")]
        public long Request_ts { get; set; }
        [DataMember(Name = "request_type")]
        public string Request_type { get; set; }
        [DataMember(Name = "client_id")]
        public string Client_id { get; set; }

        public HeaderData() { }
    }

    /// <summary>
    /// The protected constructor allows creation only through a subclass, and the two members here
    /// are written for every subclass.
    /// </summary>
    [DataContract]
    public abstract class Payload
    {
        [DataMember(Name = "activity_id")]
        public int Activity_id { get; set; }
        [DataMember(Name = "timestamp")]
        public long TimeStamp { get; set; }

        protected Payload() { }
    }

    [DataContract]
    public class PayloadClientInfo : Payload
    {
        /// <summary>
        /// The four properties from here through App_version are computed at each read, not stored;
        /// their empty private setters give the serializer a set accessor while discarding any
        /// incoming value.
        /// </summary>
        [DataMember(Name = "os_name")]
        public string Os_name { get { return "Windows"; } private set { } }

        [DataMember(Name = "os_version")]
        public string Os_version { get { return UtilityFunctions.GetKernel32DllVersion(); } private set { } }

        /// <summary>
        /// The country is read from RegionInfo.CurrentRegion at the moment the property is read.
        /// </summary>
        [DataMember(Name = "os_country")]
        public string Os_country { get { return RegionInfo.CurrentRegion.ToString(); } private set { } }

        [DataMember(Name = "app_version")]
        public string App_version
        {
            get
            {
                // The version stored in the registry is preferred; only when it is null or empty
                // does this fall back to this assembly's own four-part major.minor.build.revision
                // version.
                string version = UtilityFunctions.GetCurrentVersionFromReg();
                if (string.IsNullOrEmpty(version))
                {
                    version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                }
                return version;
            }

            private set { }
        }

        /// <summary>
        /// Unlike the computed members above, language, manufacturer and model must be set by the
        /// caller.
        /// </summary>
        [DataMember(Name = "app_language")]
        public string App_language { get; set; }
        [DataMember(Name = "manufacturer")]
        public string Manufacturer { get; set; }
        [DataMember(Name = "model")]
        public string Model { get; set; }

        public PayloadClientInfo() { }
    }

    [DataContract]
    public class PayloadDeviceInfo : Payload
    {
        /// <summary>
        /// Each field of DeviceVolumeInfo has a counterpart here, for example device_cap to
        /// capacity_device and volume_isOS to is_os_volume; device_status is the one extra member.
        /// </summary>
        [DataMember(Name = "serial_num")]
        public string Serial_num { get; set; }
        [DataMember(Name = "capacity_device")]
        public long Capacity_device { get; set; }
        [DataMember(Name = "capacity_volume")]
        public long Capacity_volume { get; set; }
        [DataMember(Name = "bytes_used")]
        public long Bytes_used { get; set; }
        [DataMember(Name = "device_status")]
        public string Device_status { get; set; }
        [DataMember(Name = "volume")]
        public string Volume { get; set; }
        [DataMember(Name = "vid")]
        public string Vid { get; set; }
        [DataMember(Name = "manufacturer")]
        public string Manufacturer { get; set; }
        [DataMember(Name = "model")]
        public string Model { get; set; }
        [DataMember(Name = "format_type")]
        public string Format_type { get; set; }
        [DataMember(Name = "is_os_volume")]
        public bool Is_os_volume { get; set; }

        public PayloadDeviceInfo() { }
    }

    [DataContract]
    public class PayloadDeviceConnected : Payload
    {
        /// <summary>
        /// Records a device's status by serial number alone, without the capacity and volume
        /// details of PayloadDeviceInfo.
        /// </summary>
        [DataMember(Name = "serial_num")]
        public string Serial_num { get; set; }
        [DataMember(Name = "device_status")]
        public string Device_status { get; set; }

        public PayloadDeviceConnected() { }
    }

    [DataContract]
    public class PayloadBackupDelete : Payload
    {
        /// <summary>
        /// Removal is identified only by the backup's uuid; no serial is sent.
        /// </summary>
        [DataMember(Name = "backup_uuid")]
        public string backup_uuid { get; set; }

        public PayloadBackupDelete() { }
    }

    [DataContract]
    public class PayloadBackupCreate : Payload
    {
        /// <summary>
        /// Together with serial_num and backup_uuid, the strings and the seven flags below match
        /// the settings held in PlanData, such as backup_id, sn, backupCloud, the content flags and
        /// schedule.
        /// </summary>
        [DataMember(Name = "backup_uuid")]
        public string backup_uuid { get; set; }
        [DataMember(Name = "serial_num")]
        public string Serial_num { get; set; }

        [DataMember(Name = "backup_type")]
        public string Backup_type { get; set; }
        [DataMember(Name = "backup_device")]
        public string Backup_device { get; set; }
        [DataMember(Name = "backup_cloud")]
        public string Backup_cloud { get; set; }
        [DataMember(Name = "backup_NAS")]
        public string Backup_NAS { get; set; }

        [DataMember(Name = "backup_def")]
        public bool Backup_def { get; set; }
        [DataMember(Name = "backup_per")]
        public bool Backup_per { get; set; }
        [DataMember(Name = "backup_doc")]
        public bool Backup_doc { get; set; }
        [DataMember(Name = "backup_music")]
        public bool Backup_music { get; set; }
        [DataMember(Name = "backup_pic")]
        public bool Backup_pic { get; set; }
        [DataMember(Name = "backup_vid")]
        public bool Backup_vid { get; set; }
        [DataMember(Name = "backup_custom")]
        public bool Backup_custom { get; set; }
        [DataMember(Name = "backup_schedule")]
        public string Backup_schedule { get; set; }


        public PayloadBackupCreate() { }
    }

    [DataContract]
    public class PayloadBackupRun : Payload
    {
        /// <summary>
        /// A run is tied to a backup through backup_uuid, the same key used by the create and
        /// delete records, plus the device serial.
        /// </summary>
        [DataMember(Name = "backup_uuid")]
        public string Backup_uuid { get; set; }
        [DataMember(Name = "serial_num")]
        public string Serial_num { get; set; }

        public PayloadBackupRun() { }
    }

    [DataContract]
    public class PayloadRestore : Payload
    {
        /// <summary>
        /// Adds a restore location and a count of restored files to the backup and device pair.
        /// </summary>
        [DataMember(Name = "backup_uuid")]
        public string Backup_uuid { get; set; }
        [DataMember(Name = "serial_num")]
        public string Serial_num { get; set; }
        [DataMember(Name = "restore_location")]
        public string Restore_location { get; set; }
        [DataMember(Name = "restore_files")]
        public long Restore_files { get; set; }

        public PayloadRestore() { }
    }

    [DataContract]
    public class PayloadUnreadbleDrive : Payload
    {
        [DataMember(Name = "serial_num")]
        public string Serial_num { get; set; }
        public PayloadUnreadbleDrive() { }
    }

    [DataContract]
    public class PayloadParagonWin : Payload
    {
        /// <summary>
        /// Carries nothing beyond the inherited activity_id and timestamp, so only the record's own
        /// kind tells it apart from the others.
        /// </summary>
        public PayloadParagonWin() { }
    }

    [DataContract]
    public class PayloadRating : Payload
    {
        /// <summary>
        /// The rating is a plain int set by the caller, with a free-text comment next to it.
        /// </summary>
        [DataMember(Name = "star_rating")]
        public int Star_rating { get; set; }
        [DataMember(Name = "star_comment")]
        public string Star_comment { get; set; }
        public PayloadRating() { }
    }

    [DataContract]
    public class PayloadOperateRating : Payload
    {
        /// <summary>
        /// As with the other subclasses that have no members, only the inherited members are
        /// written.
        /// </summary>
        public PayloadOperateRating() { }
    }

    [DataContract]
    public class PayloadDriveTest : Payload
    {
        /// <summary>
        /// The test result is kept as a string alongside the drive serial.
        /// </summary>
        [DataMember(Name = "serial_num")]
        public string Serial_num { get; set; }
        [DataMember(Name = "drive_test")]
        public string Drive_test { get; set; }
        public PayloadDriveTest() { }
    }

    [DataContract]
    public class PayloadMonthlyReport : Payload
    {
        /// <summary>
        /// Monthly per-volume file statistics: the eight count/size pairs follow the same
        /// categories as DeviceCollectData, with keys in FileCount_/FileSize_ form instead of the
        /// lowercase keys used elsewhere.
        /// </summary>
        [DataMember(Name = "serial_num")]
        public string Serial_num { get; set; }
        [DataMember(Name = "volume")]
        public string Volume { get; set; }

        [DataMember(Name = "FileCount_music")]
        public long FileCount_music { get; set; }
        [DataMember(Name = "FileSize_music")]
        public long FileSize_music { get; set; }
        [DataMember(Name = "FileCount_video")]
        public long FileCount_video { get; set; }
        [DataMember(Name = "FileSize_video")]
        public long FileSize_video { get; set; }
        [DataMember(Name = "FileCount_doc")]
        public long FileCount_doc { get; set; }
        [DataMember(Name = "FileSize_doc")]
        public long FileSize_doc { get; set; }
        [DataMember(Name = "FileCount_game")]
        public long FileCount_game { get; set; }
        [DataMember(Name = "FileSize_game")]
        public long FileSize_game { get; set; }
        [DataMember(Name = "FileCount_photo")]
        public long FileCount_photo { get; set; }
        [DataMember(Name = "FileSize_photo")]
        public long FileSize_photo { get; set; }
        [DataMember(Name = "FileCount_archive")]
        public long FileCount_archive { get; set; }
        [DataMember(Name = "FileSize_archive")]
        public long FileSize_archive { get; set; }
        [DataMember(Name = "FileCount_backup")]
        public long FileCount_backup { get; set; }
        [DataMember(Name = "FileSize_backup")]
        public long FileSize_backup { get; set; }
        [DataMember(Name = "FileCount_other")]
        public long FileCount_other { get; set; }
        [DataMember(Name = "FileSize_other")]
        public long FileSize_other { get; set; }
        public PayloadMonthlyReport() { }
    }

    [DataContract]
    public class PayloadSocialShare : Payload
    {
        /// <summary>
        /// Share and save records each hold one string and an item count, and differ only in the
        /// key name of the string.
        /// </summary>
        [DataMember(Name = "social_share")]
        public string Social_share { get; set; }
        [DataMember(Name = "item_count")]
        public long Item_count { get; set; }
        public PayloadSocialShare() { }
    }

    [DataContract]
    public class PayloadSocialSave : Payload
    {
        [DataMember(Name = "social_save")]
        public string Social_save { get; set; }
        [DataMember(Name = "item_count")]
        public long Item_count { get; set; }
        public PayloadSocialSave() { }
    }

    [DataContract]
    public class PayloadMobileBackup : Payload
    {
        /// <summary>
        /// Holds no members of its own; only activity_id and timestamp are written.
        /// </summary>
        public PayloadMobileBackup() { }
    }

    [DataContract]
    public class PayloadLED : Payload
    {
        /// <summary>
        /// LED and power records pair the device serial with a caller-supplied state string.
        /// </summary>
        [DataMember(Name = "serial_num")]
        public string Serial_num { get; set; }
        [DataMember(Name = "LED_state")]
        public string LED_state { get; set; }
        public PayloadLED() { }
    }

    [DataContract]
    public class PayloadPower : Payload
    {
        [DataMember(Name = "serial_num")]
        public string Serial_num { get; set; }
        [DataMember(Name = "power_state")]
        public string Power_state { get; set; }
        public PayloadPower() { }
    }

    [DataContract]
    public class PayloadThumbnail : Payload
    {
        [DataMember(Name = "serial_num")]
        public string Serial_num { get; set; }
        /// <summary>
        /// Thumbnail is a long number, not image data.
        /// </summary>
        [DataMember(Name = "thumbnail")]
        public long Thumbnail { get; set; }
        public PayloadThumbnail() { }
    }

    [DataContract]
    public class PayloadSmartCopyCreate : Payload
    {
        /// <summary>
        /// Has the same uuid, serial, type and NAS strings and the same seven content flags as
        /// PayloadBackupCreate, but no device, cloud or schedule members.
        /// </summary>
        [DataMember(Name = "serial_num")]
        public string Serial_num { get; set; }
        [DataMember(Name = "smartcopy_uuid")]
        public string Smartcopy_uuid { get; set; }

        [DataMember(Name = "smartcopy_type")]
        public string Smartcopy_type { get; set; }
        [DataMember(Name = "smartcopy_NAS")]
        public string Smartcopy_NAS { get; set; }

        [DataMember(Name = "smartcopy_def")]
        public bool Smartcopy_def { get; set; }
        [DataMember(Name = "smartcopy_per")]
        public bool Smartcopy_per { get; set; }
        [DataMember(Name = "smartcopy_doc")]
        public bool Smartcopy_doc { get; set; }
        [DataMember(Name = "smartcopy_music")]
        public bool Smartcopy_music { get; set; }
        [DataMember(Name = "smartcopy_pic")]
        public bool Smartcopy_pic { get; set; }
        [DataMember(Name = "smartcopy_vid")]
        public bool Smartcopy_vid { get; set; }
        [DataMember(Name = "smartcopy_custom")]
        public bool Smartcopy_custom { get; set; }
        public PayloadSmartCopyCreate() { }
    }

    [DataContract]
    public class PayloadSmartCopyDelete : Payload
    {
        /// <summary>
        /// Delete and daily records identify the job only by smartcopy_uuid; the daily record adds
        /// a file count and a file size.
        /// </summary>
        [DataMember(Name = "smartcopy_uuid")]
        public string Smartcopy_uuid { get; set; }
        public PayloadSmartCopyDelete() { }
    }

    [DataContract]
    public class PayloadSmartCopyDaily : Payload
    {
        [DataMember(Name = "smartcopy_uuid")]
        public string Smartcopy_uuid { get; set; }
        [DataMember(Name = "smartcopy_FileCount")]
        public long Smartcopy_FileCount { get; set; }
        [DataMember(Name = "smartcopy_FileSize")]
        public long Smartcopy_FileSize { get; set; }
        public PayloadSmartCopyDaily() { }
    }
}
