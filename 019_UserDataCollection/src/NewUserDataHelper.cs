/*
 * Queues usage and device events as typed payloads and posts them in batches as JSON to a
 * telemetry endpoint from one background thread. Public event methods (ClientStart, BackupCreate,
 * Rating, MonthlyReport and the rest) check their input, build a payload with an activity id and
 * timestamp, and add it under a lock to an in-memory list; most then signal a reset event so the
 * upload thread wakes before its 60-second timeout. On each cycle the thread merges that list with
 * data held by StoreData and with files left in the udc folder, and sends everything in one
 * request. On failure it hands the batch to SaveData so a later cycle retries it. A few settings,
 * including a lazily generated client id, are kept as XML in the application data folder, and the
 * singleton Instance must be read first because its getter runs Init, which loads and rewrites
 * that XML and starts the thread.
 */
namespace UserDataCollection
{
    using System;
    using System.IO;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using System.Threading;
    using Utilities.Log;
    using Utilities;
    using System.Linq;
    using System.Management;

    /// <summary>
    /// Holds both the XML-persisted settings (the public properties marked XmlElement) and the
    /// upload machinery; XmlSerializer builds plain instances of this class through the public
    /// constructor, which is why all startup work sits in Init instead.
    /// </summary>
    public class NewUserDataHelper
    {
        /// <summary>
        /// Base address for posting: Upload appends ENDPOINT to it and uses DOGFOOD only when it is
        /// null or empty. Once DeserializeUserDataHelperFromXML runs, the value from the settings
        /// file replaces it.
        /// </summary>
        private string _telemetryAPI = "https://www.register.example/vendor/telemetry/";

        /// <summary>
        /// Payloads queued by the event methods and drained by UploadThread; adds and drains happen
        /// inside lock (uploadTasks) because callers and the upload thread run on different
        /// threads.
        /// </summary>
        private List<Payload> uploadTasks = new List<Payload>();
        /// <summary>
        /// Starts unsignaled; SetTaskEvent sets it to cut the upload thread's wait short, and
        /// UploadThread resets it after each wake so the next wait blocks again. Because it is
        /// manual-reset, several Set calls before one wake collapse into a single early cycle.
        /// </summary>
        protected ManualResetEvent _rescheduleEvent = new ManualResetEvent(false);

        private const string REQUEST_TYPE = "Dalvetia-Dashboard";
        /// <summary>
        /// Relative to the application data folder; the settings file named by
        /// USERDATAHELPER_FILENAME lives here.
        /// </summary>
        private const string SETTING_PATH = @"Dalvetia\Dalvetia Dashboard 2.0\Files";
        /// <summary>
        /// Subfolder of SETTING_PATH that the loaders scan for *.socialshare, *.socialsave,
        /// *.autobackup, *.dasinfo and *.dasconnect files.
        /// </summary>
        private const string UDC_PATH = @"Dalvetia\Dalvetia Dashboard 2.0\Files\udc";
        public const string USERDATAHELPER_FILENAME = "NewUserDataHelper.xml";

        public const string TEST = "https://datacollection.test.telemetry.example";
        public const string ENDPOINT = "/datacollection/rest/v1/noauth/structured";
        public const string DOGFOOD = "https://datacollection.dogfood.telemetry.example";

        /// <summary>
        /// Stays null until the UserID getter, the setter or a load from XML fills it.
        /// </summary>
        private string _userID;
        /// <summary>
        /// Null means never set; the getter then supplies a fixed past timestamp string.
        /// </summary>
        private string _lastMonthlyUploadTime;

        private string _lastDailyUploadTime;
        //For Retention Report
        private string _firstStartTime;

        /// <summary>
        /// The first read while the value is null or empty generates a new GUID string, so a client
        /// id exists as soon as anything asks for it; Init's save right after loading writes that
        /// id to the XML, so later runs reuse it instead of generating another.
        /// </summary>
        [XmlElement]
        public string UserID
        {
            get
            {
                if (string.IsNullOrEmpty(_userID))
                {
                    _userID = Guid.NewGuid().ToString();
                }

                return _userID;
            }
            set
            {
                _userID = value;
            }
        }

        [XmlElement]
        public string TelemetryAPI
        {
            get { return _telemetryAPI; }
            set { _telemetryAPI = value; }
        }

        /// <summary>
        /// Every read logs the value, including the reads XmlSerializer makes while
        /// SaveUserDataHelperXML serializes the object.
        /// </summary>
        [XmlElement]
        public string LastMonthlyUploadTime
        {
            get
            {
                // The fixed fallback gives readers a parseable past time rather than null when
                // nothing was ever stored.
                if (_lastMonthlyUploadTime == null)
                {
                    _lastMonthlyUploadTime = "2000-01-08T03:05:01";
                }
                LogHelper.WriteLine("LastMonthlyUploadTime:{0}", _lastMonthlyUploadTime);
                return _lastMonthlyUploadTime;
            }
            set
            {
                _lastMonthlyUploadTime = value;
            }
        }

        [XmlElement]
        public string LastDailyUploadTime
        {
            get
            {
                // Same fallback as LastMonthlyUploadTime but without logging; in this class only
                // loading from XML assigns it.
                if (_lastDailyUploadTime == null)
                {
                    _lastDailyUploadTime = "2000-01-08T03:05:01";
                }
                return _lastDailyUploadTime;
            }
            set
            {
                _lastDailyUploadTime = value;
            }
        }

        /// <summary>
        /// The first read while null records the current local time in the current culture's
        /// default string format; GetWaitTime parses it back with DateTime.Parse and uses its time
        /// of day as the daily anchor.
        /// </summary>
        [XmlElement]
        public string FirstStartTime
        {
            get
            {
                if (_firstStartTime == null)
                {
                    _firstStartTime = DateTime.Now.ToString();
                }
                return _firstStartTime;
            }
            set
            {
                _firstStartTime = value;
            }
        }

        /// <summary>
        /// Builds the udc path under the application data folder and creates the folder on demand,
        /// so each read may touch the disk. Returns an empty string when the application data
        /// folder is unknown; every caller in this class checks for that before using it.
        /// </summary>
        [XmlIgnore]
        private string UdcFolder
        {
            get
            {
                string dashFolder = Utilities.UtilityFunctions.GetAppDataFolder();
                if (string.IsNullOrEmpty(dashFolder))
                {
                    return "";
                }

                string udcFolder = Path.Combine(dashFolder, UDC_PATH);
                if (!Directory.Exists(udcFolder))
                {
                    Directory.CreateDirectory(udcFolder);
                }

                return udcFolder;
            }
        }

        /// <summary>
        /// Copies persisted settings into this object, and a missing file leaves the defaults in
        /// place. Deserialize returns a new temporary instance, so its five properties are copied
        /// across one by one. Reading them from the temporary runs their getters, so a file without
        /// UserID or FirstStartTime yields a fresh GUID or the current time.
        /// </summary>
        private void DeserializeUserDataHelperFromXML()
        {
            Stream fs = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(NewUserDataHelper));
                string filename = Path.Combine(Utilities.UtilityFunctions.GetAppDataFolder(), SETTING_PATH, USERDATAHELPER_FILENAME);
                if (!File.Exists(filename))
                {
                    return;
                }

                fs = new FileStream(filename, FileMode.Open);
                NewUserDataHelper helper = (NewUserDataHelper)serializer.Deserialize(fs);
                FirstStartTime = helper.FirstStartTime;
                UserID = helper.UserID;
                TelemetryAPI = helper.TelemetryAPI;
                LastMonthlyUploadTime = helper.LastMonthlyUploadTime;
                LastDailyUploadTime = helper.LastDailyUploadTime;
                
