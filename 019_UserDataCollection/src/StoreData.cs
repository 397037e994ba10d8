/*
 * Keeps pending usage records as JSON files in a fixed folder under the user's roaming application
 * data. There is one file per record kind, plus single-record files per device serial and per
 * share. Each record kind has a wrapper class that holds a list under the JSON name payload, an
 * Add method and a Load method. Add calls Load to take what the file holds, appends the new
 * records and writes the combined list back. Load reads the file and then deletes it, so a Load
 * outside Add hands the records to the caller and empties that store. Reads and writes go through
 * JsonHelper, most failures are logged through Loger instead of thrown, and the folder is created
 * on demand by udcPath.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using UserDataCollection.HttpHelper;
using Utilities.Log;
using Utilities;

namespace UserDataCollection
{
    /// <summary>
    /// All methods and the property are static, and each file path here is udcPath joined with
    /// either a name constant or a name built from a payload field.
    /// </summary>
    public class StoreData
    {
        /// <summary>
        /// Relative folder of four nested levels that udcPath appends to the expanded roaming
        /// application-data path.
        /// </summary>
        private const string UDC_PATH = @"Dalvetia\Dalvetia Dashboard 2.0\Files\udc";
        /// <summary>
        /// Each list file name is used by exactly one Add/Load pair. Renaming one leaves any file
        /// already written under the old name unread, because that kind's Load looks only at the
        /// current name.
        /// </summary>
        private const string CLIENT_INFO = @"ClientInfo.json";
        private const string DEVICE_INFO = @"DeviceInfo.json";
        /// <summary>
        /// File name for the device-connection list handled by AddDeviceConnected and
        /// LoadDeviceConnected.
        /// </summary>
        private const string DEVICELOST_HEARTBEAT = @"DeviceConnect.json";
        private const string BACKUP_CRREATE = @"BackupCreate.json";
        private const string BACKUP_DELETE = @"BackupDelete.json";
        private const string BACKUP_RUN = @"BackupRun.json";
        private const string RESTORE = @"Restore.json";
        private const string RATING = @"Rating.json";
        private const string OPERATERATING = @"OperateRating.json";
        private const string DRIVE_TEST = @"DriveTest.json";
        private const string MONTHLY_REPROT = @"MonthlyReport.json";
        private const string SOCIAL_SHARE = @"SocialShare.json";
        private const string SOCIAL_SAVE = @"SocialSave.json";
        private const string MOBILE_BACKUP = @"MobileBackup.json";
        private const string LED = @"LED.json";
        private const string POWER = @"Power.json";
        private const string THUMBNAIL = @"Thumbnail.json";
        private const string SMARTCOPYCREATE = @"SmartCopyCreate.json";
        private const string SMARTCOPYDELETE = @"SmartCopyDelete.json";
        private const string SMARTCOPYDAILY = @"SmartCopyDaily.json";

        /// <summary>
        /// Wraps the client-info list so it is stored as a JSON object whose single member is
        /// payload. Every record kind below follows this one-member pattern.
        /// </summary>
        [DataContract]
        public class CollectedClientInfo
        {
            /// <summary>
            /// Name maps the property payloadData to the JSON key payload. With a single member,
            /// Order only pins its position if more members are added later.
            /// </summary>
            [DataMember(Name = "payload", Order = 1)]
            public List<PayloadClientInfo> payloadData { get; set; }
        }

        /// <summary>
        /// Used both for the accumulated device-info list and for the one-element files written by
        /// SaveDeviceInfo.
        /// </summary>
        [DataContract]
        public class CollectedDeviceInfo
        {
            [DataMember(Name = "payload", Order = 1)]
            public List<PayloadDeviceInfo> payloadData { get; set; }
        }

        /// <summary>
        /// SaveDeviceConnect writes this wrapper with exactly one element per device file, and
        /// AddDeviceConnected writes it with the accumulated list.
        /// </summary>
        [DataContract]
        public class CollectedDeviceConnected
        {
            [DataMember(Name = "payload", Order = 1)]
            public List<PayloadDeviceConnected> payloadData { get; set; }
        }

        /// <summary>
        /// Wrapper for backup-creation records, read and written only by AddBackupCreate and
        /// LoadBackupCreate.
        /// </summary>
        [DataContract]
        public class CollectedBackupCreate
        {
            [DataMember(Name = "payload", Order = 1)]
            public List<PayloadBackupCreate> payloadData { get; set; }
        }

        [DataContract]
        public class CollectedBackupDelete
        {
            [DataMember(Name = "payload", Order = 1)]
            public List<PayloadBackupDelete> payloadData { get; set; }
        }

        [DataContract]
        public class CollectedBackupRun
        {
            [DataMember(Name = "payload", Order = 1)]
            public List<PayloadBackupRun> payloadData { get; set; }
        }

        [DataContract]
        public class CollectedRestore
        {
            [DataMember(Name = "payload", Order = 1)]
            public List<PayloadRestore> payloadData { get; set; }
        }

        /// <summary>
        /// Wrapper for rating records. The list keeps insertion order across Add calls because
        /// stored entries always come before new ones.
        /// </summary>
        [DataContract]
        public class CollectedRating
        {
            [DataMember(Name = "payload", Order = 1)]
            public List<PayloadRating> payloadData { get; set; }
        }

        [DataContract]
        public class CollectedOperateRating
        {
            [DataMember(Name = "payload", Order = 1)]
            public List<PayloadOperateRating> payloadData { get; set; }
        }

        [DataContract]
        public class CollectedDriveTest
        {
            [DataMember(Name = "payload", Order = 1)]
            public List<PayloadDriveTest> payloadData { get; set; }
        }

        [DataContract]
        public class CollectedMonthlyReport
        {
            [DataMember(Name = "payload", Order = 1)]
            public List<PayloadMonthlyReport> payloadData { get; set; }
        }

        /// <summary>
        /// Written as a single-element file per share by SaveSocialShare, and as the accumulated
        /// list by AddSocialShare.
        /// </summary>
        [DataContract]
        public class CollectedSocialShare
        {
            [DataMember(Name = "payload", Order = 1)]
            public List<PayloadSocialShare> payloadData { get; set; }
        }

        /// <summary>
        /// Same dual use as the social-share wrapper: one-element files from SaveSocialSave and the
        /// accumulated list from AddSocialSave.
        /// </summary>
        [DataContract]
        public class CollectedSocialSave
        {
            [DataMember(Name = "payload", Order = 1)]
            public List<PayloadSocialSave> payloadData { get; set; }
        }

        [DataContract]
        public class CollectedMobileBackup
        {
            [DataMember(Name = "payload", Order = 1)]
            public List<PayloadMobileBackup> payloadData { get; set; }
        }

        [DataContract]
        public class CollectedLED
        {
            [DataMember(Name = "payload", Order = 1)]
            public List<PayloadLED> payloadData { get; set; }
        }

        [DataContract]
        public class CollectedPower
        {
            [DataMember(Name = "payload", Order = 1)]
            public List<PayloadPower> payloadData { get; set; }
        }

        [DataContract]
        public class CollectedThumbnail
        {
            [DataMember(Name = "payload", Order = 1)]
            public List<PayloadThumbnail> payloadData { get; set; }
        }

        [DataContract]
        public class CollectedSmartCopyCreate
        {
            [DataMember(Name = "payload", Order = 1)]
            public List<PayloadSmartCopyCreate> payloadData { get; set; }
        }

        [DataContract]
        public class CollectedSmartCopyDelete
        {
            [DataMember(Name = "payload", Order = 1)]
            public List<PayloadSmartCopyDelete> payloadData { get; set; }
        }

        [DataContract]
        public class CollectedSmartCopyDaily
        {
            [DataMember(Name = "payload", Order = 1)]
            public List<PayloadSmartCopyDaily> payloadData { get; set; }
        }


        /// <summary>
        /// Recomputed on every read, so callers never have to create the folder first. Add methods
        /// read it twice, once inside their Load call and once for the write, so the lookup and
        /// existence check repeat on each call.
        /// </summary>
        public static string udcPath
        {
            get
            {
                const string APPDATAROOT = @"%appdata%";
                // ExpandEnvironmentVariables replaces the token with the variable's value. An
                // undefined variable leaves the text unchanged, so the result is not empty in that
                // case.
                string sAppDataRoot = Environment.ExpandEnvironmentVariables(APPDATAROOT);
                // Guards only against a null or empty expansion; in that case the value is
                // returned as it is and no folder is created.
                if (!string.IsNullOrEmpty(sAppDataRoot))
                {
                    sAppDataRoot = Path.Combine(sAppDataRoot, UDC_PATH);
                    if (!Directory.Exists(sAppDataRoot))
                    {
                        // CreateDirectory builds every missing level in one call, so a fresh
                        // profile gets the whole chain. An exception here, such as denied access,
                        // is not caught inside the property.
                        Directory.CreateDirectory(sAppDataRoot);
                    }
                }
                // The full folder path, used as the parent of every file this class reads, writes
                // or deletes.
                return sAppDataRoot;
            }
        }

        /// <summary>
        /// Takes the current list through LoadClientInfo, which deletes the file, then writes the
        /// old and new entries back together. Example: 3 stored records and 2 new ones leave a file
        /// holding 5, with the stored ones first. A null addinfo makes AddRange throw after the
        /// file is already gone, and that exception is not caught here.
        /// </summary>
        public static void AddClientInfo(List<PayloadClientInfo> addinfo)
        {
            CollectedClientInfo info = new CollectedClientInfo();
            // Must run before the write: LoadClientInfo deletes the file, so loading afterwards
            // would erase the records just written.
            info.payloadData = LoadClientInfo();
            // Null comes back when there was no file, the read failed, or the parsed object held
            // no list; each case starts a fresh list.
            if (null == info.payloadData)
            {
                info.payloadData = new List<PayloadClientInfo>();
            }
            info.payloadData.AddRange(addinfo);

            // Only path building and the write are guarded. If the write fails, the message is
            // logged, and the records taken from the deleted file are not stored again either.
            try
            {
                string filepath = Path.Combine(udcPath, CLIENT_INFO);
                JsonHelper.WriteToFile(info, filepath);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Returns the stored client-info list and removes its file, so each stored record is
        /// handed out once. Returns null for a missing file and for an unreadable one, and the
        /// caller cannot tell these apart.
        /// </summary>
        public static List<PayloadClientInfo> LoadClientInfo()
        {
            CollectedClientInfo info = null;
            // Computed outside the try, so an exception from udcPath reaches the caller.
            string filepath = Path.Combine(udcPath, CLIENT_INFO);
            try
            {
                if (File.Exists(filepath))
                {
                    // Any exception from reading or parsing is caught below and leaves info null.
                    info = JsonHelper.ReadFromFile<CollectedClientInfo>(filepath);
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
            // Runs whether or not the read succeeded, so an unreadable file is removed as well and
            // is not tried again later. File.Delete sits outside the try, so a delete failure
            // propagates to the caller and through AddClientInfo.
            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            // payloadData may itself be null if the parsed object lacked the list; the Add methods
            // treat that the same as a missing file.
            if (null != info)
            {
                return info.payloadData;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Writes one device-info record to its own file named after the record's serial number, so
        /// a second call for the same serial targets the same file name. No loader in this class
        /// reads these files. Everything runs inside the try, so even a null addinfo only produces
        /// a log line.
        /// </summary>
        public static void SaveDeviceInfo(PayloadDeviceInfo addinfo)
        {
            try
            {
                CollectedDeviceInfo info = new CollectedDeviceInfo();
                info.payloadData = new List<PayloadDeviceInfo>();
                info.payloadData.Add(addinfo);

                // Example: serial ABC123 gives ABC123.dasinfo in the storage folder. A null serial
                // gives .dasinfo, because string.Format writes null as empty text.
                string strIn = string.Format("{0}.dasinfo", addinfo.Serial_num);
				string filepath = Path.Combine(udcPath, strIn);
                JsonHelper.WriteToFile(info, filepath);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Same take-merge-rewrite cycle as AddClientInfo, applied to the shared device-info list.
        /// The per-serial files from SaveDeviceInfo are not involved.
        /// </summary>
        public static void AddDeviceInfo(List<PayloadDeviceInfo> addinfo)
        {
            CollectedDeviceInfo info = new CollectedDeviceInfo();
            // Example: 1 stored device plus an addinfo of 2 writes a list of 3.
            info.payloadData = LoadDeviceInfo();
            if (null == info.payloadData)
            {
                info.payloadData = new List<PayloadDeviceInfo>();
            }
            info.payloadData.AddRange(addinfo);

            try
            {
                string filepath = Path.Combine(udcPath, DEVICE_INFO);
                JsonHelper.WriteToFile(info, filepath);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Reads and deletes only the shared device-info file; the per-serial files written by
        /// SaveDeviceInfo stay in place.
        /// </summary>
        public static List<PayloadDeviceInfo> LoadDeviceInfo()
        {
            CollectedDeviceInfo info = null;
            string filepath = Path.Combine(udcPath, DEVICE_INFO);
            try
            {
                if (File.Exists(filepath))
                {
                    info = JsonHelper.ReadFromFile<CollectedDeviceInfo>(filepath);
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }

            // Deletes even after a parse failure, so a damaged file does not keep later Add calls
            // from writing a fresh list.
            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            if (null != info)
            {
                return info.payloadData;
            }
            else
            {
                return null;
            }
        }
        
        /// <summary>
        /// Writes a single device-connection record to a file named by the serial with the
        /// .dasconnect extension, so each serial maps to one name. Failures, including a null
        /// record, are caught and logged.
        /// </summary>
        public static void SaveDeviceConnect(PayloadDeviceConnected addinfo)
        {
            try
            {
                CollectedDeviceConnected info = new CollectedDeviceConnected();
                info.payloadData = new List<PayloadDeviceConnected>();
                info.payloadData.Add(addinfo);

                // Example: serial XY9 gives XY9.dasconnect.
                string strIn = string.Format("{0}.dasconnect", addinfo.Serial_num);
                string filepath = Path.Combine(udcPath, strIn);
                JsonHelper.WriteToFile(info, filepath);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Accumulates device-connection records by loading (and thereby deleting) the current list
        /// and writing it back with addinfo appended. No duplicates are removed, so adding the same
        /// record twice stores it twice.
        /// </summary>
        public static void AddDeviceConnected(List<PayloadDeviceConnected> addinfo)
        {
            CollectedDeviceConnected info = new CollectedDeviceConnected();
            info.payloadData = LoadDeviceConnected();
            if (null == info.payloadData)
            {
                info.payloadData = new List<PayloadDeviceConnected>();
            }
            info.payloadData.AddRange(addinfo);

            try
            {
                string filepath = Path.Combine(udcPath, DEVICELOST_HEARTBEAT);
                JsonHelper.WriteToFile(info, filepath);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// The file is deleted after the read attempt, so two calls in a row return the list and
        /// then null.
        /// </summary>
        public static List<PayloadDeviceConnected> LoadDeviceConnected()
        {
            CollectedDeviceConnected info = null;
            string filepath = Path.Combine(udcPath, DEVICELOST_HEARTBEAT);
            try
            {
                if (File.Exists(filepath))
                {
                    info = JsonHelper.ReadFromFile<CollectedDeviceConnected>(filepath);
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }

            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            if (null != info)
            {
                return info.payloadData;
            }
            else
            {
                return null;
            }
        }

        
        /// <summary>
        /// Appends backup-creation records in order, stored entries first: stored [a, b] plus [c]
        /// writes [a, b, c].
        /// </summary>
        public static void AddBackupCreate(List<PayloadBackupCreate> addinfo)
        {
            CollectedBackupCreate info = new CollectedBackupCreate();
            info.payloadData = LoadBackupCreate();
            if (null == info.payloadData)
            {
                info.payloadData = new List<PayloadBackupCreate>();
            }
            info.payloadData.AddRange(addinfo);

            try
            {
                string filepath = Path.Combine(udcPath, BACKUP_CRREATE);
                JsonHelper.WriteToFile(info, filepath);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Null means nothing readable was found, not an empty list, so callers must check for null
        /// before iterating.
        /// </summary>
        public static List<PayloadBackupCreate> LoadBackupCreate()
        {
            CollectedBackupCreate info = null;
            string filepath = Path.Combine(udcPath, BACKUP_CRREATE);
            try
            {
                if (File.Exists(filepath))
                {
                    info = JsonHelper.ReadFromFile<CollectedBackupCreate>(filepath);
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }

            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            if (null != info)
            {
                return info.payloadData;
            }
            else
            {
                return null;
            }
        }
        
        /// <summary>
        /// Appends backup-deletion records after LoadBackupDelete has removed the file. If the
        /// write then fails, the catch only logs it, and neither the earlier nor the new records
        /// remain on disk.
        /// </summary>
        public static void AddBackupDelete(List<PayloadBackupDelete> addinfo)
        {
            CollectedBackupDelete info = new CollectedBackupDelete();
            info.payloadData = LoadBackupDelete();
            if (null == info.payloadData)
            {
                info.payloadData = new List<PayloadBackupDelete>();
            }
            info.payloadData.AddRange(addinfo);

            try
            {
                string filepath = Path.Combine(udcPath, BACKUP_DELETE);
                JsonHelper.WriteToFile(info, filepath);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Returns the backup-deletion list and deletes its file whether or not the JSON could be
        /// parsed.
        /// </summary>
        public static List<PayloadBackupDelete> LoadBackupDelete()
        {
            CollectedBackupDelete info = null;
            string filepath = Path.Combine(udcPath, BACKUP_DELETE);
            try
            {
                if (File.Exists(filepath))
                {
                    info = JsonHelper.ReadFromFile<CollectedBackupDelete>(filepath);
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }

            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            if (null != info)
            {
                return info.payloadData;
            }
            else
            {
                return null;
            }
        }
        
        /// <summary>
        /// An empty addinfo still deletes and rewrites the file. A missing file then becomes one
        /// holding an empty payload list.
        /// </summary>
        public static void AddBackupRun(List<PayloadBackupRun> addinfo)
        {
            CollectedBackupRun info = new CollectedBackupRun();
            info.payloadData = LoadBackupRun();
            if (null == info.payloadData)
            {
                info.payloadData = new List<PayloadBackupRun>();
            }
            info.payloadData.AddRange(addinfo);

            try
            {
                string filepath = Path.Combine(udcPath, BACKUP_RUN);
                JsonHelper.WriteToFile(info, filepath);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Null is returned only when info stays null; any file that parsed returns whatever list
        /// it held.
        /// </summary>
        public static List<PayloadBackupRun> LoadBackupRun()
        {
            CollectedBackupRun info = null;
            string filepath = Path.Combine(udcPath, BACKUP_RUN);
            try
            {
                if (File.Exists(filepath))
                {
                    info = JsonHelper.ReadFromFile<CollectedBackupRun>(filepath);
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }

            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            if (null != info)
            {
                return info.payloadData;
            }
            else
            {
                return null;
            }
        }
      
        /// <summary>
        /// AddRange copies the elements of addinfo into the merged list; the caller's list object
        /// itself is not kept.
        /// </summary>
        public static void AddRestore(List<PayloadRestore> addinfo)
        {
            CollectedRestore info = new CollectedRestore();
            info.payloadData = LoadRestore();
            if (null == info.payloadData)
            {
                info.payloadData = new List<PayloadRestore>();
            }
            info.payloadData.AddRange(addinfo);

            try
            {
                string filepath = Path.Combine(udcPath, RESTORE);
                JsonHelper.WriteToFile(info, filepath);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Returns and removes the stored restore list. Calling it outside AddRestore empties the
        /// restore store for later Add calls.
        /// </summary>
        public static List<PayloadRestore> LoadRestore()
        {
            CollectedRestore info = null;
            string filepath = Path.Combine(udcPath, RESTORE);
            try
            {
                if (File.Exists(filepath))
                {
                    info = JsonHelper.ReadFromFile<CollectedRestore>(filepath);
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }

            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            if (null != info)
            {
                return info.payloadData;
            }
            else
            {
                return null;
            }
        }
        
        /// <summary>
        /// Because LoadRating deletes the file, a caller that runs LoadRating between two AddRating
        /// calls takes the first batch. The second call then starts a fresh file.
        /// </summary>
        public static void AddRating(List<PayloadRating> addinfo)
        {
            CollectedRating info = new CollectedRating();
            info.payloadData = LoadRating();
            if (null == info.payloadData)
            {
                info.payloadData = new List<PayloadRating>();
            }
            info.payloadData.AddRange(addinfo);

            try
            {
                string filepath = Path.Combine(udcPath, RATING);
                JsonHelper.WriteToFile(info, filepath);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Reads the rating list, deletes the file regardless of the read result, and returns the
        /// list or null.
        /// </summary>
        public static List<PayloadRating> LoadRating()
        {
            CollectedRating info = null;
            string filepath = Path.Combine(udcPath, RATING);
            try
            {
                if (File.Exists(filepath))
                {
                    info = JsonHelper.ReadFromFile<CollectedRating>(filepath);
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }

            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            if (null != info)
            {
                return info.payloadData;
            }
            else
            {
                return null;
            }
        }

      
        /// <summary>
        /// Same cycle for operate-rating records: with 4 stored and 1 added, the rewritten file
        /// holds 5.
        /// </summary>
        public static void AddOperateRating(List<PayloadOperateRating> addinfo)
        {
            CollectedOperateRating info = new CollectedOperateRating();
            info.payloadData = LoadOperateRating();
            if (null == info.payloadData)
            {
                info.payloadData = new List<PayloadOperateRating>();
            }
            info.payloadData.AddRange(addinfo);

            try
            {
                string filepath = Path.Combine(udcPath, OPERATERATING);
                JsonHelper.WriteToFile(info, filepath);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// A read failure is logged with the exception message only, and the file is still deleted
        /// before null is returned.
        /// </summary>
        public static List<PayloadOperateRating> LoadOperateRating()
        {
            CollectedOperateRating info = null;
            string filepath = Path.Combine(udcPath, OPERATERATING);
            try
            {
                if (File.Exists(filepath))
                {
                    info = JsonHelper.ReadFromFile<CollectedOperateRating>(filepath);
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }

            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            if (null != info)
            {
                return info.payloadData;
            }
            else
            {
                return null;
            }
        }
        
        /// <summary>
        /// Appends drive-test records. A null addinfo throws from AddRange outside the try, after
        /// the stored list has already been taken.
        /// </summary>
        public static void AddDriveTest(List<PayloadDriveTest> addinfo)
        {
            CollectedDriveTest info = new CollectedDriveTest();
            info.payloadData = LoadDriveTest();
            if (null == info.payloadData)
            {
                info.payloadData = new List<PayloadDriveTest>();
            }
            info.payloadData.AddRange(addinfo);

            try
            {
                string filepath = Path.Combine(udcPath, DRIVE_TEST);
                JsonHelper.WriteToFile(info, filepath);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Returns the drive-test list taken from its file, which no longer exists once this method
        /// returns normally.
        /// </summary>
        public static List<PayloadDriveTest> LoadDriveTest()
        {
            CollectedDriveTest info = null;
            string filepath = Path.Combine(udcPath, DRIVE_TEST);
            try
            {
                if (File.Exists(filepath))
                {
                    info = JsonHelper.ReadFromFile<CollectedDriveTest>(filepath);
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }

            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            if (null != info)
            {
                return info.payloadData;
            }
            else
            {
                return null;
            }
        }
        
        /// <summary>
        /// Appends monthly-report records to the list returned by LoadMonthlyReport and writes the
        /// result back to the same file name.
        /// </summary>
        public static void AddMonthlyReport(List<PayloadMonthlyReport> addinfo)
        {
            CollectedMonthlyReport info = new CollectedMonthlyReport();
            info.payloadData = LoadMonthlyReport();
            if (null == info.payloadData)
            {
                info.payloadData = new List<PayloadMonthlyReport>();
            }
            info.payloadData.AddRange(addinfo);

            try
            {
                string filepath = Path.Combine(udcPath, MONTHLY_REPROT);
                JsonHelper.WriteToFile(info, filepath);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Each successful call consumes the stored monthly-report list, so a second call with no
        /// Add in between returns null.
        /// </summary>
        public static List<PayloadMonthlyReport> LoadMonthlyReport()
        {
            CollectedMonthlyReport info = null;
            string filepath = Path.Combine(udcPath, MONTHLY_REPROT);
            try
            {
                if (File.Exists(filepath))
                {
                    info = JsonHelper.ReadFromFile<CollectedMonthlyReport>(filepath);
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }

            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            if (null != info)
            {
                return info.payloadData;
            }
            else
            {
                return null;
            }
        }
       
        /// <summary>
        /// Writes one social-share record to its own file. The name joins the record's Social_share
        /// value and UtilityFunctions.GetCurrentTimeStamp() with an underscore and ends in
        /// .socialshare. LoadSocialShare does not read these files.
        /// </summary>
        public static void SaveSocialShare(PayloadSocialShare addinfo)
        {
            try
            {
                CollectedSocialShare info = new CollectedSocialShare();
                info.payloadData = new List<PayloadSocialShare>();
                info.payloadData.Add(addinfo);

                // Example: a Social_share value of S and a timestamp text of T give
                // S_T.socialshare. Two calls with the same value and timestamp text use the same
                // file name.
                string name = string.Format("{0}_{1}.socialshare", addinfo.Social_share, UtilityFunctions.GetCurrentTimeStamp());
                string filepath = Path.Combine(udcPath, name);
                JsonHelper.WriteToFile(info, filepath);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Merges social-share records into the list file, separate from the per-share files
        /// written by SaveSocialShare.
        /// </summary>
        public static void AddSocialShare(List<PayloadSocialShare> addinfo)
        {
            CollectedSocialShare info = new CollectedSocialShare();
            info.payloadData = LoadSocialShare();
            if (null == info.payloadData)
            {
                info.payloadData = new List<PayloadSocialShare>();
            }
            info.payloadData.AddRange(addinfo);

            try
            {
                string filepath = Path.Combine(udcPath, SOCIAL_SHARE);
                JsonHelper.WriteToFile(info, filepath);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Takes the accumulated social-share list out of storage and deletes the file even if it
        /// could not be parsed.
        /// </summary>
        public static List<PayloadSocialShare> LoadSocialShare()
        {
            CollectedSocialShare info = null;
            string filepath = Path.Combine(udcPath, SOCIAL_SHARE);
            try
            {
                if (File.Exists(filepath))
                {
                    info = JsonHelper.ReadFromFile<CollectedSocialShare>(filepath);
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }

            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            if (null != info)
            {
                return info.payloadData;
            }
            else
            {
                return null;
            }
        }
        
        /// <summary>
        /// Writes a single social-save record to a file named from its Social_save value and the
        /// current timestamp text, ending in .socialsave. Any failure, including a null record, is
        /// only logged.
        /// </summary>
        public static void SaveSocialSave(PayloadSocialSave addinfo)
        {
            try
            {
                CollectedSocialSave info = new CollectedSocialSave();
                info.payloadData = new List<PayloadSocialSave>();
                info.payloadData.Add(addinfo);

                // Example: a Social_save value of S and a timestamp text of T give S_T.socialsave
                // in the storage folder.
                string name = string.Format("{0}_{1}.socialsave", addinfo.Social_save, UtilityFunctions.GetCurrentTimeStamp());
                string filepath = Path.Combine(udcPath, name);
                JsonHelper.WriteToFile(info, filepath);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Same take-merge-rewrite cycle for the social-save list file; the per-save files from
        /// SaveSocialSave are not touched.
        /// </summary>
        public static void AddSocialSave(List<PayloadSocialSave> addinfo)
        {
            CollectedSocialSave info = new CollectedSocialSave();
            info.payloadData = LoadSocialSave();
            if (null == info.payloadData)
            {
                info.payloadData = new List<PayloadSocialSave>();
            }
            info.payloadData.AddRange(addinfo);

            try
            {
                string filepath = Path.Combine(udcPath, SOCIAL_SAVE);
                JsonHelper.WriteToFile(info, filepath);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Returns the social-save list or null and leaves no list file behind, except when
        /// File.Delete itself throws.
        /// </summary>
        public static List<PayloadSocialSave> LoadSocialSave()
        {
            CollectedSocialSave info = null;
            string filepath = Path.Combine(udcPath, SOCIAL_SAVE);
            try
            {
                if (File.Exists(filepath))
                {
                    info = JsonHelper.ReadFromFile<CollectedSocialSave>(filepath);
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }

            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            if (null != info)
            {
                return info.payloadData;
            }
            else
            {
                return null;
            }
        }
        
        /// <summary>
        /// Appends mobile-backup records. Example: 0 stored (no file) plus 2 new creates the file
        /// with 2 entries.
        /// </summary>
        public static void AddMobileBackup(List<PayloadMobileBackup> addinfo)
        {
            CollectedMobileBackup info = new CollectedMobileBackup();
            info.payloadData = LoadMobileBackup();
            if (null == info.payloadData)
            {
                info.payloadData = new List<PayloadMobileBackup>();
            }
            info.payloadData.AddRange(addinfo);

            try
            {
                string filepath = Path.Combine(udcPath, MOBILE_BACKUP);
                JsonHelper.WriteToFile(info, filepath);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Reads and deletes the mobile-backup file; a failure in udcPath or File.Delete is thrown
        /// to the caller rather than logged.
        /// </summary>
        public static List<PayloadMobileBackup> LoadMobileBackup()
        {
            CollectedMobileBackup info = null;
            string filepath = Path.Combine(udcPath, MOBILE_BACKUP);
            try
            {
                if (File.Exists(filepath))
                {
                    info = JsonHelper.ReadFromFile<CollectedMobileBackup>(filepath);
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }

            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            if (null != info)
            {
                return info.payloadData;
            }
            else
            {
                return null;
            }
        }
        
        /// <summary>
        /// Appends LED records to the list taken from LoadLED; new records follow the stored ones.
        /// </summary>
        public static void AddLED(List<PayloadLED> addinfo)
        {
            CollectedLED info = new CollectedLED();
            info.payloadData = LoadLED();
            if (null == info.payloadData)
            {
                info.payloadData = new List<PayloadLED>();
            }
            info.payloadData.AddRange(addinfo);

            try
            {
                string filepath = Path.Combine(udcPath, LED);
                JsonHelper.WriteToFile(info, filepath);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Null here covers both a missing file and an unreadable one, and the unreadable file is
        /// deleted as well.
        /// </summary>
        public static List<PayloadLED> LoadLED()
        {
            CollectedLED info = null;
            string filepath = Path.Combine(udcPath, LED);
            try
            {
                if (File.Exists(filepath))
                {
                    info = JsonHelper.ReadFromFile<CollectedLED>(filepath);
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }

            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            if (null != info)
            {
                return info.payloadData;
            }
            else
            {
                return null;
            }
        }
      
        /// <summary>
        /// Appends power records. The write is the only guarded step, so a failure there is logged
        /// and the call returns normally.
        /// </summary>
        public static void AddPower(List<PayloadPower> addinfo)
        {
            CollectedPower info = new CollectedPower();
            info.payloadData = LoadPower();
            if (null == info.payloadData)
            {
                info.payloadData = new List<PayloadPower>();
            }
            info.payloadData.AddRange(addinfo);

            try
            {
                string filepath = Path.Combine(udcPath, POWER);
                JsonHelper.WriteToFile(info, filepath);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Hands out the stored power list once: the file is deleted right after the read attempt.
        /// </summary>
        public static List<PayloadPower> LoadPower()
        {
            CollectedPower info = null;
            string filepath = Path.Combine(udcPath, POWER);
            try
            {
                if (File.Exists(filepath))
                {
                    info = JsonHelper.ReadFromFile<CollectedPower>(filepath);
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }

            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            if (null != info)
            {
                return info.payloadData;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Appends thumbnail records; with 10 stored and 3 added, the rewritten file holds 13 in
        /// that order.
        /// </summary>
        public static void AddThumbnail(List<PayloadThumbnail> addinfo)
        {
            CollectedThumbnail info = new CollectedThumbnail();
            info.payloadData = LoadThumbnail();
            if (null == info.payloadData)
            {
                info.payloadData = new List<PayloadThumbnail>();
            }
            info.payloadData.AddRange(addinfo);

            try
            {
                string filepath = Path.Combine(udcPath, THUMBNAIL);
                JsonHelper.WriteToFile(info, filepath);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Returns and deletes the thumbnail list, so the next AddThumbnail call starts from an
        /// empty list.
        /// </summary>
        public static List<PayloadThumbnail> LoadThumbnail()
        {
            CollectedThumbnail info = null;
            string filepath = Path.Combine(udcPath, THUMBNAIL);
            try
            {
                if (File.Exists(filepath))
                {
                    info = JsonHelper.ReadFromFile<CollectedThumbnail>(filepath);
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }

            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            if (null != info)
            {
                return info.payloadData;
            }
            else
            {
                return null;
            }
        }
      
        /// <summary>
        /// Appends smart-copy creation records using the same load, merge and rewrite order as
        /// every other Add method here.
        /// </summary>
        public static void AddSmartCopyCreate(List<PayloadSmartCopyCreate> addinfo)
        {
            CollectedSmartCopyCreate info = new CollectedSmartCopyCreate();
            info.payloadData = LoadSmartCopyCreate();
            if (null == info.payloadData)
            {
                info.payloadData = new List<PayloadSmartCopyCreate>();
            }
            info.payloadData.AddRange(addinfo);

            try
            {
                string filepath = Path.Combine(udcPath, SMARTCOPYCREATE);
                JsonHelper.WriteToFile(info, filepath);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Reads the smart-copy creation list, deletes its file regardless of the read outcome, and
        /// returns the list or null.
        /// </summary>
        public static List<PayloadSmartCopyCreate> LoadSmartCopyCreate()
        {
            CollectedSmartCopyCreate info = null;
            string filepath = Path.Combine(udcPath, SMARTCOPYCREATE);
            try
            {
                if (File.Exists(filepath))
                {
                    info = JsonHelper.ReadFromFile<CollectedSmartCopyCreate>(filepath);
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }

            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            if (null != info)
            {
                return info.payloadData;
            }
            else
            {
                return null;
            }
        }
        
        /// <summary>
        /// Appends smart-copy deletion records. A null addinfo throws after the stored list has
        /// already been removed from disk.
        /// </summary>
        public static void AddSmartCopyDelete(List<PayloadSmartCopyDelete> addinfo)
        {
            CollectedSmartCopyDelete info = new CollectedSmartCopyDelete();
            info.payloadData = LoadSmartCopyDelete();
            if (null == info.payloadData)
            {
                info.payloadData = new List<PayloadSmartCopyDelete>();
            }
            info.payloadData.AddRange(addinfo);

            try
            {
                string filepath = Path.Combine(udcPath, SMARTCOPYDELETE);
                JsonHelper.WriteToFile(info, filepath);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
        }


        /// <summary>
        /// Each successful call empties the smart-copy deletion store; the records exist only in
        /// the returned list afterwards.
        /// </summary>
        public static List<PayloadSmartCopyDelete> LoadSmartCopyDelete()
        {
            CollectedSmartCopyDelete info = null;
            string filepath = Path.Combine(udcPath, SMARTCOPYDELETE);
            try
            {
                if (File.Exists(filepath))
                {
                    info = JsonHelper.ReadFromFile<CollectedSmartCopyDelete>(filepath);
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }

            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            if (null != info)
            {
                return info.payloadData;
            }
            else
            {
                return null;
            }
        }
        
        /// <summary>
        /// Appends daily smart-copy records. An empty addinfo rewrites the stored records
        /// unchanged, or creates an empty list file if none existed.
        /// </summary>
        public static void AddSmartCopyDaily(List<PayloadSmartCopyDaily> addinfo)
        {
            CollectedSmartCopyDaily info = new CollectedSmartCopyDaily();
            info.payloadData = LoadSmartCopyDaily();
            if (null == info.payloadData)
            {
                info.payloadData = new List<PayloadSmartCopyDaily>();
            }
            info.payloadData.AddRange(addinfo);

            try
            {
                string filepath = Path.Combine(udcPath, SMARTCOPYDAILY);
                JsonHelper.WriteToFile(info, filepath);
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Returns the daily smart-copy list or null, and removes its file either way unless the
        /// delete itself throws.
        /// </summary>
        public static List<PayloadSmartCopyDaily> LoadSmartCopyDaily()
        {
            CollectedSmartCopyDaily info = null;
            string filepath = Path.Combine(udcPath, SMARTCOPYDAILY);
            try
            {
                if (File.Exists(filepath))
                {
                    info = JsonHelper.ReadFromFile<CollectedSmartCopyDaily>(filepath);
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
            }

            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }

            if (null != info)
            {
                return info.payloadData;
            }
            else
            {
                return null;
            }
        }
    }
}
