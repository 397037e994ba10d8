/*
 * Base for saved reports: fixed client and OS descriptors, a log timestamp, and a checksum that
 * ties the unique id to that timestamp. Subclasses supply ReportType, a file name and a matching
 * rule, and JsonData serializes the current state. GenerateANewChecksum rewrites the timestamp
 * before hashing. It must therefore run after any other change to the timestamp and before
 * JsonData is read, or log_ts and checksum will not correspond.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Reflection;

using Utilities;
using UserDataCollection.HttpHelper;
using Utilities.Encrypt;
using Newtonsoft.Json;

namespace UserDataCollection
{
    [DataContract]
    public abstract class UserData
    {
        private const string RequestSecretKey = @"REQUEST_SECRET_KEY";
        /// <summary>
        /// Static, so every instance in the process shares one counter; it cycles through 1 to 59.
        /// </summary>
        private static int _iCount = 1;
        private DateTime timeStamp = DateTime.UtcNow;

        /// <summary>
        /// StringEnumConverter writes the enum member's name, such as DeviceUserData, instead of
        /// its number.
        /// </summary>
        [DataMember(Name = "type", IsRequired = true)]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public abstract ReportType ReportType { get; }

        [DataMember(Name = "version")]
        public string Version { get { return "2.0"; } private set { } }

        [DataMember(Name = "log_ts", IsRequired = true)]
        public string TimeStamp
        {
            get
            {
                return timeStamp.ToString("s");
            }
            // A value that cannot be parsed falls back to the current UTC time instead of failing
            // deserialization.
            private set
            {
                DateTime time;
                if (DateTime.TryParse(value, out time))
                {
                    timeStamp = time;
                }
                else
                {
                    timeStamp = DateTime.UtcNow;
                }
            }
        }

        [DataMember(Name = "client", IsRequired = true)]
        public string ClientName { get { return "Dalvetia Dashboard"; } private set { } }

        [DataMember(Name = "country", IsRequired = true)]
        public string SystemRegion { get { return RegionInfo.CurrentRegion.ToString(); } private set { } }

        private string checkSum;
        /// <summary>
        /// Stays null until GenerateANewChecksum assigns it or deserialization supplies it.
        /// </summary>
        [DataMember(Name = "checksum", IsRequired = true)]
        public string CheckSum {
            get
            {
                return checkSum;
            }
            private set
            {
                checkSum = value;
            }
        }

        [DataMember(Name = "client_version")]
        public string ClientVersion {
            get
            {
                string version = UtilityFunctions.GetCurrentVersionFromReg();
                if (string.IsNullOrEmpty(version))
                {
                    version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                }
                return version;
            }

            private set { }
        }

        [DataMember(Name = "uniqueid")]
        public string UniqueID { get; set; }

        [DataMember(Name = "os")]
        public string OS { get { return "Windows"; } private set { } }

        [DataMember(Name = "os_version")]
        public string OSVersion { get { return UtilityFunctions.GetKernel32DllVersion(); } private set { } }

        private UserData() { }

        public UserData([JsonProperty(PropertyName = "uniqueid")] string uniqueid)
            : this()
        {
            this.UniqueID = uniqueid;
        }

        public string JsonData
        {
            get
            {
                return JsonHelper.Serialize(this);
            }
        }

        public string GenerateANewChecksum()
        {
            if (_iCount == 60)
            {
                _iCount = 1;
            }
            // Trace: the first call adds 1 second and leaves the counter at 2; the call that finds
            // 60 resets it to 1 first, so offsets run 1 to 59. Within one cycle each timestamp is
            // at least one second after the previous one, so the "s" strings differ.
            timeStamp = DateTime.UtcNow + TimeSpan.FromSeconds(_iCount);
            _iCount++;
            // The input is the constant, the uppercased unique id and the uppercased
            // yyyy-MM-ddTHH:mm:ss timestamp, joined by "|" and hashed to MD5; UniqueID must not be
            // null, because ToUpper is called on it.
            string sToEncode = string.Format("{0}|{1}|{2}", RequestSecretKey, UniqueID.ToUpper(), timeStamp.ToString("s").ToUpper());
            CheckSum = EncryptHelper.EncodeString2MD5(sToEncode);
            return CheckSum;
        }

        public abstract bool MatchIdentifier(string identifier);

        public abstract string SavingFilename { get; }
    }
}
