/*
 * Data-contract shape of one file or folder entry; each DataMember's Name sets its JSON key, such
 * as "is_dir" or "mime_type".
 */
using System.Runtime.Serialization;


namespace NBWcfRestLib.Files
{
    [DataContract]
    public class MetadataInfo
    {
        /// <summary>
        /// Serialized as "size", separate from FileSize under "bytes"; both are longs.
        /// </summary>
        [DataMember(Name = "size")]
        public long SizeNumber { get; set; }

        /* These members are exposed to user. */
        [DataMember(Name = "thumb_exists")]
        public bool IsThumbExist { get; set; }

        [DataMember(Name = "bytes")]
        public long FileSize { get; set; }

        [DataMember(Name = "modified")]
        public string ModifiedTime { get; set; }

        [DataMember(Name = "path")]
        public string RelativePath { get; set; }

        [DataMember(Name = "is_dir")]
        public bool IsDir { get; set; }

        [DataMember(Name = "icon")]
        public string IconName { get; set; }

        [DataMember(Name = "device_id")]
        public string DeviceID { get; set; }

        /* This member is for internal use, will not store to JSON file. */
        public string RealPath { get; set; }

        [DataMember(Name = "rev")]
        public long Revision { get; set; }

        [DataMember(Name = "mime_type")]
        public string MimeType { get; set; }

        /// <summary>
        /// Child entries of the same type, so a folder entry can carry its listing, including
        /// nested folders.
        /// </summary>
        [DataMember(Name = "contents")]
        public MetadataInfo[] Contents { get; set; }
    }
}
