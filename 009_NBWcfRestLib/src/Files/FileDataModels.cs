/*
 * Holds the shapes used by file operations. One is a data contract carrying an upload id, an
 * offset and an expiry string under snake_case serialized names. The other is a parameter class
 * that reads from_path and to_path from the query string and validates them together with the
 * device id.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.Serialization;
using NBNetworkLib;

namespace NBWcfRestLib.Files
{
    [DataContract]
    public class ChunkUploadInfo
    {
        [DataMember(Name = "upload_id")]
        public string UploadID { get; set; }

        [DataMember(Name = "offset")]
        public long Offset { get; set; }

        [DataMember(Name = "expires")]
        public string ExpireTime { get; set; }
    }

    #region FileOpParams and its subclasses

    internal class TwoPathOpParams : FileOpParams
    {
        public const string FromPathKey = "from_path";
        public const string ToPathKey = "to_path";
        
        public string FromPath { get; private set; }
        public string ToPath { get; private set; }       

        public TwoPathOpParams(string basePath, NameValueCollection requestQueryParams, Stream requestBody = null)
            : base(basePath, requestQueryParams, requestBody)
        {
            // A missing key leaves the path null. Trim removes characters of InvalidFileNameChars
            // only from the two ends of the value, and characters inside the value are kept.
            FromPath = OptionalParam(FromPathKey);
            if (FromPath != null)
            {
                FromPath = FromPath.Trim(InvalidFileNameChars);
            }

            ToPath = OptionalParam(ToPathKey);
            if (ToPath != null)
            {
                ToPath = ToPath.Trim(InvalidFileNameChars);
            }
        }

        protected override bool IsValid
        {
            get
            {
                // All three values must pass. A single failing name makes the whole parameter set
                // invalid.
                if (!UtilityFunctions.IsValidPathName(DeviceID)
                    || !UtilityFunctions.IsValidPathName(FromPath)
                    || !UtilityFunctions.IsValidPathName(ToPath))
                {
                    return false;
                }

                return true;
            }
        }
    }
    #endregion        
}
