/*
 * Holds usage counters for a cloud client as data-contract records: sync plans, share and save
 * counts, restore totals, protect plans, and a CloudUserData report tied to an account. Each
 * counter class calls Reset from its constructor, so a new object starts with zeros, empty strings
 * and empty lists rather than nulls. Update methods add the given deltas to the stored totals
 * rather than replace them. SyncInfo and ProtectInfo keep per-plan lists keyed by uuid, where an
 * update either merges into the first entry with that uuid or appends a new one.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using UserDataCollection.HttpHelper;

namespace UserDataCollection
{
    [DataContract]
    public class SyncPlan
    {
        public SyncPlan()
        {
            Reset();
        }

        [DataMember(Name = "uuid")]
        public string Uuid { get; set; }

        [DataMember(Name = "renamed")]
        public string Renamed { get; set; }

		[DataMember(Name = "target_type")]
		public string TargetType { get; set; }

        /// <summary>
        /// Running total that SyncInfo.UpdatePlanInfo adds to each time the same uuid is reported
        /// again.
        /// </summary>
        [DataMember(Name = "sync_times")]
        public long SyncTimes { get; set; }

        public void Reset()
        {
            Uuid = "";
            Renamed = "";
            TargetType = "";
            SyncTimes = 0;
        }
    }

    [DataContract]
    public class SyncInfo
    {
        [DataMember(Name = "sync_now_pressed")]
        public long SyncNowPressed { get; set; }

        [DataMember(Name = "uncompleted_plans")]
        public long UncompletePlans { get; set; }

        [DataMember(Name = "sync_plan_settings")]
        public List<SyncPlan> SyncPlans { get; set; }

        public SyncInfo()
        {
            Reset();
        }

        public void Reset()
        {
            SyncNowPressed = 0;
            UncompletePlans = 0;
            SyncPlans = new List<SyncPlan>();
        }

        /// <summary>
        /// Both arguments are deltas, so passing 0 leaves a counter unchanged; for example,
        /// SyncNowPressed 3 with UpdateSyncTimes(1, 0) becomes 4.
        /// </summary>
        public void UpdateSyncTimes(long syncNow, long uncomplete)
        {
            SyncNowPressed += syncNow;
            UncompletePlans += uncomplete;
        }

        /// <summary>
        /// Only the first plan with a matching uuid is removed, and an unknown uuid changes
        /// nothing. The break is required because removing from a List inside its foreach would
        /// throw on the next iteration.
        /// </summary>
        public void RemovePlan(string uuid)
        {
            foreach (var plan in SyncPlans)
            {
                if (plan.Uuid == uuid)
                {
                    SyncPlans.Remove(plan);
                    break;
                }
            }
        }

		/// <summary>
		/// Merges by uuid. Renamed is stored as the lowercase text "true" or "false", and an
		/// existing plan's SyncTimes grows by times, so a plan at 2 updated with 3 reaches 5. An
		/// empty targetType keeps the old target on an existing plan, but a new plan stores it as
		/// given, even when empty.
		/// </summary>
		public void UpdatePlanInfo(string uuid, long times, bool renamed, string targetType = "")
        {
			// SyncPlans has a public setter, so it may be null here even though Reset sets it to
			// an empty list.
			if (SyncPlans == null)
			{
				SyncPlans = new List<SyncPlan>();
			}

            bool needAddNew = true;

            foreach (var dict in SyncPlans)
            {
                if (dict.Uuid == uuid)
                {
                    needAddNew = false;
					dict.Renamed = renamed.ToString().ToLower();
					if (!string.IsNullOrEmpty(targetType))
					{
						dict.TargetType = targetType;
					}
                    dict.SyncTimes += times;
                    break;
                }
            }

            // No plan matched, so the uuid is appended, with times as its first count.
            if (needAddNew)
            {
                SyncPlan plan = new SyncPlan();
                plan.Uuid = uuid;
                plan.Renamed = renamed.ToString().ToLower();
                plan.TargetType = targetType;
                plan.SyncTimes = times;

                SyncPlans.Add(plan);
            }
        }
    }

    [DataContract]
    public class ShareInfo
    {
        [DataMember(Name = "share_facebook")]
        public long ShareFacebook { get; set; }

        [DataMember(Name = "share_flickr")]
        public long ShareFlickr { get; set; }

		[DataMember(Name = "share_youtube")]
		public long ShareYoutube { get; set; }

        public ShareInfo()
        {
            Reset();
        }

        public void Reset()
        {
            ShareFacebook = 0;
            ShareFlickr = 0;
            ShareYoutube = 0;
        }
    };

    [DataContract]
    public class SaveInfo
    {
        [DataMember(Name = "save_facebook")]
        public long SaveFacebook { get; set; }

        [DataMember(Name = "save_flickr")]
        public long SaveFlickr { get; set; }

        public SaveInfo()
        {
            Reset();
        }

        public void Reset()
        {
            SaveFacebook = 0;
            SaveFlickr = 0;
        }
    };

    [DataContract]
    public class SocialInfo
    {
        public SocialInfo()
        {
            Reset();
        }

        [DataMember(Name = "save")]
        public SaveInfo saveData { get; set; }

        [DataMember(Name = "share")]
        public ShareInfo shareData { get; set; }

        public void Reset()
        {
            saveData = new SaveInfo();
            shareData = new ShareInfo();
        }

        /// <summary>
        /// Each count is added to the running share totals; the nested objects come from Reset, and
        /// Reset replaces them with fresh zeroed instances.
        /// </summary>
        public void UpdateShareInfo(long facebookCount, long flickrCount, long youtubeCount)
        {
            shareData.ShareFacebook += facebookCount;
            shareData.ShareFlickr += flickrCount;
			shareData.ShareYoutube += youtubeCount;
        }

        public void UpdateSaveInfo(long facebookCount, long flickrCount)
        {
            saveData.SaveFacebook += facebookCount;
            saveData.SaveFlickr += flickrCount;
        }
    }

    [DataContract]
    public class RestoreInfo
    {
        public RestoreInfo()
        {
            Reset();
        }

        [DataMember(Name = "restore_times")]
        public long RestoreTimes { get; set; }

        [DataMember(Name = "restore_file_count")]
        public long RestoreFileCount { get; set; }

        [DataMember(Name = "restore_file_size")]
        public long RestoreFileSize { get; set; }

        /// <summary>
        /// All three values are added, so one restore of 5 files totalling 100 bytes is reported as
        /// (1, 5, 100).
        /// </summary>
        public void UpdateRestoreInfo(long times, long count, long fileSize)
        {
            RestoreTimes += times;
            RestoreFileCount += count;
            RestoreFileSize += fileSize;
        }

        public void Reset()
        {
            RestoreTimes = 0;
            RestoreFileCount = 0;
            RestoreFileSize = 0;
        }
    }

	[DataContract]
	public class PlanInfo
	{
		public PlanInfo()
		{
			Reset();
		}

        /// <summary>
        /// The Order values serialize uuid, target_type and schedule ahead of backup_times.
        /// </summary>
        [DataMember(Name = "uuid", Order = 1)]
        public string Uuid { get; set; }

        [DataMember(Name = "target_type", Order = 2)]
        public string TargetType { get; set; }

        [DataMember(Name = "schedule", Order = 3)]
        public string Schedule { get; set; }

        [DataMember(Name = "backup_times", Order = 20)]
        public long BackupTimes { get; set; }

        public void Reset()
        {
            Uuid = "";
            TargetType = "";
            Schedule = "";
            BackupTimes = 0;
        }
	}

	[DataContract]
	public class ProtectInfo
	{
        [DataMember(Name = "backup_now_pressed")]
        public long BackupNowPressed { get; set; }

		[DataMember(Name = "protect_plan_settings")]
		public List<PlanInfo> ProtectPlans { get; set; }

		public ProtectInfo()
		{
			Reset();
		}

		public void Reset()
		{
            BackupNowPressed = 0;
            ProtectPlans = new List<PlanInfo>();
		}

        /// <summary>
        /// Counts one press per call, with no amount argument, unlike the other update methods.
        /// </summary>
        public void AddBackupTimes()
        {
            BackupNowPressed += 1;
        }

        public void RemovePlan(string uuid)
        {
            foreach (var plan in ProtectPlans)
            {
                if (plan.Uuid == uuid)
                {
                    ProtectPlans.Remove(plan);
                    break;
                }
            }
        }

		/// <summary>
		/// Same uuid merge as SyncInfo.UpdatePlanInfo, except that BackupTimes is added and empty
		/// targetType or schedule arguments leave the stored values untouched on an existing plan.
		/// </summary>
		public void UpdatePlanInfo(string uuid, long backuptimes, string targetType = "", string schedule = "")
		{
			if (ProtectPlans == null)
			{
				ProtectPlans = new List<PlanInfo>();
			}

			bool needAddNew = true;

			foreach (PlanInfo plan in ProtectPlans)
			{
				if (plan.Uuid == uuid)
				{
					needAddNew = false;
					plan.BackupTimes += backuptimes;
					if(!string.IsNullOrEmpty(targetType))
					{
						plan.TargetType = targetType;
					}
					// An empty schedule leaves the loop before the assignment, so the plan keeps
					// its earlier schedule.
					if(string.IsNullOrEmpty(schedule))
					{
						break;
					}
                    plan.Schedule = schedule;
					break;
				}
			}

			if (needAddNew)
			{
				PlanInfo plan = new PlanInfo();

				plan.Uuid = uuid;
				plan.BackupTimes = backuptimes;
				plan.TargetType = targetType;
                plan.Schedule = schedule;

				ProtectPlans.Add(plan);
			}
		}
	}

    [DataContract]
    public class CloudUserData : UserData
    {
        [DataMember(Name = "account")]
        public string CloudAccount { get; private set; }

        [DataMember(Name = "upload_size")]
        public long UploadSize { get; set; }

        /// <summary>
        /// The JsonProperty names on the parameters let Json.NET fill the constructor from the
        /// "uniqueid" and "account" fields, because CloudAccount has a private setter.
        /// </summary>
        public CloudUserData([JsonProperty(PropertyName = "uniqueid")]string uniqueid,
                              [JsonProperty(PropertyName = "account")]string userAccount)
            : base(uniqueid)
        {
            CloudAccount = userAccount;
        }

        public override ReportType ReportType
        {
            get { return ReportType.CloudUserData; }
        }

        /// <summary>
        /// Reports are matched by account name with ordinal string equality, not by the unique id
        /// passed to the base class.
        /// </summary>
        public override bool MatchIdentifier(string identifier)
        {
            return identifier == this.CloudAccount;
        }

        /// <summary>
        /// The name depends only on the report type, so every CloudUserData instance saves to the
        /// same file name.
        /// </summary>
        public override string SavingFilename
        {
            get { return ReportType.ToString() + JsonHelper.JsonFileNameExtension; }
        }
    }
};