                fs.Close();
            }
            catch (Exception)
            {
                //Clean the invalid file
                try
                {
                    // Any failure to open or parse is treated as a bad file: the stream is closed
                    // first so its handle does not block the delete, and the file is removed so
                    // the next save writes a fresh one. Errors during this cleanup are swallowed.
                    string filename = Path.Combine(Utilities.UtilityFunctions.GetAppDataFolder(), SETTING_PATH, USERDATAHELPER_FILENAME);
                    if (File.Exists(filename))
                    {
                        if (fs != null)
                        {
                            fs.Close();
                        }
                        File.Delete(filename);
                    }
                }
                catch (Exception)
                {
                }
            }
        }


        /// <summary>
        /// Serializes Instance, not this, so it writes the singleton's settings whichever object it
        /// is called on. The lock on Instance runs concurrent saves (from Init and from
        /// MonthlyReport) one at a time. Init calls this while Instance is still being built; the
        /// getter assigns the field before Init, so Instance here returns that same object instead
        /// of creating another.
        /// </summary>
        public void SaveUserDataHelperXML()
        {
            lock (Instance)
            {
                StreamWriter writer = null;
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(NewUserDataHelper));
                    string dashFolder = Utilities.UtilityFunctions.GetAppDataFolder();
                    if (string.IsNullOrEmpty(dashFolder))
                    {
                        return;
                    }

                    // StreamWriter creates or overwrites the file but not missing folders; a
                    // missing SETTING_PATH folder throws and ends in the catch below.
                    string filename = Path.Combine(dashFolder, SETTING_PATH, USERDATAHELPER_FILENAME);
                    writer = new StreamWriter(filename);
                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                    // Mapping the empty prefix to the empty namespace stops XmlSerializer from
                    // adding the xsi and xsd namespace declarations to the root element.
                    ns.Add(string.Empty, string.Empty);
                    serializer.Serialize(writer, Instance, ns);

                    writer.Close();
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLine("SaveUserDataHelperXML ex:{0}", ex.Message);
                    //Clean the invalid file
                    string dashFolder = Utilities.UtilityFunctions.GetAppDataFolder();
                    if (string.IsNullOrEmpty(dashFolder))
                    {
                        return;
                    }

                    // A failed write can leave a truncated file, so it is closed and deleted and
                    // the next load does not read half-written XML.
                    string filename = Path.Combine(dashFolder, SETTING_PATH, USERDATAHELPER_FILENAME);
                    if (File.Exists(filename))
                    {
                        if (writer != null)
                        {
                            writer.Close();
                        }
                        File.Delete(filename);
                    }
                }
                finally
                {
                    // Closing a StreamWriter that is already closed has no further effect, so this
                    // is harmless after the Close calls above.
                    if (writer != null)
                    {
                        writer.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Does no setup: XmlSerializer uses this constructor for the temporary instance in
        /// DeserializeUserDataHelperFromXML, and any thread started here would start once per load.
        /// </summary>
        public NewUserDataHelper()
        {
        }

        /// <summary>
        /// Created on first read of Instance; it is assigned before Init runs, so reads of Instance
        /// inside Init see this same object.
        /// </summary>
        private static NewUserDataHelper instance = null;
        public static NewUserDataHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new NewUserDataHelper();
                    instance.Init();
                }
                return instance;
            }
        }

        /// <summary>
        /// Order matters: loading first restores the saved UserID and FirstStartTime, the save then
        /// writes back any value the getters had to generate, and only then does the upload thread
        /// start, so its first batch carries the restored client id.
        /// </summary>
        public void Init()
        {
            uploadTasks = new List<Payload>();
            DeserializeUserDataHelperFromXML();
            SaveUserDataHelperXML();

            StartUploadingThread();
        }

        /// <summary>
        /// Builds the request envelope with an empty payload list for Upload to fill. Request_ts is
        /// taken when the envelope is built, so it marks when the batch was sent, not when its
        /// events happened.
        /// </summary>
        private CollectedUserData GetCollectData()
        {
            CollectedUserData collectData = new CollectedUserData();
            collectData.headerData = new HeaderData();
            collectData.headerData.Client_id = UserID;
            collectData.headerData.Request_type = REQUEST_TYPE;
            collectData.headerData.Request_ts = UtilityFunctions.GetCurrentTimeStamp();
            collectData.payloadData = new List<Payload>();

            return collectData;
        }

        /// <summary>
        /// Reads *.dasinfo and *.dasconnect JSON files from the udc folder and returns all their
        /// payloadData entries together. Each file is deleted after the read attempt even when
        /// parsing failed, so a bad file is logged once and then dropped instead of failing every
        /// cycle. Returns null when no udc folder can be resolved.
        /// </summary>
        private List<Payload> LoadNewDasData()
        {
            string udcFolder = this.UdcFolder;
            if (string.IsNullOrEmpty(udcFolder))
            {
                return null;
            }

            if (!Directory.Exists(udcFolder))
            {
                Directory.CreateDirectory(udcFolder);
            }

            List<Payload> tasks = new List<Payload>();
            if (!Directory.Exists(udcFolder))
            {
                return null;
            }

            DirectoryInfo folder = new DirectoryInfo(udcFolder);
            IEnumerable<FileInfo> files;

            files = folder.EnumerateFiles("*.dasinfo", SearchOption.TopDirectoryOnly);
            if (files != null || files.Count() > 0)
            {
                foreach (var file in files)
                {
                    string fullname = Path.Combine(file.DirectoryName, file.Name);
                    StoreData.CollectedDeviceInfo info = null;
                    try
                    {
                        if (File.Exists(fullname))
                        {
                            // JsonHelper.ReadFromFile parses the whole file into the given type; a
                            // parse error is only logged and leaves info null.
                            info = HttpHelper.JsonHelper.ReadFromFile<StoreData.CollectedDeviceInfo>(fullname);
                        }
                    }
                    catch (Exception ex)
                    {
                        Loger.WriteLine(ex.Message);
                    }
                    if (File.Exists(fullname))
                    {
                        File.Delete(fullname);
                    }

                    if (info != null)
                    {
                        tasks.AddRange(info.payloadData);
                    }
                }
            }

            files = null;
            files = folder.EnumerateFiles("*.dasconnect", SearchOption.TopDirectoryOnly);
            if (files != null || files.Count() > 0)
            {
                foreach (var file in files)
                {
                    string fullname = Path.Combine(file.DirectoryName, file.Name);
                    StoreData.CollectedDeviceConnected info = null;
                    try
                    {
                        if (File.Exists(fullname))
                        {
                            info = HttpHelper.JsonHelper.ReadFromFile<StoreData.CollectedDeviceConnected>(fullname);
                        }
                    }
                    catch (Exception ex)
                    {
                        Loger.WriteLine(ex.Message);
                    }
                    if (File.Exists(fullname))
                    {
                        File.Delete(fullname);
                    }

                    if (info != null)
                    {
                        tasks.AddRange(info.payloadData);
                    }
                }
            }

            return tasks;
        }

        /// <summary>
        /// Same pattern as LoadNewDasData for *.socialshare and *.socialsave files: each file's
        /// payloadData is appended and the file removed whether or not it parsed. LoadUnSendData
        /// calls this on every upload cycle, so any such file placed in the udc folder is picked up
        /// on the next cycle.
        /// </summary>
        private List<Payload> LoadSocialData()
        {
            string udcFolder = this.UdcFolder;
            if (string.IsNullOrEmpty(udcFolder))
            {
                return null;
            }

            if (!Directory.Exists(udcFolder))
            {
                Directory.CreateDirectory(udcFolder);
            }

            List<Payload> tasks = new List<Payload>();
            if (!Directory.Exists(udcFolder))
            {
                return null;
            }

            DirectoryInfo folder = new DirectoryInfo(udcFolder);
            IEnumerable<FileInfo> files;

            files = folder.EnumerateFiles("*.socialshare", SearchOption.TopDirectoryOnly);
            if (files != null && files.Count() > 0)
            {
                foreach (var file in files)
                {
                    string fullname = Path.Combine(file.DirectoryName, file.Name);
                    LogHelper.WriteLine("found save file: {0}", fullname);
                    StoreData.CollectedSocialShare info = null;
                    try
                    {
                        if (File.Exists(fullname))
                        {
                            info = HttpHelper.JsonHelper.ReadFromFile<StoreData.CollectedSocialShare>(fullname);
                        }
                    }
                    catch (Exception ex)
                    {
                        Loger.WriteLine(ex.Message);
                    }
                    if (File.Exists(fullname))
                    {
                        File.Delete(fullname);
                    }

                    if (info != null)
                    {
                        tasks.AddRange(info.payloadData);
                    }
                    
                    File.Delete(fullname);
                }
            }

            files = null;
            files = folder.EnumerateFiles("*.socialsave", SearchOption.TopDirectoryOnly);
            if (files != null || files.Count() > 0)
            {
                foreach (var file in files)
                {
                    string fullname = Path.Combine(file.DirectoryName, file.Name);
                    StoreData.CollectedSocialSave info = null;
                    try
                    {
                        if (File.Exists(fullname))
                        {
                            info = HttpHelper.JsonHelper.ReadFromFile<StoreData.CollectedSocialSave>(fullname);
                        }
                    }
                    catch (Exception ex)
                    {
                        Loger.WriteLine(ex.Message);
                    }
                    if (File.Exists(fullname))
                    {
                        File.Delete(fullname);
                    }

                    if (info != null)
                    {
                        tasks.AddRange(info.payloadData);
                    }
                }
            }

            return tasks;
        }

        /// <summary>
        /// Turns each line of the *.autobackup text files into an automatic backup-run payload and
        /// deletes each file once all its lines are read. Unlike in the JSON loaders, a failure
        /// while reading a file is not caught here.
        /// </summary>
        private List<Payload> LoadAutoRunData()
        {
            string udcFolder = this.UdcFolder;
            if (string.IsNullOrEmpty(udcFolder))
            {
                return null;
            }

            if (!Directory.Exists(udcFolder))
            {
                Directory.CreateDirectory(udcFolder);
            }

            List<Payload> tasks = new List<Payload>();
            if (!Directory.Exists(udcFolder))
            {
                return null;
            }

            DirectoryInfo folder = new DirectoryInfo(udcFolder);
            IEnumerable<FileInfo> files;

            files = folder.EnumerateFiles("*.autobackup", SearchOption.TopDirectoryOnly);
            if (files != null || files.Count() > 0)
            {
                foreach (var file in files)
                {
                    string fullname = Path.Combine(file.DirectoryName, file.Name);
                    LogHelper.WriteLine("found save file: {0}", fullname);
                    // The whole file is read into memory before the delete below, so each file is
                    // consumed in one cycle.
                    var allLines = File.ReadAllLines(fullname);
                    foreach (var line in allLines)
                    {
                        LogHelper.WriteLine("file content: {0}", line);
                        var tokens = line.Split('|');
                        // Lines that do not split into exactly three fields, or whose third field
                        // is not a number, are skipped. For example "abc|XYZ123|1500000000" gives
                        // Backup_uuid "abc", Serial_num "XYZ123" and TimeStamp 1500000000.
                        long timeStamp;
                        if (tokens.Length == 3 && long.TryParse(tokens[2], out timeStamp))
                        {
                            var autoContent = new PayloadBackupRun();
                            autoContent.Activity_id = (int)ActivityIds.BackupAuto;
                            autoContent.TimeStamp = timeStamp;
                            autoContent.Backup_uuid = tokens[0];
                            autoContent.Serial_num = tokens[1];
                            // A Serial_num equal to one of these cloud service names is cleared,
                            // so only device serials are reported; BackupManual applies the same
                            // rule.
                            if (autoContent.Serial_num == "Dropbox"
                                || autoContent.Serial_num == "GoogleDrive"
                                || autoContent.Serial_num == "Google Drive")
                            {
                                autoContent.Serial_num = null;
                            }
                            tasks.Add(autoContent);
                        }
                    }
                    File.Delete(fullname);
                }
            }

            return tasks;
        }

        /// <summary>
        /// Gathers what is waiting to be sent: lists held by StoreData (where SaveData puts batches
        /// that failed to upload) plus the social and autobackup files in the udc folder. A source
        /// that returns null is skipped without stopping the others. The order here only sets the
        /// order of payloads in the next request.
        /// </summary>
        private List<Payload> LoadUnSendData()
        {
            LogHelper.WriteLine("LoadUnSendData");
            List<Payload> tasks = new List<Payload>();

            //client info
            List<PayloadClientInfo> clientInfo = StoreData.LoadClientInfo();
            if (clientInfo != null)
            {
                tasks.AddRange(clientInfo);
            }

            //social share/save
            List<Payload> shareData = LoadSocialData();
            if (shareData != null)
            {
                tasks.AddRange(shareData);
            }
            
            //auto backup
            List<Payload> autoRun = LoadAutoRunData();
            if (autoRun != null)
            {
                tasks.AddRange(autoRun);
            }

            //device info
            List<PayloadDeviceInfo> deviceInfo1 = StoreData.LoadDeviceInfo();
            if (deviceInfo1 != null)
            {
                tasks.AddRange(deviceInfo1);
            }

            //device connected
            List<PayloadDeviceConnected> deviceConnected1 = StoreData.LoadDeviceConnected();
            if (deviceConnected1 != null)
            {
                tasks.AddRange(deviceConnected1);
            }

            //device info
            List<PayloadDeviceInfo> deviceInfo = StoreData.LoadDeviceInfo();
            if (deviceInfo != null)
            {
                tasks.AddRange(deviceInfo);
            }

            //device connected
            List<PayloadDeviceConnected> deviceConnected = StoreData.LoadDeviceConnected();
            if (deviceConnected != null)
            {
                tasks.AddRange(deviceConnected);
            }

            //create backup
            List<PayloadBackupCreate> backupCreate = StoreData.LoadBackupCreate();
            if (backupCreate != null)
            {
                tasks.AddRange(backupCreate);
            }

            //delete backup
            List<PayloadBackupDelete> backupDelete = StoreData.LoadBackupDelete();
            if (backupDelete != null)
            {
                tasks.AddRange(backupDelete);
            }

            //backup run
            List<PayloadBackupRun> backupRun = StoreData.LoadBackupRun();
            if (backupRun != null)
            {
                tasks.AddRange(backupRun);
            }

            //restore
            List<PayloadRestore> restore = StoreData.LoadRestore();
            if (restore != null)
            {
                tasks.AddRange(restore);
            }

            //rating
            List<PayloadRating> rating = StoreData.LoadRating();
            if (rating != null)
            {
                tasks.AddRange(rating);
            }

            //display/back/cancel rating
            List<PayloadOperateRating> operateRating = StoreData.LoadOperateRating();
            if (operateRating != null)
            {
                tasks.AddRange(operateRating);
            }

            //drive test
            List<PayloadDriveTest> driveTest = StoreData.LoadDriveTest();
            if (driveTest != null)
            {
                tasks.AddRange(driveTest);
            }

            //monthly report
            List<PayloadMonthlyReport> monthlyReport = StoreData.LoadMonthlyReport();
            if (monthlyReport != null)
            {
                tasks.AddRange(monthlyReport);
            }

            //social share
            List<PayloadSocialShare> socialShare = StoreData.LoadSocialShare();
            if (socialShare != null)
            {
                tasks.AddRange(socialShare);
            }

            //social save
            List<PayloadSocialSave> socialSave = StoreData.LoadSocialSave();
            if (socialSave != null)
            {
                tasks.AddRange(socialSave);
            }

            //mobile
            List<PayloadMobileBackup> mobileBackup = StoreData.LoadMobileBackup();
            if (mobileBackup != null)
            {
                tasks.AddRange(mobileBackup);
            }

            //led
            List<PayloadLED> led = StoreData.LoadLED();
            if (led != null)
            {
                tasks.AddRange(led);
            }

            //power
            List<PayloadPower> power = StoreData.LoadPower();
            if (power != null)
            {
                tasks.AddRange(power);
            }

            //thumbnail
            List<PayloadThumbnail> thumbnail = StoreData.LoadThumbnail();
            if (thumbnail != null)
            {
                tasks.AddRange(thumbnail);
            }

            //smartcopy create
            List<PayloadSmartCopyCreate> smartcopyCreate = StoreData.LoadSmartCopyCreate();
            if (smartcopyCreate != null)
            {
                tasks.AddRange(smartcopyCreate);
            }

            //smartcopy delete
            List<PayloadSmartCopyDelete> smartcopyDelete = StoreData.LoadSmartCopyDelete();
            if (smartcopyDelete != null)
            {
                tasks.AddRange(smartcopyDelete);
            }

            //smartcopy daily
            List<PayloadSmartCopyDaily> smartcopyDaily = StoreData.LoadSmartCopyDaily();
            if (smartcopyDaily != null)
            {
                tasks.AddRange(smartcopyDaily);
            }

            return tasks;
        }

        /// <summary>
        /// Persists a batch that failed to upload, split by Activity_id into one typed list per
        /// StoreData category so LoadUnSendData can read each one back later. Each payload is cast
        /// to the class for its id, so a payload whose runtime type does not match throws
        /// InvalidCastException. A payload whose id has no case below is not kept. Null or empty
        /// batches return at once, and nothing is stored while UdcFolder is empty.
        /// </summary>
        private void SaveData(CollectedUserData addData)
        {
            LogHelper.WriteLine("Save upload failed data");
            if (addData == null || addData.payloadData == null || addData.payloadData.Count <= 0)
            {
                return;
            }

            string udcFolder = this.UdcFolder;
            if (string.IsNullOrEmpty(udcFolder))
            {
                return;
            }

            if (addData.payloadData == null)
            {
                return;
            }


            List<PayloadClientInfo> clientInfo = new List<PayloadClientInfo>();
            List<PayloadDeviceInfo> deviceInfo = new List<PayloadDeviceInfo>();
            List<PayloadDeviceConnected> deviceConnect = new List<PayloadDeviceConnected>();
            List<PayloadBackupCreate> backupCreate = new List<PayloadBackupCreate>();
            List<PayloadBackupDelete> backupDelete = new List<PayloadBackupDelete>();
            List<PayloadBackupRun> backupRun = new List<PayloadBackupRun>();
            List<PayloadRestore> restore = new List<PayloadRestore>();
            List<PayloadRating> rating = new List<PayloadRating>();
            List<PayloadOperateRating> operateRating = new List<PayloadOperateRating>();
            List<PayloadDriveTest> driveTest = new List<PayloadDriveTest>();
            List<PayloadMonthlyReport> monthlyReport = new List<PayloadMonthlyReport>();
            List<PayloadSocialShare> socialShare = new List<PayloadSocialShare>();
            List<PayloadSocialSave> socialSave = new List<PayloadSocialSave>();
            List<PayloadMobileBackup> mobile= new List<PayloadMobileBackup>();
            List<PayloadLED> led = new List<PayloadLED>();
            List<PayloadPower> power = new List<PayloadPower>();
            List<PayloadThumbnail> thumbnail = new List<PayloadThumbnail>();
            List<PayloadSmartCopyCreate> smartcopyCreate = new List<PayloadSmartCopyCreate>();
            List<PayloadSmartCopyDelete> smartcopyDelete = new List<PayloadSmartCopyDelete>();
            List<PayloadSmartCopyDaily> smartcopyDaily= new List<PayloadSmartCopyDaily>();
            foreach (var payload in addData.payloadData)
            {
                // Several ids share one list: DeviceLost and DeviceHeartBeat go to
                // device-connected, BackupManual and BackupAuto to backup runs, and the three
                // rating-operation ids to operateRating.
                ActivityIds id = (ActivityIds)payload.Activity_id;
                switch (id)
                {
                    case ActivityIds.ClientInfo:
                        clientInfo.Add((PayloadClientInfo)payload);
                        break;
                    case ActivityIds.DeviceInfo:
                        deviceInfo.Add((PayloadDeviceInfo)payload);
                        break;
                    case ActivityIds.DeviceLost:
                    case ActivityIds.DeviceHeartBeat:
                        deviceConnect.Add((PayloadDeviceConnected)payload);
                        break;
                    case ActivityIds.BackupCreate:
                        backupCreate.Add((PayloadBackupCreate)payload);
                        break;
                    case ActivityIds.BackupDelete:
                        backupDelete.Add((PayloadBackupDelete)payload);
                        break;
                    case ActivityIds.BackupManual:
                    case ActivityIds.BackupAuto:
                        backupRun.Add((PayloadBackupRun)payload);
                        break;
                    case ActivityIds.Restore:
                        restore.Add((PayloadRestore)payload);
                        break;
                    case ActivityIds.Rating:
                        rating.Add((PayloadRating)payload);
                        break;
                    case ActivityIds.DisplayRating:
                    case ActivityIds.BackRating:
                    case ActivityIds.CancelRating:
                        operateRating.Add((PayloadOperateRating)payload);
                        break;
                    case ActivityIds.DriveTest:
                        driveTest.Add((PayloadDriveTest)payload);
                        break;
                    case ActivityIds.MonthlyReport:
                        monthlyReport.Add((PayloadMonthlyReport)payload);
                        break;
                    case ActivityIds.SocialShare:
                        socialShare.Add((PayloadSocialShare)payload);
                        break;
                    case ActivityIds.SocialSave:
                        socialSave.Add((PayloadSocialSave)payload);
                        break;
                    case ActivityIds.MobileBackup:
                        mobile.Add((PayloadMobileBackup)payload);
                        break;
                    case ActivityIds.LED:
                        led.Add((PayloadLED)payload);
                        break;
                    case ActivityIds.Power:
                        power.Add((PayloadPower)payload);
                        break;
                    case ActivityIds.Thumbnail:
                        thumbnail.Add((PayloadThumbnail)payload);
                        break;
                    case ActivityIds.SmartCopyCreate:
                        smartcopyCreate.Add((PayloadSmartCopyCreate)payload);
                        break;
                    case ActivityIds.SmartCopyDelete:
                        smartcopyDelete.Add((PayloadSmartCopyDelete)payload);
                        break;
                    case ActivityIds.SmartCopyDaily:
                        smartcopyDaily.Add((PayloadSmartCopyDaily)payload);
                        break;
                }
            }
            // Only non-empty categories are passed on, so StoreData is not called for kinds absent
            // from this batch.
            if (clientInfo.Count > 0)
            {
                StoreData.AddClientInfo(clientInfo);
            }

            if (deviceInfo.Count > 0)
            {
                StoreData.AddDeviceInfo(deviceInfo);
            }

            if (deviceConnect.Count > 0)
            {
                StoreData.AddDeviceConnected(deviceConnect);
            }

            if (backupCreate.Count > 0)
            {
                StoreData.AddBackupCreate(backupCreate);
            }

            if (backupDelete.Count > 0)
            {
                StoreData.AddBackupDelete(backupDelete);
            }

            if (backupRun.Count > 0)
            {
                StoreData.AddBackupRun(backupRun);
            }

            if (restore.Count > 0)
            {
                StoreData.AddRestore(restore);
            }

            if (rating.Count > 0)
            {
                StoreData.AddRating(rating);
            }

            if (operateRating.Count > 0)
            {
                StoreData.AddOperateRating(operateRating);
            }

            if (driveTest.Count > 0)
            {
                StoreData.AddDriveTest(driveTest);
            }

            if (monthlyReport.Count > 0)
            {
                StoreData.AddMonthlyReport(monthlyReport);
            }

            if (socialShare.Count > 0)
            {
                StoreData.AddSocialShare(socialShare);
            }

            if (socialSave.Count > 0)
            {
                StoreData.AddSocialSave(socialSave);
            }

            if (mobile.Count > 0)
            {
                StoreData.AddMobileBackup(mobile);
            }

            if (led.Count > 0)
            {
                StoreData.AddLED(led);
            }

            if (power.Count > 0)
            {
                StoreData.AddPower(power);
            }

            if (thumbnail.Count > 0)
            {
                StoreData.AddThumbnail(thumbnail);
            }

            if (smartcopyCreate.Count > 0)
            {
                StoreData.AddSmartCopyCreate(smartcopyCreate);
            }

            if (smartcopyDelete.Count > 0)
            {
                StoreData.AddSmartCopyDelete(smartcopyDelete);
            }

            if (smartcopyDaily.Count > 0)
            {
                StoreData.AddSmartCopyDaily(smartcopyDaily);
            }
        }

        /// <summary>
        /// Created and started once per Init call by StartUploadingThread.
        /// </summary>
        protected Thread _uploadThread;
        /// <summary>
        /// UploadThread checks this only at the top of each cycle, so a change takes effect after
        /// the current wait and upload finish.
        /// </summary>
        protected bool _isExit;

        /// <summary>
        /// IsBackground means the process can exit without waiting for this loop to finish.
        /// </summary>
        private void StartUploadingThread()
        {
            _uploadThread = new Thread(new ThreadStart(UploadThread));
            _uploadThread.IsBackground = true;
            _uploadThread.Name = "Upload User Data Thread";

            _uploadThread.Start();
        }

        /// <summary>
        /// Each cycle waits up to 60000 ms or until SetTaskEvent, then sends stored data first and
        /// newly queued payloads after it, all in one request. A failed send goes to SaveData
        /// inside Upload, which is what LoadUnSendData reads back on a later cycle.
        /// </summary>
        private void UploadThread()
        {
            LogHelper.WriteLine("Upload thread start");
            while (!_isExit)
            {
                // The result of WaitOne is ignored, so a timeout and a signal both run a full
                // cycle; for example, a payload queued by DeviceConnect without a signal is sent
                // on the next timed cycle, at most about a minute later.
                _rescheduleEvent.WaitOne(60000);
                // Reset right after waking: a Set that arrives between here and the next WaitOne
                // still makes that next wait return at once.
                _rescheduleEvent.Reset();

                List<Payload> tasks = LoadUnSendData();
                List<Payload> loads = new List<Payload>();

                if (tasks != null && tasks.Count > 0)
                {
                    loads.AddRange(tasks);
                }

                // Queued payloads are copied out and the list is cleared within one lock, so a
                // payload added during the upload goes into the next batch rather than being sent
                // twice or dropped by the Clear.
                lock (uploadTasks)
                {
                    loads.AddRange(uploadTasks);
                    uploadTasks.Clear();
                }

                if (loads.Count > 0)
                {
                    Upload(loads);
                }
            }
        }

        /// <summary>
        /// Wraps the batch in GetCollectData's envelope, serializes it to JSON and posts it to
        /// TelemetryAPI followed by ENDPOINT. On failure the whole envelope goes to SaveData; on
        /// success nothing is kept. UploadThread ignores the return value.
        /// </summary>
        private bool Upload(List<Payload> tasks)
        {
            LogHelper.WriteLine("Upload start");
            CollectedUserData userData = GetCollectData();
            foreach (Payload task in tasks)
            {
                userData.payloadData.Add(task);
            }

            string data = HttpHelper.JsonHelper.Serialize(userData);
            LogHelper.WriteLine("Upload data: {0}", data);

            string url = TelemetryAPI;
            // A null or empty TelemetryAPI, for example from an empty element in the settings
            // file, makes the post go to DOGFOOD followed by ENDPOINT.
            if (string.IsNullOrEmpty(url)){
                url = DOGFOOD;
            }

            string posturl = string.Format("{0}{1}", url, ENDPOINT);
            LogHelper.WriteLine("Post Url: {0}", posturl);
            HttpHelper.TelemetryHttpHelper httpHelper = new HttpHelper.TelemetryHttpHelper();
            bool result = httpHelper.PostHttpData(posturl, data);
            if (!result)
            {
                LogHelper.WriteLine("Upload failed");
                //Save data
                SaveData(userData);
            }
            else
            {
                LogHelper.WriteLine("Upload ok");
            }
            return result;
        }

        /// <summary>
        /// Only queues the payload; it is sent on the next cycle, which comes early only if the
        /// caller also calls SetTaskEvent.
        /// </summary>
        public void AddUploadTask(Payload load)
        {
            lock (uploadTasks)
            {
                uploadTasks.Add(load);
            }
        }

        /// <summary>
        /// Wakes UploadThread before its timeout; with nothing queued it just runs an extra cycle
        /// that may still send stored data.
        /// </summary>
        public void SetTaskEvent()
        {
            _rescheduleEvent.Set();
        }

        /// <summary>
        /// Returns the time from now until the next occurrence of FirstStartTime's time of day,
        /// which gives a daily schedule anchored on the first start. Only the time of day is used;
        /// the date part of FirstStartTime has no effect.
        /// </summary>
        public TimeSpan GetWaitTime()
        {
            DateTime now = DateTime.Now;
            DateTime report = DateTime.Now;
            try
            {
                // DateTime.Parse uses the current culture, as do the ToString calls that write
                // FirstStartTime. On failure FirstStartTime is reset to now for later calls, while
                // this call keeps report at the time read above.
                report = DateTime.Parse(FirstStartTime);
            }
            catch (Exception)
            {
                DateTime time = DateTime.Now;
                FirstStartTime = time.ToString();
            }

            LogHelper.WriteLine("now: {0}, report:{1}", now.ToString(), report.ToString());

            // Example: first start at 09:30 and now 08:00 gives 01:30; with now 10:00 the else
            // branch gives 24:00 + 09:30 - 10:00 = 23:30. Equal times fall to the else branch and
            // give a full day.
            if (report.TimeOfDay > now.TimeOfDay)
            {
                TimeSpan waitTime = report.TimeOfDay - now.TimeOfDay;
                LogHelper.WriteLine("Wait: {0}", waitTime.TotalSeconds);
                return waitTime;
            }
            else
            {
                TimeSpan twentyFour = new TimeSpan(1, 0, 0, 0);
                TimeSpan waitTime = twentyFour + report.TimeOfDay - now.TimeOfDay;
                LogHelper.WriteLine("Wait: {0}", waitTime.TotalSeconds);
                return waitTime;
            }
        }

        /// <summary>
        /// Queries WMI Win32_DiskDrive for all drives and returns the Manufacturer of the drive
        /// whose DeviceID equals deviceID. Returns an empty string when no drive matches or the
        /// query throws, and null when the matching drive has no Manufacturer value.
        /// </summary>
        public static string GetDeviceManufacturer(string deviceID)
        {
            try
            {
                Loger.Write("start run into GetDeviceManufacturer");
                string Query = string.Format("SELECT Manufacturer, DeviceID from Win32_DiskDrive");
                Loger.Write("start using ManagementObjectSearcher");
                using (ManagementObjectSearcher mos = new ManagementObjectSearcher(Query))
                {
                    foreach (ManagementObject mo in mos.Get())
                    {
                        // Exact, case-sensitive comparison; the first match returns immediately
                        // and ends the enumeration.
                        string deviceid = mo["DeviceID"] as string;
                        if (deviceid == deviceID)
                        {
                            return mo["Manufacturer"] as string;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.Write(ex.Message);
            }
            return "";
        }

        /// <summary>
        /// Finds the drive whose Model and DeviceID both match case-insensitively, follows WMI
        /// associations from it to its partitions and from each partition to its logical disks, and
        /// maps each logical disk Name to its partition's StartingOffset. Returns an empty
        /// dictionary when nothing matches and null when anything throws.
        /// </summary>
        public static Dictionary<string, ulong> GetDevicePartitionInfo(string model, string deviceId)
        {
            try
            {
                Loger.Write("start GetDevicePartitionInfo...");
                Dictionary<string, ulong> partitionDict = new Dictionary<string, ulong>();
                using (ManagementClass driveClass = new ManagementClass("Win32_Diskdrive"))
                {
                    Loger.Write("start execute DiskClass.GetInstances()");
                    ManagementObjectCollection driveColl = driveClass.GetInstances();
                    Loger.Write("end execute DiskClass.GetInstances()");

                    foreach (ManagementObject driveObject in driveColl)
                    {
                        // ToString on a missing DeviceID or Model throws, which ends the whole
                        // lookup in the catch and returns null.
                        string ioDeviceId = driveObject["DeviceID"].ToString();
                        string ioModel = driveObject["Model"].ToString();        

                        if (string.Compare(model, ioModel, true) == 0 &&
                            string.Compare(deviceId, ioDeviceId, true) == 0 )
                        {
                            foreach (ManagementObject partObject in driveObject.GetRelated("Win32_DiskPartition"))
                            {
                                foreach (ManagementBaseObject partObject2 in partObject.GetRelated("Win32_LogicalDisk"))
                                {
                                    string deviceName = partObject2["Name"].ToString();
                                    ulong startingOffset = (ulong)partObject["StartingOffset"];
                                    // Indexer assignment, so a logical disk name seen twice keeps
                                    // the last offset instead of throwing.
                                    partitionDict[deviceName] = startingOffset;
                                }
                            }

                            // Only the first drive matching both Model and DeviceID is examined.
                            break;
                        }
                    }
                }

                Loger.Write("set partitionOrder");

                // Rebuilt from the entries sorted by ascending offset; for example {E: 524288000,
                // D: 1048576} is inserted D first, then E.
                partitionDict = partitionDict.OrderBy(o => o.Value).ToDictionary(p => p.Key, o => o.Value);
                Loger.Write("end GetDevicePartitionInfo");
                return partitionDict;
            }
            catch (Exception ex)
            {
                Loger.Write(ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Queues a client-info payload with the app language and the OS manufacturer and model,
        /// then a device-info payload per volume of each fixed disk through SystemDevice, and
        /// signals the upload thread once so they are sent without waiting for the timeout.
        /// </summary>
        public void ClientStart(string lang)
        {
            LogHelper.WriteLine("Client Start event");
            PayloadClientInfo payload = new PayloadClientInfo();
            payload.Activity_id = (int)ActivityIds.ClientInfo;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
            payload.App_language = lang;
            string model = string.Empty;
            string manufacturer = string.Empty;
            UtilityFunctions.GetOSInfo(ref manufacturer, ref model);
            payload.Manufacturer = manufacturer;
            payload.Model = model;

            AddUploadTask(payload);
            SystemDevice();

            SetTaskEvent();
        }

        /// <summary>
        /// Lists fixed disks through WMI and reports each of their volumes through DeviceConnect.
        /// Volumes are named by position, not by drive letter: per disk, after sorting by partition
        /// offset the first becomes "Volume 1", the next "Volume 2", and so on. Any exception ends
        /// the scan without logging, and volumes already passed to DeviceConnect stay queued.
        /// </summary>
        public void SystemDevice()
        {
            try
            {
                string windows = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
                // Lower-cased root of the Windows folder, for example "c:\"; only its first
                // character is compared below.
                string osPath = Path.GetPathRoot(windows).ToLower();

                string Query = string.Format("SELECT SerialNumber,Manufacturer, DeviceID, Model, PNPDeviceID, MediaType, Size from Win32_DiskDrive");
                using (ManagementObjectSearcher mos = new ManagementObjectSearcher(Query))
                {
                    foreach (ManagementObject mo in mos.Get())
                    {
                        // A missing MediaType gives null, which compares unequal, so such drives
                        // are skipped along with any other media type; the comparison is
                        // case-sensitive.
                        string interface_type = mo["MediaType"] as string;
                        if (string.Compare(interface_type, "Fixed hard disk media") == 0)
                        {
                            string model = mo["Model"] as string;
                            string manufacturer = mo["Manufacturer"] as string;
                            string serial_num = mo["SerialNumber"] as string;
                            // A size that cannot be converted leaves the capacity at 0.
                            long size = 0;
                            try
                            {
                                size = Convert.ToInt64(mo["Size"]);
                            }
                            catch (Exception)
                            {
                            }
                            // Keyed by the volume object, with its partition offset as the value,
                            // so sorting by value orders the volumes by their place on the disk.
                            Dictionary<DeviceVolumeInfo, ulong> volDict = new Dictionary<DeviceVolumeInfo, ulong>();
                            foreach (ManagementObject partObject in mo.GetRelated("Win32_DiskPartition"))
                            {
                                foreach (ManagementBaseObject partObject2 in partObject.GetRelated("Win32_LogicalDisk"))
                                {
                                    string diskname = partObject2["Name"].ToString().ToLower();
                                    ulong startingOffset = (ulong)partObject["StartingOffset"];
                                    DriveInfo driverInfo = new DriveInfo(diskname);
                                    DeviceVolumeInfo entity = new DeviceVolumeInfo();
                                    entity.device_cap = size;
                                    entity.device_manufacturer = manufacturer.Trim();
                                    entity.device_model = model.Trim();
                                    entity.device_sn = serial_num.Trim();
                                    entity.device_vid = "";
                                    entity.volume_cap = driverInfo.TotalSize;
                                    entity.volume_format = driverInfo.DriveFormat;
                                    // Compares drive letters only: diskname "c:" and osPath "c:\"
                                    // match on 'c', so the volume holding the Windows folder is
                                    // flagged.
                                    entity.volume_isOS = diskname[0] == osPath[0];
                                    entity.volume_name = "";
                                    entity.volume_used = driverInfo.TotalSize - driverInfo.TotalFreeSpace;
                                    volDict[entity] = startingOffset;
                                }
                            }
                            volDict = volDict.OrderBy(o => o.Value).ToDictionary(p => p.Key, o => o.Value);
                            int volnamecount = 1;
                            foreach (var pair in volDict)
                            {
                                var vol = pair.Key;
                                // Names are assigned only after sorting, so numbering follows
                                // partition offset rather than the order in which WMI returned the
                                // partitions.
                                vol.volume_name = string.Format("Volume {0}", volnamecount);
                                volnamecount++;
                                DeviceConnect(vol);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Turns one volume description into a device-info payload with status "discovered",
        /// dropping volumes without a serial number and clamping negative sizes to 0. It only
        /// queues and does not signal, so it depends on its caller (ClientStart here) or the next
        /// timed cycle for sending.
        /// </summary>
        public void DeviceConnect(DeviceVolumeInfo volInfo)
        {
            if (string.IsNullOrEmpty(volInfo.device_sn))
            {
                LogHelper.WriteLine("DeviceConnect data invalid, ignore it");
                return;
            }
            LogHelper.WriteLine("Device discovered event: {0}, {1}", volInfo.device_sn, volInfo.volume_name);

            //DeviceInfo
            PayloadDeviceInfo payload = new PayloadDeviceInfo();
            payload.Activity_id = (int)ActivityIds.DeviceInfo;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
            payload.Serial_num = volInfo.device_sn;
            payload.Capacity_device = volInfo.device_cap > 0 ? volInfo.device_cap : 0;
            payload.Capacity_volume = volInfo.volume_cap > 0 ? volInfo.volume_cap : 0;
            payload.Bytes_used = volInfo.volume_used > 0 ? volInfo.volume_used : 0;
            payload.Device_status = "discovered";
            payload.Volume = volInfo.volume_name;
            payload.Vid = volInfo.device_vid;
            payload.Manufacturer = volInfo.device_manufacturer;
            payload.Model = volInfo.device_model;
            payload.Format_type = volInfo.volume_format;
            payload.Is_os_volume = volInfo.volume_isOS;

            AddUploadTask(payload);
        }

        /// <summary>
        /// Queues a device-connected payload with status "lost" and no signal, so it goes out with
        /// the next cycle.
        /// </summary>
        public void DeviceLost(string sn)
        {
            if (string.IsNullOrEmpty(sn))
            {
                LogHelper.WriteLine("DeviceLost data invalid, ignore it");
                return;
            }
            LogHelper.WriteLine("Device lost event: {0}", sn);

            //DeviceConnected
            PayloadDeviceConnected payload = new PayloadDeviceConnected();
            payload.Activity_id = (int)ActivityIds.DeviceLost;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
            payload.Serial_num = sn;
            payload.Device_status = "lost";

            AddUploadTask(payload);
        }

        /// <summary>
        /// Same shape as DeviceLost with status "heartbeat"; SaveData stores both ids in the same
        /// device-connected list.
        /// </summary>
        public void DeviceHeartBeat(string sn)
        {
            if (string.IsNullOrEmpty(sn))
            {
                LogHelper.WriteLine("DeviceHeartBeat data invalid, ignore it");
                return;
            }
            LogHelper.WriteLine("Device heart beat event: {0}", sn);

            //DeviceConnected
            PayloadDeviceConnected payload = new PayloadDeviceConnected();
            payload.Activity_id = (int)ActivityIds.DeviceHeartBeat;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
            payload.Serial_num = sn;
            payload.Device_status = "heartbeat";

            AddUploadTask(payload);
        }

        /// <summary>
        /// Queues one payload per plan and signals once after all of them; plans rejected by the
        /// single-plan overload are skipped without stopping the rest.
        /// </summary>
        public void BackupCreate(List<PlanData> plans)
        {
            foreach(var plan in plans) {
                BackupCreate(plan);
            }
            SetTaskEvent();
        }

        /// <summary>
        /// Checks and queues a backup-creation payload without signalling. Trim writes the cleaned
        /// id back into the caller's plan object, so the caller sees the change too.
        /// </summary>
        public void BackupCreate(PlanData plan)
        {
	        LogHelper.WriteLine("BackupCreate event");
            if(plan == null)
            {
                LogHelper.WriteLine("BackupCreate data invalid, ignore it");
            return;
            }
            // For example, an id of "abc" followed by two NUL characters becomes "abc", and an id
            // made only of NUL characters becomes empty and is rejected below.
            plan.backup_id = Trim(plan.backup_id);
            if(string.IsNullOrEmpty(plan.backup_id))
            {
                LogHelper.WriteLine("BackupCreate data invalid, ignore it");
                return;
            }

            LogHelper.WriteLine("Backup create event: {0}, {1}",
                plan.backup_id, plan.sn);

            //Backup create
            PayloadBackupCreate payload = new PayloadBackupCreate();
            payload.Activity_id = (int)ActivityIds.BackupCreate;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
            payload.backup_uuid = plan.backup_id;
            payload.Serial_num = plan.sn;
            payload.Backup_type = plan.bBackupNow ? "Default" : "Custom";
            payload.Backup_def = plan.bDefaultSetting;
            payload.Backup_per = plan.bPersonal;
            payload.Backup_doc = plan.bDocument;
            payload.Backup_music = plan.bMusic;
            payload.Backup_pic = plan.bPicture;
            payload.Backup_vid = plan.bVideo;
            payload.Backup_custom = plan.bCustom;
            payload.Backup_schedule = plan.schedule;

            // The target type picks the device text and which of the cloud and NAS fields is
            // filled; any other targetType leaves Backup_device, Backup_cloud and Backup_NAS
            // unset.
            switch(plan.targetType) {
            case TargetType.Das:
                payload.Backup_device = "DAS Device";
                payload.Backup_cloud = null;
                payload.Backup_NAS = null;
                break;
            case TargetType.Nas:
                payload.Backup_device = "NAS Device share";
                payload.Backup_cloud = null;
                payload.Backup_NAS = plan.bPublic ? "Public Share" : "Private Share";
                break;
            case TargetType.Cloud:
                payload.Backup_device = "Cloud";
                payload.Backup_cloud = plan.backupCloud;
                payload.Backup_NAS = null;
                break;
            }

            AddUploadTask(payload);
        }

        /// <summary>
        /// Rejects ids that are empty after NUL and whitespace trimming, then queues and signals.
        /// </summary>
        public void BackupDelete(string planid)
        {
            planid = Trim(planid);
            if (string.IsNullOrEmpty(planid))
            {
                LogHelper.WriteLine("BackupDelete data invalid, ignore it");
                return;
            }
            LogHelper.WriteLine("BackupDelete event: {0}", planid);

            //Backup Delete
            PayloadBackupDelete payload = new PayloadBackupDelete();
            payload.Activity_id = (int)ActivityIds.BackupDelete;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
            payload.backup_uuid = planid;
            AddUploadTask(payload);

            SetTaskEvent();
        }

        /// <summary>
        /// Requires both a job name and a backup id. Before queuing it makes sure a file named
        /// jobName plus ".m" exists; the name is used as given, so a relative jobName resolves
        /// against the process's current directory. Does not signal.
        /// </summary>
        public void BackupManual(string jobName, string backupId, string targetSn)
        {
            backupId = Trim(backupId);
            if (string.IsNullOrEmpty(jobName) || string.IsNullOrEmpty(backupId))
            {
                LogHelper.WriteLine("BackupManual data invalid, ignore it");
                return;
            }

            LogHelper.WriteLine("Backup manual event: {0}, {1}", backupId, targetSn);
            string filename = jobName + ".m";

            //May have no permission
            if (!File.Exists(filename))
            {
                File.Create(filename);
            }

            PayloadBackupRun payload = new PayloadBackupRun();
            payload.Activity_id = (int)ActivityIds.BackupManual;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
            payload.Backup_uuid = backupId;
            payload.Serial_num = targetSn;
            // Same cloud-name rule as LoadAutoRunData: these target names are not reported as
            // serial numbers.
            if (targetSn == "Dropbox"
                || targetSn == "GoogleDrive"
                || targetSn == "Google Drive")
            {
                payload.Serial_num = null;
            }
            AddUploadTask(payload);
        }

        /// <summary>
        /// Queues an automatic backup run without signalling; targetSn is passed through as given.
        /// </summary>
        public void BackupAuto(string backupId, string targetSn)
        {
            backupId = Trim(backupId);
            if (string.IsNullOrEmpty(backupId))
            {
                LogHelper.WriteLine("BackupAuto data invalid, ignore it");
                return;
            }

            LogHelper.WriteLine("Backup auto event: {0}, {1}", backupId, targetSn);
            PayloadBackupRun payload = new PayloadBackupRun();
            payload.Activity_id = (int)ActivityIds.BackupAuto;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
            payload.Backup_uuid = backupId;
            payload.Serial_num = targetSn;
            AddUploadTask(payload);
        }

        /// <summary>
        /// Negative file counts are clamped, so -5 is sent as 0; bOriginal picks "Original" or
        /// "UserSelected" as the location.
        /// </summary>
        public void Restore(string backupId, string targetSn, bool bOriginal, long files)
        {
            backupId = Trim(backupId);
            if (string.IsNullOrEmpty(backupId))
            {
                LogHelper.WriteLine("Restore data invalid, ignore it");
                return;
            }

            files = files > 0 ? files : 0;

            LogHelper.WriteLine("Restore event: {0}, {1}, {2},{3}", backupId, targetSn, bOriginal, files);
            PayloadRestore payload = new PayloadRestore();
            payload.Activity_id = (int)ActivityIds.Restore;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
            payload.Backup_uuid = backupId;
            payload.Serial_num = targetSn;
            payload.Restore_location = bOriginal ? "Original" : "UserSelected";
            payload.Restore_files = files;
            AddUploadTask(payload);

            SetTaskEvent();
        }

        /// <summary>
        /// Queues and signals. SaveData has no case for DriveUnreadable, so if the upload fails
        /// this payload is not stored for retry.
        /// </summary>
        public void UnreadableDevice(string sn)
        {
            if (string.IsNullOrEmpty(sn))
            {
                LogHelper.WriteLine("UnreadableDevice data invalid, ignore it");
                return;
            }

            LogHelper.WriteLine("UnreadableDevice event: {0}", sn);

            //Drive Unreadable
            PayloadUnreadbleDrive payload = new PayloadUnreadbleDrive();
            payload.Activity_id = (int)ActivityIds.DriveUnreadable;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
            payload.Serial_num = sn;
            AddUploadTask(payload);

            SetTaskEvent();
        }

        /// <summary>
        /// Carries only the activity id and timestamp; like DriveUnreadable, its id has no case in
        /// SaveData.
        /// </summary>
        public void ParagonWin()
        {
            LogHelper.WriteLine("ParagonWin event");
            PayloadParagonWin payload = new PayloadParagonWin();
            payload.Activity_id = (int)ActivityIds.ParagonWin;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
            AddUploadTask(payload);

            SetTaskEvent();
        }

        /// <summary>
        /// No range check is done on rating or comments; both are sent as given.
        /// </summary>
        public void Rating(int rating, string comments)
        {
            LogHelper.WriteLine("Rating event: {0}, {1}", rating, comments);

            //rating
            PayloadRating payload = new PayloadRating();
            payload.Activity_id = (int)ActivityIds.Rating;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
            payload.Star_rating = rating;
            payload.Star_comment = comments;
            AddUploadTask(payload);

            SetTaskEvent();
        }

        /// <summary>
        /// DisplayRating, BackRating and CancelRating differ only in Activity_id and share the
        /// PayloadOperateRating type and its store.
        /// </summary>
        public void DisplayRating()
        {
            LogHelper.WriteLine("DisplayRating event");
            PayloadOperateRating payload = new PayloadOperateRating();
            payload.Activity_id = (int)ActivityIds.DisplayRating;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
            AddUploadTask(payload);

            SetTaskEvent();
        }

        public void BackRating()
        {
            LogHelper.WriteLine("BackRating event");
            PayloadOperateRating payload = new PayloadOperateRating();
            payload.Activity_id = (int)ActivityIds.BackRating;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
            AddUploadTask(payload);

            SetTaskEvent();
        }
        public void CancelRating()
        {
            LogHelper.WriteLine("CancelRating event");

            PayloadOperateRating payload = new PayloadOperateRating();
            payload.Activity_id = (int)ActivityIds.CancelRating;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
            AddUploadTask(payload);

            SetTaskEvent();
        }
        /// <summary>
        /// Requires a serial; bOk is reported as "Pass" or "Fail".
        /// </summary>
        public void DriveTest(string sn, bool bOk)
        {
            if (string.IsNullOrEmpty(sn))
            {
                LogHelper.WriteLine("DriveTest data invalid, ignore it");
                return;
            }

            LogHelper.WriteLine("DriveTest event: {0}, {1}", sn, bOk);

            //Drive test
            PayloadDriveTest payload = new PayloadDriveTest();
            payload.Activity_id = (int)ActivityIds.DriveTest;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
            payload.Serial_num = sn;
            payload.Drive_test = bOk ? "Pass" : "Fail";
            AddUploadTask(payload);

            SetTaskEvent();
        }

        /// <summary>
        /// Records the upload time and saves the settings before building any payload, so the time
        /// is updated even when the list is empty or every entry is skipped. Entries with an empty
        /// serial are skipped, negative counts and sizes become 0, and one signal follows the whole
        /// loop.
        /// </summary>
        public void MonthlyReport(List<DeviceCollectData> Datas)
        {
            if (Datas == null)
            {
                LogHelper.WriteLine("MonthlyReport datas invalid, ignore it");
                return;
            }

            // Stored in the current culture's default DateTime format, unlike the fixed fallback
            // in the getter.
            LastMonthlyUploadTime = DateTime.Now.ToString();

            //Save LastMonthlyReportTime
            SaveUserDataHelperXML();
            foreach (var data in Datas)
            {
                if (string.IsNullOrEmpty(data.sn))
                {
                    LogHelper.WriteLine("MonthlyReport data invalid, ignore it");
                    continue;
                }
                LogHelper.WriteLine("MonthlyReport event: {0}", data.sn);
                PayloadMonthlyReport payload = new PayloadMonthlyReport();
                payload.Activity_id = (int)ActivityIds.MonthlyReport;
                payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
                payload.Serial_num = data.sn;
                payload.Volume = data.vol;
                payload.FileCount_music = data.music_count > 0 ? data.music_count : 0;
                payload.FileSize_music = data.music_size > 0 ? data.music_size : 0;
                payload.FileCount_video = data.video_count > 0 ? data.video_count : 0;
                payload.FileSize_video = data.video_size > 0 ? data.video_size : 0;
                payload.FileCount_doc = data.doc_count > 0 ? data.doc_count : 0;
                payload.FileSize_doc = data.doc_size > 0 ? data.doc_size : 0;
                payload.FileCount_game = data.game_count > 0 ? data.game_count : 0;
                payload.FileSize_game = data.game_size > 0 ? data.game_size : 0;
                payload.FileCount_photo = data.photo_count > 0 ? data.photo_count : 0;
                payload.FileSize_photo = data.photo_size > 0 ? data.photo_size : 0;
                payload.FileCount_archive = data.archive_count > 0 ? data.archive_count : 0;
                payload.FileSize_archive = data.archive_size > 0 ? data.archive_size : 0;
                payload.FileCount_backup = data.backup_count > 0 ? data.backup_count : 0;
                payload.FileSize_backup = data.backup_size > 0 ? data.backup_size : 0;
                payload.FileCount_other = data.other_count > 0 ? data.other_count : 0;
                payload.FileSize_other = data.other_size > 0 ? data.other_size : 0;
                AddUploadTask(payload);
            }

            SetTaskEvent();
        }

        /// <summary>
        /// Empty site names are rejected and negative item counts become 0 before queuing and
        /// signalling.
        /// </summary>
        public void SocialShare(string site, long itemCount)
        {
            if (string.IsNullOrEmpty(site))
            {
                LogHelper.WriteLine("SocialShare data invalid, ignore it");
                return;
            }
            itemCount = itemCount > 0 ? itemCount : 0;

            LogHelper.WriteLine("SocialShare event: {0}, {1}", site, itemCount);
            PayloadSocialShare payload = new PayloadSocialShare();
            payload.Activity_id = (int)ActivityIds.SocialShare;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
            payload.Social_share = site;
            payload.Item_count = itemCount;
            AddUploadTask(payload);

            SetTaskEvent();
        }

        /// <summary>
        /// Same checks and clamping as SocialShare, stored under the social-save activity id.
        /// </summary>
        public void SocialSave(string site, long itemCount)
        {
            if (string.IsNullOrEmpty(site))
            {
                LogHelper.WriteLine("SocialSave data invalid, ignore it");
                return;
            }
            itemCount = itemCount > 0 ? itemCount : 0;
            
            LogHelper.WriteLine("SocialSave event: {0}, {1}", site, itemCount);
            PayloadSocialSave payload = new PayloadSocialSave();
            payload.Activity_id = (int)ActivityIds.SocialSave;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
            payload.Social_save = site;
            payload.Item_count = itemCount;
            AddUploadTask(payload);

            SetTaskEvent();
        }

        /// <summary>
        /// Carries only the activity id and timestamp, and signals right away.
        /// </summary>
        public void MobileBackup()
        {
            LogHelper.WriteLine("MobileBackup event");
            PayloadMobileBackup payload = new PayloadMobileBackup();
            payload.Activity_id = (int)ActivityIds.MobileBackup;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
            AddUploadTask(payload);

            SetTaskEvent();
        }

        /// <summary>
        /// Requires a serial; bOn is reported as "on" or "off".
        /// </summary>
        public void LED(string sn, bool bOn)
        {
            if (string.IsNullOrEmpty(sn))
            {
                LogHelper.WriteLine("LED data invalid, ignore it");
                return;
            }

            LogHelper.WriteLine("LED event: {0}, {1}", sn, bOn);
            PayloadLED payload = new PayloadLED();
            payload.Activity_id = (int)ActivityIds.LED;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
            payload.Serial_num = sn;
            payload.LED_state = bOn ? "on" : "off";
            AddUploadTask(payload);

            SetTaskEvent();
        }

        /// <summary>
        /// Only the serial is required; state is passed through unchecked.
        /// </summary>
        public void Power(string sn, string state)
        {
            if (string.IsNullOrEmpty(sn))
            {
                LogHelper.WriteLine("Power data invalid, ignore it");
                return;
            }

            LogHelper.WriteLine("Power event: {0}, {1}", sn, state);
            PayloadPower payload = new PayloadPower();
            payload.Activity_id = (int)ActivityIds.Power;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
            payload.Serial_num = sn;
            payload.Power_state = state;
            AddUploadTask(payload);

            SetTaskEvent();
        }

        /// <summary>
        /// Requires a serial; a negative count is sent as 0.
        /// </summary>
        public void Thumbnail(string sn, long count)
        {
            if (string.IsNullOrEmpty(sn))
            {
                LogHelper.WriteLine("Thumbnail data invalid, ignore it");
                return;
            }
            count = count > 0 ? count : 0;

            LogHelper.WriteLine("Thumbnail event: {0}, {1}", sn, count);
            PayloadThumbnail payload = new PayloadThumbnail();
            payload.Activity_id = (int)ActivityIds.Thumbnail;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
            payload.Serial_num = sn;
            payload.Thumbnail = count;
            AddUploadTask(payload);

            SetTaskEvent();
        }

        /// <summary>
        /// Mirrors BackupCreate for smart copy: the plan id is trimmed in place on the caller's
        /// object and the NAS share is always reported as "Public Share". Unlike BackupCreate it
        /// signals the upload thread.
        /// </summary>
        public void SmartCopyCreate(PlanData plan)
        {
            LogHelper.WriteLine("SmartCopyCreate event");
            if (plan == null)
            {
                LogHelper.WriteLine("SmartCopyCreate data invalid, ignore it");
                return;
            }
            plan.backup_id = Trim(plan.backup_id);
            if (string.IsNullOrEmpty(plan.backup_id))
            {
                LogHelper.WriteLine("SmartCopyCreate data invalid, ignore it");
                return;
            }

            PayloadSmartCopyCreate payload = new PayloadSmartCopyCreate();
            payload.Activity_id = (int)ActivityIds.SmartCopyCreate;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();

            // When bPersonal is set, the four category flags are forced true on the caller's plan
            // before being copied, so a personal plan always reports documents, music, pictures
            // and videos.
            if (plan.bPersonal)
            {
                plan.bDocument = plan.bMusic = plan.bPicture = plan.bVideo = true;
            }

            payload.Serial_num = plan.sn;
            payload.Smartcopy_uuid = plan.backup_id;
            payload.Smartcopy_type = plan.bBackupNow ? "Default" : "Custom";
            payload.Smartcopy_NAS = "Public Share";
            payload.Smartcopy_def = plan.bDefaultSetting;
            payload.Smartcopy_per = plan.bPersonal;
            payload.Smartcopy_doc = plan.bDocument;
            payload.Smartcopy_music = plan.bMusic;
            payload.Smartcopy_pic = plan.bPicture;
            payload.Smartcopy_vid = plan.bVideo;
            payload.Smartcopy_custom = plan.bCustom;
            AddUploadTask(payload);

            SetTaskEvent();
        }

        /// <summary>
        /// Mirrors BackupDelete using the smart-copy id field.
        /// </summary>
        public void SmartCopyDelete(string planid)
        {
            planid = Trim(planid);
            if (string.IsNullOrEmpty(planid))
            {
                LogHelper.WriteLine("SmartCopyDelete data invalid, ignore it");
                return;
            }
            LogHelper.WriteLine("SmartCopyDelete event: {0}", planid);

            PayloadSmartCopyDelete payload = new PayloadSmartCopyDelete();
            payload.Activity_id = (int)ActivityIds.SmartCopyDelete;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
            payload.Smartcopy_uuid = planid;
            AddUploadTask(payload);

            SetTaskEvent();
        }

        /// <summary>
        /// Does not signal, so the daily counts go out with the next cycle; negative counts and
        /// sizes become 0.
        /// </summary>
        public void SmartCopyDaily(string planid, long fileCount, long fileSize)
        {
            planid = Trim(planid);
            if (string.IsNullOrEmpty(planid))
            {
                LogHelper.WriteLine("SmartCopyDaily data invalid, ignore it");
                return;
            }
            LogHelper.WriteLine("SmartCopyDaily event: {0}", planid);

            PayloadSmartCopyDaily payload = new PayloadSmartCopyDaily();
            payload.Activity_id = (int)ActivityIds.SmartCopyDaily;
            payload.TimeStamp = UtilityFunctions.GetCurrentTimeStamp();
            payload.Smartcopy_uuid = planid;
            payload.Smartcopy_FileCount = fileCount > 0 ? fileCount : 0;
            payload.Smartcopy_FileSize = fileSize > 0 ? fileSize : 0;
            AddUploadTask(payload);
        }

        /// <summary>
        /// Replaces NUL characters at both ends with spaces, then applies String.Trim, so the
        /// result has no leading or trailing NULs or whitespace; NULs between other characters are
        /// kept. For example NUL, NUL, 'a', 'b', ' ', NUL gives "ab". Null and empty input come
        /// back unchanged.
        /// </summary>
        private string Trim(string orgString)
        {
            if (string.IsNullOrEmpty(orgString))
            {
                return orgString;
            }

            char[] chars = orgString.ToCharArray();
            if (chars == null || chars.Length <= 0)
            {
                return orgString;
            }

            int i;
            // Stops at the first non-NUL character, so a leading space halts the scan: ' ', NUL,
            // 'a' keeps its NUL after String.Trim, because Trim removes only whitespace.
            for (i = 0; i < chars.Length; i++) {
                if (chars[i] == 0)
                {
                    chars[i] = ' ';
                } else
                {
                    break;
                }
            }

            int j;
            // When every character was NUL, the first loop has already made them all spaces, so
            // this loop stops at once and String.Trim returns an empty string.
            for (j=chars.Length-1; j>=0; j--) {
                if (chars[j] == 0)
                {
                    chars[j] = ' ';
                }
                else
                {
                    break;
                }
            }

            string result = new string(chars);
            result = result.Trim();
            return result;
        }
    }
}
