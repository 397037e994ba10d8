/*
 * Holds the application-level usage report: OS partition capacity and used space, a launch
 * counter, per-feature launch counts and four nested sections, all written under their DataMember
 * names. The constructor creates the dictionary and all four nested objects, so callers can update
 * them at once without null checks. AddFeatureLaunchTime is how per-feature counts build up. The
 * file name is the report type's name plus the helper's extension, so there is one file per report
 * type.
 */
using System;
using System.Collections.Generic;

using System.Runtime.Serialization;

using Newtonsoft.Json;
using UserDataCollection.HttpHelper;

namespace UserDataCollection
{
    [DataContract]
    public class ApplicationUserData : UserData
    {
        public override ReportType ReportType { get { return ReportType.ApplicationUserData; } }

        [DataMember(Name = "os_partition_capacity")]
        public long OsCapacity { get; set; }

        [DataMember(Name = "os_partition_used_space")]
        public long OsUsedSpace { get; set; }

        [DataMember(Name = "app_launch_times")]
        public int LaunchedTimes { get; set; }

        [DataMember(Name = "feature_launch_times")]
        public Dictionary<string, int> FeatureLaunchTimes { get; set; }

        /// <summary>
        /// Order values 20 to 23 place the four nested sections after the members that have no
        /// Order.
        /// </summary>
        [DataMember(Name = "protect", Order = 20)]
        public ProtectInfo ProtectData { get; set; }

        [DataMember(Name = "restore", Order = 21)]
        public RestoreInfo RestoreData { get; set; }

        [DataMember(Name = "social", Order = 22)]
        public SocialInfo SocialData { get; set; }

        [DataMember(Name = "sync", Order = 23)]
        public SyncInfo SyncData { get; set; }

        public ApplicationUserData([JsonProperty(PropertyName = "type")] ReportType reportType, [JsonProperty(PropertyName = "uniqueid")] string uniqueid)
            : base(uniqueid)
        {
            FeatureLaunchTimes = new Dictionary<string, int>();
            ProtectData = new ProtectInfo();
            RestoreData = new RestoreInfo();
            SocialData = new SocialInfo();
            SyncData = new SyncInfo();
        }

        /// <summary>
        /// Null or empty names are ignored, and other names are lowercased first, so calling with
        /// "Backup" and then "backup" leaves a single entry "backup" with count 2.
        /// </summary>
        public void AddFeatureLaunchTime(string feature)
        {
            if (string.IsNullOrEmpty(feature))
                return;

            feature = feature.ToLower();
            if (!this.FeatureLaunchTimes.ContainsKey(feature))
            {
                this.FeatureLaunchTimes.Add(feature, 1);
            }
            else
            {
                this.FeatureLaunchTimes[feature]++;
            }
        }

        /// <summary>
        /// The identifier argument is not consulted; the result depends only on ReportType, which
        /// this class fixes to ApplicationUserData.
        /// </summary>
        public override bool MatchIdentifier(string identifier)
        {
            return ReportType.ApplicationUserData == ReportType;
        }

        public override string SavingFilename
        {
            get
            {
                return ReportType + JsonHelper.JsonFileNameExtension;
            }
        }
    }
}
