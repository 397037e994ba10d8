/*
 * Declares the named integer constants that NBEngineLib code and the dashboard use to select
 * engine properties and collections, license limits, job, backup, log, medium, server, script and
 * query kinds, and bit sets for delete and read options. No type here holds state or has methods,
 * and each enum has int as its underlying type. Many members carry explicit values, written partly
 * in hex and partly in decimal and not in numeric order, so a member's position says nothing of
 * its number. Members without an initializer take the previous value plus one. Where a member has
 * value 0, it is also what an unset field of that type holds.
 */
namespace NBEngineLib
{
    /// <summary>
    /// Each member has an explicit value, so moving lines leaves every number unchanged, while
    /// editing a number changes which member an int stored or received elsewhere maps to. Hex and
    /// decimal are mixed: 266 and 0x10b (267) are neighbours in value, and the list is not sorted.
    /// </summary>
    public enum NB_LICENSE_LIMITATION_TYPE
    {
        /// <summary>
        /// The only zero member, so it is also what an unset field or
        /// default(NB_LICENSE_LIMITATION_TYPE) holds.
        /// </summary>
        NB_LicenseLim_BIU_NULL = 0,
        NB_LicenseLim_BIU_Autobackup_OnlineBackup = 0x107,
        NB_LicenseLim_BIU_Backup_AdvancedBackupMethods = 266,
        NB_LicenseLim_BIU_Backup_AdvancedOptions = 0x10b,
        NB_LicenseLim_BIU_Backup_FileFilterProfiles = 0x10c,
        NB_LicenseLim_BIU_Backup_MultipleTargets = 270,
        NB_LicenseLim_BIU_Backup_OnlineStorage = 0x10f,
        /// <summary>
        /// 0x1e8 (488) is listed before 0x1e7 (487); a check on the int value needs the number, not
        /// the position.
        /// </summary>
        NB_LicenseLim_BIU_Backup_LIVEBackup = 0x1e8,
        NB_LicenseLim_BIU_Backup_NAS = 0x1e7,
        NB_LicenseLim_BIU_Compression = 0x193,
        /// <summary>
        /// Several members sit in a separate range from 0x2710 (10000) to 0x2715 (10005), each
        /// number used once; 0x2712, for example, is 10002.
        /// </summary>
        NB_LicenseLim_BIU_CreateDataSyncClient = 0x2715,
        NB_LicenseLim_BIU_DriveBackup_CreateAdvancedDisasterRecoveryMedia = 0x111,
        NB_LicenseLim_BIU_DriveBackup_CreateDisasterRecoveryMedia = 0x112,
        NB_LicenseLim_BIU_DriveBackup_FileExtractFromHDDImage = 0x113,
        NB_LicenseLim_BIU_DriveBackup_Restore = 0x114,
        NB_LicenseLim_BIU_FileBackup_Restore = 0x2712,
        NB_LicenseLim_BIU_General_AdvancedEncryption = 0x115,
        NB_LicenseLim_BIU_General_BackupButtonSupport = 0x117,
        NB_LicenseLim_BIU_General_NumberOfJobs = 0x11b,
        NB_LicenseLim_BIU_General_RSS_Feeds = 0x11c,
        NB_LicenseLim_BIU_ImageRecorder = 0x2714,
        NB_LicenseLim_BIU_Module_DriveBackup = 0x11e,
        NB_LicenseLim_BIU_Module_FileBackup = 0x11f,
        NB_LicenseLim_BIU_Module_Syncing = 0x120,
        NB_LicenseLim_BIU_Module_SystemBackup = 0x2710,
        NB_LicenseLim_BIU_Module_SystemRestore = 0x2711,
        NB_LicenseLim_BIU_Module_Verify = 0x2713,
        NB_LicenseLim_BIU_ShowToolsMenu = 0x191,
        NB_LicenseLim_BIU_UpgradeButton = 0x12e
    }

    /// <summary>
    /// No two members share a value. The numbers fall in runs 0 to 25, 102 to 106, 201 to 205 and
    /// 301 to 309, with gaps between them, so an int cast from inside a gap names no member.
    /// </summary>
    public enum NB_ONLINE_SERVICE_PROPERTY_TYPE
    {
        NB_ONLINE_SERVICE_LAST_BACKUP_RUN = 0x132,
        NB_ONLINE_SERVICE_PROPERTY_ACCOUNT_EXPIRE_DATE = 0x67,
        NB_ONLINE_SERVICE_PROPERTY_ACCOUNT_STATE = 0x66,
        NB_ONLINE_SERVICE_PROPERTY_ACCOUNT_STATE_MESSAGE = 0x68,
        NB_ONLINE_SERVICE_PROPERTY_ACCOUNT_USER_ACTION_LINK = 0x69,
        NB_ONLINE_SERVICE_PROPERTY_ACCOUNT_USER_ACTION_LINK_TEXT = 0x6a,
        NB_ONLINE_SERVICE_PROPERTY_AVAILABLE_TRANSFER_AMOUNT_DOWNLOAD = 0x130,
        NB_ONLINE_SERVICE_PROPERTY_AVAILABLE_TRANSFER_AMOUNT_TOTAL = 0x12e,
        NB_ONLINE_SERVICE_PROPERTY_AVAILABLE_TRANSFER_AMOUNT_UPLOAD = 0x12f,
        NB_ONLINE_SERVICE_PROPERTY_AVAILABLE_TRANSFER_VALID_UNTIL = 0x12d,
        NB_ONLINE_SERVICE_PROPERTY_CANCEL_FILE_DOWNLOAD = 0x18,
        NB_ONLINE_SERVICE_PROPERTY_CANCEL_SUBSCRIPTION_URL = 13,
        NB_ONLINE_SERVICE_PROPERTY_CURRENT_LOCAL_PATH = 0x17,
        NB_ONLINE_SERVICE_PROPERTY_CURRENT_ONLINE_PATH = 0x16,
        NB_ONLINE_SERVICE_PROPERTY_DISK_SERIAL = 20,
        NB_ONLINE_SERVICE_PROPERTY_EMAIL_ADDRESS = 6,
        NB_ONLINE_SERVICE_PROPERTY_FEATURE_ALLOWED = 15,
        NB_ONLINE_SERVICE_PROPERTY_FIRST_NAME = 0x12,
        NB_ONLINE_SERVICE_PROPERTY_IS_LOGGED_IN = 0x15,
        NB_ONLINE_SERVICE_PROPERTY_LAST_NAME = 0x13,
        NB_ONLINE_SERVICE_PROPERTY_LOST_PASSWORD_URL = 14,
        NB_ONLINE_SERVICE_PROPERTY_MAX_FILE_SIZE = 2,
        NB_ONLINE_SERVICE_PROPERTY_MIN_FILE_SIZE = 3,
        NB_ONLINE_SERVICE_PROPERTY_MY_ACCOUNT_URL = 12,
        NB_ONLINE_SERVICE_PROPERTY_NEW_EMAIL_ADDRESS = 7,
        NB_ONLINE_SERVICE_PROPERTY_NEW_PASSWORD = 10,
        NB_ONLINE_SERVICE_PROPERTY_PASSWORD = 9,
        NB_ONLINE_SERVICE_PROPERTY_REMEMBER_PASSWORD = 0x131,
        NB_ONLINE_SERVICE_PROPERTY_SELECTED_PRODUCT_ID = 0x11,
        NB_ONLINE_SERVICE_PROPERTY_SERVICE_INFO = 4,
        NB_ONLINE_SERVICE_PROPERTY_STATUS = 5,
        NB_ONLINE_SERVICE_PROPERTY_STORAGE_CAPACITY = 0xc9,
        NB_ONLINE_SERVICE_PROPERTY_STORAGE_FREE_SPACE = 0xca,
        NB_ONLINE_SERVICE_PROPERTY_STORAGE_NO_OF_FILES = 0xcc,
        NB_ONLINE_SERVICE_PROPERTY_STORAGE_NO_OF_FOLDERS = 0xcd,
        /// <summary>
        /// STORAGE_TOTAL_SPACE is 0, so an unset field of this type reads as this property rather
        /// than as none.
        /// </summary>
        NB_ONLINE_SERVICE_PROPERTY_STORAGE_TOTAL_SPACE = 0,
        NB_ONLINE_SERVICE_PROPERTY_STORAGE_USED_SPACE = 0xcb,
        NB_ONLINE_SERVICE_PROPERTY_SUBSCRIBE_URL = 0x19,
        NB_ONLINE_SERVICE_PROPERTY_TERMS_AND_CONDITIONS = 11,
        NB_ONLINE_SERVICE_PROPERTY_TRANSFER_AMOUNT_DOWNLOAD = 0x135,
        NB_ONLINE_SERVICE_PROPERTY_TRANSFER_AMOUNT_TOTAL = 0x133,
        NB_ONLINE_SERVICE_PROPERTY_TRANSFER_AMOUNT_UPLOAD = 0x134,
        NB_ONLINE_SERVICE_PROPERTY_USER_BAND_WIDTH = 1,
        NB_ONLINE_SERVICE_PROPERTY_USER_ID = 8,
        NB_ONLINE_SERVICE_PROPERTY_VERSION = 0x10
    }

    /// <summary>
    /// Single member, value 0, which is also the type's default.
    /// </summary>
    public enum NB_PATHLIST_ITEM_COLLECTION
    {
        NB_PATHLIST_ITEM_COLLECTION_PATHS
    }

    /// <summary>
    /// Listed as 1, 2, 0; TYPE is 0 and is the default.
    /// </summary>
    public enum NB_PATHLIST_ITEM_PROPERTY
    {
        NB_PATHLIST_ITEM_PROPERTY_IS_DEFAULT = 1,
        NB_PATHLIST_ITEM_PROPERTY_IS_EXCLUDED = 2,
        NB_PATHLIST_ITEM_PROPERTY_TYPE = 0
    }

    /// <summary>
    /// Values 0 to 4 with no gap, NAME being 0 and so the default.
    /// </summary>
    public enum NB_PATH_ITEM_PROPERTY
    {
        NB_PATH_ITEM_PROPERTY_DEVICE_UID = 1,
        NB_PATH_ITEM_PROPERTY_NAME = 0,
        NB_PATH_ITEM_PROPERTY_PATH = 2,
        NB_PATH_ITEM_PROPERTY_ROOTPATH = 3,
        NB_PATH_ITEM_PROPERTY_VOLUME_SERIAL_NUMBER = 4
    }

    /// <summary>
    /// No member has value 0, so default(NB_PREFERENCES_PROPERTY_TYPE) and any unset field hold a
    /// value outside the list, and Enum.IsDefined on it returns false. The values are distinct and
    /// range from 1 to 110.
    /// </summary>
    public enum NB_PREFERENCES_PROPERTY_TYPE
    {
        NB_PREFERENCES_PROPERTY_ALTERNATE_STREAMS = 0x22,
        NB_PREFERENCES_PROPERTY_BACKUPLOCALFILE = 0x1f,
        NB_PREFERENCES_PROPERTY_CACHEFILESPATH = 0x30,
        NB_PREFERENCES_PROPERTY_CHANGELANGUAGE = 0x34,
        NB_PREFERENCES_PROPERTY_CHECK_AUTOMATIC_UPDATES = 0x59,
        NB_PREFERENCES_PROPERTY_CLIENT_ID = 13,
        NB_PREFERENCES_PROPERTY_DATABASEENABLE = 0x31,
        NB_PREFERENCES_PROPERTY_DATABASEPATH = 50,
        NB_PREFERENCES_PROPERTY_DIRPATH = 1,
        NB_PREFERENCES_PROPERTY_EA_ATTRIBUTES = 0x23,
        NB_PREFERENCES_PROPERTY_EMAIL_ENABLE = 0x56,
        NB_PREFERENCES_PROPERTY_ENABLEFTPHOSTS = 0x2d,
        NB_PREFERENCES_PROPERTY_ENABLEPROXY = 0x2e,
        /// <summary>
        /// ERROR and ERRORPATH are 80 and 81; SUCCESS and SUCCESSPATH (78, 79), WAITDISC and
        /// WAITDISCPATH (82, 83) and JOBSTART and JOBSTARTPATH (84, 85) are likewise paired on
        /// adjacent numbers.
        /// </summary>
        NB_PREFERENCES_PROPERTY_ERROR = 80,
        NB_PREFERENCES_PROPERTY_ERRORPATH = 0x51,
        NB_PREFERENCES_PROPERTY_EULAACCEPTED = 0x16,
        NB_PREFERENCES_PROPERTY_EXPLORERMENUS = 8,
        NB_PREFERENCES_PROPERTY_FILES = 4,
        NB_PREFERENCES_PROPERTY_FILESPLITMINSIZEFORDISC = 0x12,
        NB_PREFERENCES_PROPERTY_HARD_LINKS = 0x21,
        NB_PREFERENCES_PROPERTY_IMAGEREADER = 0x13,
        NB_PREFERENCES_PROPERTY_IMAGERECORDER = 6,
        NB_PREFERENCES_PROPERTY_IMPORTOLDMETADATA = 0x6b,
        NB_PREFERENCES_PROPERTY_JOBSTART = 0x54,
        NB_PREFERENCES_PROPERTY_JOBSTARTPATH = 0x55,
        NB_PREFERENCES_PROPERTY_LANGUAGE = 12,
        NB_PREFERENCES_PROPERTY_LOGFILENAME = 0x2a,
        NB_PREFERENCES_PROPERTY_LOGNEROAPI = 0x27,
        NB_PREFERENCES_PROPERTY_LOGTYPE = 0x26,
        NB_PREFERENCES_PROPERTY_MAX_JOB_COUNT = 0x66,
        NB_PREFERENCES_PROPERTY_MAXDRIVESPEED = 7,
        NB_PREFERENCES_PROPERTY_MSGBOXFLAGS = 9,
        NB_PREFERENCES_PROPERTY_NEROAPI = 0x33,
        NB_PREFERENCES_PROPERTY_NEROAPISERIAL = 20,
        NB_PREFERENCES_PROPERTY_NTFSWRITEABLE = 11,
        NB_PREFERENCES_PROPERTY_OBJECT_ID_ATTRIBUTES = 0x24,
        NB_PREFERENCES_PROPERTY_ONE_CLICK_BACKUP_TYPE = 109,
        NB_PREFERENCES_PROPERTY_OVERWRITE = 0x57,
        NB_PREFERENCES_PROPERTY_OVERWRITELOG = 40,
        NB_PREFERENCES_PROPERTY_PROXYTYPE = 0x2f,
        NB_PREFERENCES_PROPERTY_RESET_TO_DEFAULT_SETTINGS = 0x67,
        NB_PREFERENCES_PROPERTY_RESULT = 0x17,
        NB_PREFERENCES_PROPERTY_SAMELOCALFILE = 0x1e,
        NB_PREFERENCES_PROPERTY_SAVESTATE = 0x65,
        NB_PREFERENCES_PROPERTY_SECURITY_ATTRIBUTES = 0x20,
        NB_PREFERENCES_PROPERTY_SERIAL = 3,
        NB_PREFERENCES_PROPERTY_SETUPWINDOW = 0x69,
        NB_PREFERENCES_PROPERTY_SHOW_ABORT_TASK_DIALOG = 0x5b,
        NB_PREFERENCES_PROPERTY_SHOW_ADVERTISING_DIALOG = 0x68,
        NB_PREFERENCES_PROPERTY_SHOW_ALL_MESSAGES = 0x63,
        NB_PREFERENCES_PROPERTY_SHOW_BOOTABLE_DISC_TASK_DIALOG = 0x5c,
        NB_PREFERENCES_PROPERTY_SHOW_DRIVEBACKUP_TASK_DIALOG = 0x5f,
        NB_PREFERENCES_PROPERTY_SHOW_DRIVEBACKUP_WARNING_INUSE = 0x6c,
        NB_PREFERENCES_PROPERTY_SHOW_DRIVERESTORE_TASK_DIALOG = 0x60,
        NB_PREFERENCES_PROPERTY_SHOW_FILEBACKUP_TASK_DIALOG = 0x5e,
        NB_PREFERENCES_PROPERTY_SHOW_FILERESTORE_TASK_DIALOG = 0x61,
        NB_PREFERENCES_PROPERTY_SHOW_NBAGENT_AUTOBACKUP = 0x6a,
        NB_PREFERENCES_PROPERTY_SHOW_ONE_CLICK_BACKUP_TARGET_WARNING = 110,
        NB_PREFERENCES_PROPERTY_SHOW_RESTORE_TASK_DIALOG = 0x58,
        NB_PREFERENCES_PROPERTY_SHOW_SAVESTATE_TASK_DIALOG = 90,
        NB_PREFERENCES_PROPERTY_SHOW_SYNC_STANDALONE_TASK_DIALOG = 0x5d,
        NB_PREFERENCES_PROPERTY_SHOW_SYNCBACKUP_TASK_DIALOG = 0x62,
        NB_PREFERENCES_PROPERTY_SHOW_VERIFYBACKUP_TASK_DIALOG = 100,
        NB_PREFERENCES_PROPERTY_SHUTDOWNTYPE = 0x11,
        NB_PREFERENCES_PROPERTY_SIMULATE = 5,
        NB_PREFERENCES_PROPERTY_SIZEWARNING = 0x1b,
        NB_PREFERENCES_PROPERTY_SPLITFTPARCHIVESIZE = 0x2c,
        NB_PREFERENCES_PROPERTY_SUCCESS = 0x4e,
        NB_PREFERENCES_PROPERTY_SUCCESSPATH = 0x4f,
        NB_PREFERENCES_PROPERTY_SYMBOLIC_LINKS = 0x25,
        NB_PREFERENCES_PROPERTY_TEMP_PATH = 2,
        NB_PREFERENCES_PROPERTY_TOOLTIPS = 10,
        NB_PREFERENCES_PROPERTY_USEUPDATEDPREF = 0x19,
        NB_PREFERENCES_PROPERTY_WAITDISC = 0x52,
        NB_PREFERENCES_PROPERTY_WAITDISCPATH = 0x53,
        NB_PREFERENCES_PROPERTY_WARNMINSIZE = 0x1a
    }

    /// <summary>
    /// The 64 members use each value from 0 to 63 exactly once, with ACTIVE_PROFILE_TYPE at 0 as
    /// the default; a new member needs 64 or above, or two names would share one number and
    /// ToString could return either.
    /// </summary>
    public enum NB_PROFILE_PROPERTY_TYPE
    {
        NB_PROFILE_PROPERTY_ACTIVE_PROFILE_TYPE = 0,
        NB_PROFILE_PROPERTY_ANONYMOUS = 8,
        NB_PROFILE_PROPERTY_ARCHIVE = 0x20,
        NB_PROFILE_PROPERTY_DATEFILTEROPTION = 20,
        NB_PROFILE_PROPERTY_DATEFILTERTYPE = 0x13,
        NB_PROFILE_PROPERTY_EMAIL_AUTH_TYPE = 0x2d,
        NB_PROFILE_PROPERTY_EMAIL_EVENT_FLAG_LOGFILE = 0x35,
        NB_PROFILE_PROPERTY_EMAIL_EVENT_ID = 0x31,
        NB_PROFILE_PROPERTY_EMAIL_EVENT_LIST = 0x2e,
        NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_CC_LIST = 0x34,
        NB_PROFILE_PROPERTY_EMAIL_EVENT_RECIPIENTS_TO_LIST = 0x33,
        NB_PROFILE_PROPERTY_EMAIL_EVENT_SUBJECT = 50,
        NB_PROFILE_PROPERTY_EMAIL_FLAG_MAPI = 0x3b,
        NB_PROFILE_PROPERTY_EMAIL_FLAG_SSL = 0x30,
        NB_PROFILE_PROPERTY_EMAIL_FROM = 0x2f,
        NB_PROFILE_PROPERTY_EMAIL_PROFILE_DESC = 0x2c,
        NB_PROFILE_PROPERTY_EMAIL_PROFILE_NAME = 0x2b,
        NB_PROFILE_PROPERTY_EXTENSION_LIST = 0x10,
        NB_PROFILE_PROPERTY_FFROMYEAR = 0x17,
        /// <summary>
        /// The four FILTER_*_INCLUDE members take the top of the range: MUSIC 60, DOCUMENTI_NCLUDE
        /// 61, VIDEO 62, PHOTO 63.
        /// </summary>
        NB_PROFILE_PROPERTY_FILTER_DOCUMENTI_NCLUDE = 0x3d,
        NB_PROFILE_PROPERTY_FILTER_MUSIC_INCLUDE = 60,
        NB_PROFILE_PROPERTY_FILTER_PHOTO_INCLUDE = 0x3f,
        NB_PROFILE_PROPERTY_FILTER_VIDEO_INCLUDE = 0x3e,
        NB_PROFILE_PROPERTY_FILTERDESC = 0x27,
        NB_PROFILE_PROPERTY_FILTERNAME = 13,
        NB_PROFILE_PROPERTY_FILTERTYPE = 14,
        NB_PROFILE_PROPERTY_FROMDAY = 0x15,
        NB_PROFILE_PROPERTY_FROMMONTH = 0x16,
        NB_PROFILE_PROPERTY_FTP_SERVER_TYPE = 0x3a,
        NB_PROFILE_PROPERTY_HIDDEN = 0x1f,
        NB_PROFILE_PROPERTY_HOSTADDRESS = 1,
        NB_PROFILE_PROPERTY_HOSTNAME = 2,
        NB_PROFILE_PROPERTY_INCLUDED = 0x2a,
        NB_PROFILE_PROPERTY_INCLUDEARCHIVE = 0x24,
        NB_PROFILE_PROPERTY_INCLUDEHIDDEN = 0x23,
        NB_PROFILE_PROPERTY_INCLUDEREADONLY = 0x22,
        NB_PROFILE_PROPERTY_INCLUDESYSTEM = 0x25,
        NB_PROFILE_PROPERTY_MODIFIED = 9,
        NB_PROFILE_PROPERTY_PASSIVEMODE = 10,
        NB_PROFILE_PROPERTY_PASSWORD = 3,
        NB_PROFILE_PROPERTY_PATH_LIST = 0x11,
        NB_PROFILE_PROPERTY_PATTERNSTRING = 0x26,
        NB_PROFILE_PROPERTY_PORTNUMBER = 4,
        NB_PROFILE_PROPERTY_PPREVMONTH = 0x1b,
        NB_PROFILE_PROPERTY_PREVDAY = 0x1c,
        NB_PROFILE_PROPERTY_PROXY_GET_FOR_URL_LIST = 0x38,
        NB_PROFILE_PROPERTY_PROXY_IS_AUTHENTICATION = 0x37,
        NB_PROFILE_PROPERTY_PROXY_SERVER_TYPE = 0x36,
        NB_PROFILE_PROPERTY_PROXY_SET_FOR_URL = 0x39,
        NB_PROFILE_PROPERTY_READONLY = 30,
        NB_PROFILE_PROPERTY_RETRY_DELAY = 12,
        NB_PROFILE_PROPERTY_ROOTFOLDER = 5,
        NB_PROFILE_PROPERTY_SERVERTYPE = 6,
        NB_PROFILE_PROPERTY_SIZEFILTERTYPE = 0x12,
        NB_PROFILE_PROPERTY_STANDARDFILTERNAME = 40,
        NB_PROFILE_PROPERTY_STANDARDFILTERTYPE = 15,
        NB_PROFILE_PROPERTY_STANDARDFILTERTYPE_STRING = 0x29,
        NB_PROFILE_PROPERTY_SYSTEM = 0x21,
        NB_PROFILE_PROPERTY_SZFILTERSIZE = 0x1d,
        NB_PROFILE_PROPERTY_TODAY = 0x18,
        NB_PROFILE_PROPERTY_TOMONTH = 0x19,
        NB_PROFILE_PROPERTY_TOTAL_RECONNECT_ATTEMPTS = 11,
        NB_PROFILE_PROPERTY_TOYEAR = 0x1a,
        NB_PROFILE_PROPERTY_USERNAME = 7
    }

    /// <summary>
    /// Custom is 0 and so the default, not UnKnown; a field left unset reads as Custom.
    /// </summary>
    public enum PATHLIST_TYPE
    {
        Music = 3,
        Personal = 1,
        Custom = 0,
        /// <summary>
        /// The only negative member; as an int it sorts below all others, so a test such as value
        /// &gt;= Custom excludes it.
        /// </summary>
        UnKnown = -1,
        Documents = 2,
        Images = 4,
        Videos = 5,
        AllLocalFiles = 6
    }

    // The enums below are named by the dashboard and by this library's interfaces but the tree held
    // no declaration of them: each has the members that its callers name, numbered in order, since
    // the engine's type library is not in the tree.

    public enum NB_ERROR_CODE
    {
        /// <summary>
        /// EC_SUCCESS takes 0 and EC_UNKNOWN 1, so an unset NB_ERROR_CODE reads as success.
        /// </summary>
        EC_SUCCESS,
        EC_UNKNOWN,
    }

    public enum NB_FEATURE_USAGE_TYPE
    {
        /// <summary>
        /// Values by position: RESTRICTION 0, CONSUME 1, ADVERTISEMENT 2.
        /// </summary>
        NB_FEATURE_USAGE_RESTRICTION,
        NB_FEATURE_USAGE_CONSUME,
        NB_FEATURE_USAGE_ADVERTISEMENT,
    }

    public enum NBSyncType
    {
        /// <summary>
        /// Single member, value 0.
        /// </summary>
        eNBSyncSynchronize,
    }

    public enum NB_ENGINE_COLLECTION_TYPE
    {
        /// <summary>
        /// FILTER_FILE 0, PATHS_OF_FILE_TYPE 1.
        /// </summary>
        NB_ENGINE_COLLECTION_FILTER_FILE,
        NB_ENGINE_COLLECTION_PATHS_OF_FILE_TYPE,
    }

    public enum NB_JOBDATA_PROPERTY_TYPE
    {
        /// <summary>
        /// The 35 members are numbered 0 to 34 by position. The list is alphabetical, so inserting
        /// a name moves every later value up by one, and any int already stored for them then maps
        /// to a different property.
        /// </summary>
        NB_JOBDATA_PROPERTY_ACTUAL_BACKUPNAME,
        NB_JOBDATA_PROPERTY_BACKUPFILEPATH,
        NB_JOBDATA_PROPERTY_BACKUPNAME,
        NB_JOBDATA_PROPERTY_BACKUPTYPE,
        NB_JOBDATA_PROPERTY_BACKUP_GUID,
        NB_JOBDATA_PROPERTY_CUR_JOB_NEXT_START_TIME,
        NB_JOBDATA_PROPERTY_DESCRIPTION,
        NB_JOBDATA_PROPERTY_EXCLUDE_NO_READ_PERMISSION_FILES,
        NB_JOBDATA_PROPERTY_JOBCREATEDDATE,
        NB_JOBDATA_PROPERTY_JOBGUID,
        NB_JOBDATA_PROPERTY_JOBNAME,
        NB_JOBDATA_PROPERTY_JOBSTARTDATE,
        NB_JOBDATA_PROPERTY_JOBTYPE,
        NB_JOBDATA_PROPERTY_JOB_ON_FRIDAY,
        NB_JOBDATA_PROPERTY_JOB_ON_MONDAY,
        NB_JOBDATA_PROPERTY_JOB_ON_SATURDAY,
        NB_JOBDATA_PROPERTY_JOB_ON_SUNDAY,
        NB_JOBDATA_PROPERTY_JOB_ON_THURSDAY,
        NB_JOBDATA_PROPERTY_JOB_ON_TUESDAY,
        NB_JOBDATA_PROPERTY_JOB_ON_WEDNESDAY,
        NB_JOBDATA_PROPERTY_JOB_RUN_AS_SILENT,
        NB_JOBDATA_PROPERTY_JOB_START_DATE,
        NB_JOBDATA_PROPERTY_KEEPDELETEDFILES,
        NB_JOBDATA_PROPERTY_LATEST_DATE,
        NB_JOBDATA_PROPERTY_MONTHLY_FIRST,
        NB_JOBDATA_PROPERTY_MONTHLY_FOURTH,
        NB_JOBDATA_PROPERTY_MONTHLY_LAST,
        NB_JOBDATA_PROPERTY_MONTHLY_SECOND,
        NB_JOBDATA_PROPERTY_MONTHLY_THIRD,
        NB_JOBDATA_PROPERTY_NUMBER_OF_BACKUPS_TO_KEEP,
        NB_JOBDATA_PROPERTY_SYNCTYPE,
        NB_JOBDATA_PROPERTY_SYNC_THUMBNAIL,
        NB_JOBDATA_PROPERTY_TRGMEDIA,
        NB_JOBDATA_PROPERTY_TRG_CLOUD_TYPE,
        /// <summary>
        /// Last member, value 34.
        /// </summary>
        NB_JOBDATA_SOURCEPAGE_INDEX,
    }

    public enum NB_JOBDATA_COLLECTION_TYPE
    {
        /// <summary>
        /// FILEBACKUPITEM 0 through TARGET_IPATHLISTITEM 5.
        /// </summary>
        NB_JOBDATA_COLLECTION_FILEBACKUPITEM,
        NB_JOBDATA_COLLECTION_FILTERS,
        NB_JOBDATA_COLLECTION_SOURCEPATH,
        NB_JOBDATA_COLLECTION_SOURCE_IPATHLISTITEM,
        NB_JOBDATA_COLLECTION_TARGETPROFILE,
        NB_JOBDATA_COLLECTION_TARGET_IPATHLISTITEM,
    }

    public enum NB_BACKUP_PATCH_PROPERTY
    {
        /// <summary>
        /// AMENDINGPATH 0, ISVALID 1, ORIGINALPATH 2.
        /// </summary>
        NB_BACKUP_PATCH_PROPERTY_AMENDINGPATH,
        NB_BACKUP_PATCH_PROPERTY_ISVALID,
        NB_BACKUP_PATCH_PROPERTY_ORIGINALPATH,
    }

    public enum NB_BACKUPFILTERS_COLLECTION_TYPE
    {
        /// <summary>
        /// Single member, value 0.
        /// </summary>
        NB_BACKUPFILTERS_COLLECTION_FILTERPROFILE,
    }

    public enum NB_FILEBACKUPITEM_PROPERTY_TYPE
    {
        /// <summary>
        /// ACTUALSIZE 0 through WINNAME 6.
        /// </summary>
        NB_FILEBACKUPITEM_PROPERTY_ACTUALSIZE,
        NB_FILEBACKUPITEM_PROPERTY_ATTRIBUTES,
        NB_FILEBACKUPITEM_PROPERTY_BACKUPFOLDER,
        NB_FILEBACKUPITEM_PROPERTY_MODIFIEDDATE,
        NB_FILEBACKUPITEM_PROPERTY_PATH,
        NB_FILEBACKUPITEM_PROPERTY_TARGETPATH,
        NB_FILEBACKUPITEM_PROPERTY_WINNAME,
    }

    public enum NB_FILEBACKUPITEM_COLLECTION_TYPE
    {
        /// <summary>
        /// CHILD 0, NEXT 1.
        /// </summary>
        NB_FILEBACKUPITEM_COLLECTION_CHILD,
        NB_FILEBACKUPITEM_COLLECTION_NEXT,
    }

    /// <summary>
    /// An enum with no members still has int as its underlying type: a value comes from a cast such
    /// as (NB_BACKUPFILTERS_PROPERTY_TYPE)5, default gives 0, Enum.GetValues returns an empty array
    /// and ToString prints the number. The same holds for each empty enum below.
    /// </summary>
    public enum NB_BACKUPFILTERS_PROPERTY_TYPE
    {
    }

    public enum NB_DLG_RESULT_TYPE
    {
    }

    public enum NB_DRIVEBACKUPITEM_COLLECTION_TYPE
    {
    }

    public enum NB_DRIVEBACKUPITEM_PROPERTY_TYPE
    {
    }

    public enum NB_ENGINE_PROPERTY_TYPE
    {
    }

    public enum NB_INSTANCE_MANAGER_COLLECTION_TYPE
    {
    }

    public enum NB_INSTANCE_MANAGER_PROPERTY_TYPE
    {
    }

    public enum NB_NBKEYVALUEITEM_PROPERTY_TYPE
    {
    }

    public enum NB_ONLINE_COLLECTION_TYPE
    {
    }

    public enum NB_ONLINE_QUERY_TYPE
    {
    }

    public enum NB_ONLINE_SERVICE_DATA_PROPERTY_TYPE
    {
    }

    public enum NB_PARTITION_MANAGER_COLLECTION_TYPE
    {
    }

    public enum NB_PARTITION_MANAGER_PROPERTY_TYPE
    {
    }

    public enum NB_PREFERENCES_COLLECTION_TYPE
    {
    }

    public enum NB_PROFILE_COLLECTION_TYPE
    {
    }

    public enum NB_REMOTE_HOST_PROPERTY_TYPE
    {
    }

    public enum NB_SCRIPT_PROPERTY_TYPE
    {
    }

    public enum NB_SCSIDEVICEINFO_COLLECTION_TYPE
    {
    }

    public enum NB_SCSIDEVICEINFO_PROPERTY_TYPE
    {
    }

    public enum NB_SCSIDEVICESPEED_PROPERTY_TYPE
    {
    }

	/// <summary>
	/// The thirteen members run 0 to 12 by position: eFileNormalBackup 0, eFileSync 6, eNoBackup 7,
	/// eBackupNumeric 12.
	/// </summary>
	public enum NBBackupType
	{
		eFileNormalBackup,
		eFileIncrementalBackup,
		eFileUpdateBackup,
		eFileDifferentialBackup,
		eDriveNormalBackup,
		eDriveIncrementalBackup,
		eFileSync,
		eNoBackup,
		eFileSmartBackup,
		eFullBackup,
		eIncrementalBackup,
		eFileFullBackup,
		eBackupNumeric,
	}
	/// <summary>
	/// Members without an initializer take the previous value plus one, so this list mixes implicit
	/// and explicit numbers.
	/// </summary>
	public enum JobType
	{
		/// <summary>
		/// eJobOnce 0 through eJobDriveClone 19 are numbered by position.
		/// </summary>
		eJobOnce,
		eJobDaily,
		eJobWeekly,
		eJobManual,
		eJobMonthly,
		eJobOnIdle,
		eJobAtSystemStart,
		eJobAtLogon,
		eJobOnlineAutomatic,
		eJobDiscAutomatic,
		eJobNoType,
		eJobOnDirChange,
		eJobAutoBackup,
		eJobFileRestore,
		eJobDelete,
		eJobCreateBootDisc,
		eJobDriveRestore,
		eJobFileVerify,
		eJobDriveVerify,
		eJobDriveClone,
		/// <summary>
		/// Set to 21, so 20 is skipped and no member holds it; 22 to 28 follow explicitly.
		/// </summary>
		eJobCreateFiles = 21,
		eJobCreateSyncClient = 22,
		eJobCreateAutoBackupClient = 23,
		eJobImport = 24,
		eJobExport = 25,
		eJobOnPlugDeviceIn = 26,
		eJobMergeDriveBackup = 27,
		eJobOneClickBackup = 28,
		/// <summary>
		/// Counting resumes from eJobOneClickBackup's 28: eJobHourly is 29, eJobMonthlyDOW 30, and
		/// so on to eFileBackupRestore at 36. Inserting a line anywhere from here down shifts every
		/// later value.
		/// </summary>
		eJobHourly,
		eJobMonthlyDOW,
		eJobContinuousFileBackup,
		eJobMergeFileBackup,
		eJobNormalBackup,
		eJobInstantBackup,
		eDriveBackup,
		eFileBackupRestore,
	}
	/// <summary>
	/// eJobNoStatus is 0 and the default; eJobPartialCompleted is 10.
	/// </summary>
	public enum JobStatus
	{
		eJobNoStatus,
		eJobStarted,
		eJobCompleted,
		eJobFailed,
		eJobMissed,
		eJobPaused,
		eJobRunning,
		eJobHalted,
		eJobCanceled,
		eJobComputerShutDown,
		eJobPartialCompleted,
	}
	/// <summary>
	/// eNone 0 through EXTERNAL_UNPLUGGABLE 9, eOnlineStorage being 5.
	/// </summary>
	public enum Medium_Type
	{
		eNone,
		eHDD,
		eCD,
		eFTP,
		eTape,
		eOnlineStorage,
		eNetwork,
		eRemoveable,
		USBDISK,
		EXTERNAL_UNPLUGGABLE,
	}
	/// <summary>
	/// eIconInfo 0 through eIconUnspecified 6; the default is eIconInfo, not eIconUnspecified.
	/// </summary>
	public enum LOG_ICON_TYPE
	{
		eIconInfo,
		eIconError,
		eIconWarning,
		eIconQuestion,
		eIconDrive,
		eIconFile,
		eIconUnspecified,
	}
	/// <summary>
	/// eSummaryLog 0, eDetailedLogForUser 1, eDetailedLogForDev 2.
	/// </summary>
	public enum LogTypeID
	{
		eSummaryLog,
		eDetailedLogForUser,
		eDetailedLogForDev,
	}
	/// <summary>
	/// Each non-zero member is a single bit, so values combine with | and are tested with &amp;:
	/// eNBDeleteHistory | eNBDeleteContents is 3. The type has no [Flags] attribute, so ToString on
	/// such a combination prints 3 rather than the member names.
	/// </summary>
	public enum NBDeleteType
	{
		/// <summary>
		/// Zero sets no bit; value &amp; eNBDeleteNone is 0 for every value, so this member is
		/// checked by equality.
		/// </summary>
		eNBDeleteNone = 0x0,
		eNBDeleteHistory = 0x1,
		eNBDeleteContents = 0x2,
		eNBDeleteAllDays = 0x4,
		eNBDeleteDependents = 0x8,
		eNBDeleteThisDay = 0x10,
		eNBDeleteContentsAndJob = 0x20,
		eNBDeleteAllDaysAndMergedData = 0x40,
		eNBDeleteSyncPlanAndContents = 0x80,
	}
	public enum LoadDrivesInfoResult
	{
		/// <summary>
		/// Failure is 0 and so the default of an unset result.
		/// </summary>
		eLoadDrivesInfoFail = 0,
		eLoadDrivesInfoSucceed = 1,
		eLoadDrivesInfoRightsError = 2,
	}

    /// <summary>
    /// Values run 0 to 23 with 7 unused; the list is unsorted, and QUERY_GET_MEDIA_TYPE at 0 is the
    /// default.
    /// </summary>
    public enum QUERY_TYPE
    {
        QUERY_FORMAT_KB_SIZE = 11,
        QUERY_FORMAT_NUMBER = 12,
        QUERY_FORMAT_SIZE = 10,
        QUERY_GET_ADVERTISING_URL = 15,
        QUERY_GET_BIU_TEAM_LIST = 0x10,
        QUERY_GET_CURRENT_CULTURE = 13,
        QUERY_GET_DEVICE_FREE_SIZE = 20,
        QUERY_GET_DEVICE_TOTAL_SIZE = 0x13,
        QUERY_GET_DRIVE_LIST = 1,
        QUERY_GET_DRIVE_TYPE = 14,
        QUERY_GET_EMAIL_EVENT_DESC = 4,
        QUERY_GET_EMAIL_EVENT_LIST = 5,
        QUERY_GET_MEDIA_TYPE = 0,
        QUERY_GET_NETWORK_DRIVE_LABEL = 0x17,
        QUERY_IS_DRIVE_LOADED = 6,
        QUERY_IS_DRIVERS_INSTALLED = 0x15,
        QUERY_IS_DRIVERS_USABLE = 0x16,
        QUERY_START_CONTENTS_PROCESS = 2,
        QUERY_START_CONVERTING = 0x11,
        QUERY_START_FORMATTING = 8,
        QUERY_STOP_CONTENTS_PROCESS = 3,
        QUERY_STOP_CONVERTING = 0x12,
        QUERY_STOP_FORMATTING = 9
    }

    /// <summary>
    /// Apart from RD_DEFAULT at 0, each member is one bit from 1 to 0x10000, each of bits 0 to 16
    /// used once; combining RD_READ_CONFIG (4) and RD_READ_CONFIG_FILE_BACKUP (0x20) gives 0x24, or
    /// 36.
    /// </summary>
    public enum READ_DATA_TYPES
    {
        RD_DEFAULT = 0,
        RD_NOT_CHANGE_VERSION = 2,
        RD_OPEN_BACKUP_FOR_RESTORE = 0x2000,
        RD_READ_BACKUP_TREE = 1,
        RD_READ_CONFIG = 4,
        RD_READ_CONFIG_CREATE_FILES = 0x400,
        RD_READ_CONFIG_DRIVE_BACKUP = 0x40,
        RD_READ_CONFIG_FILE_BACKUP = 0x20,
        RD_READ_CONFIG_ONE_CLICK_BACKUP = 0x4000,
        RD_READ_CONFIG_ONLINE_BACKUP = 0x10,
        RD_READ_CONFIG_ONLINE_SYNCHRONIZE = 0x800,
        RD_READ_CONFIG_RESTORE_DRIVE = 0x200,
        RD_READ_CONFIG_RESTORE_FILE = 0x80,
        RD_READ_CONFIG_SMART_BACKUP = 8,
        RD_READ_CONFIG_SYNC_FILE = 0x100,
        RD_WRITE_TEMPLATE_FILE = 0x1000,
        RD_READ_CONFIG_FILE_CONT_BACKUP = 0x8000,
        /// <summary>
        /// The highest bit, 0x10000 (65536), one above the sixteen bits 0x1 to 0x8000 that the RD_
        /// members fill.
        /// </summary>
        READ_DATA_TYPES_JOB = 0x10000
    }

    /// <summary>
    /// eTypeFTP is 0, so an unset field reads as FTP rather than as eTypeNone, which is -1.
    /// </summary>
    public enum SERVER_TYPE
    {
        eTypeExplicitSSL = 2,
        eTypeExplicitTLS = 3,
        eTypeFTP = 0,
        eTypeHTTP = 7,
        eTypeHTTPS = 8,
        eTypeImplicitSSL = 1,
        eTypeNone = -1,
        eTypeOnline = 6,
        eTypeSamba = 5,
        eTypeSSH = 4
    }

    /// <summary>
    /// eShutdownNone 0 is the default, then eShutdownOnSuccess 1 and eShutdownAllCases 2.
    /// </summary>
    public enum SHUTDOWN_TYPE
    {
        eShutdownAllCases = 2,
        eShutdownNone = 0,
        eShutdownOnSuccess = 1
    }

    /// <summary>
    /// Values 0 to 10, each used once, with eStandardFilterTypeNone at 0 as the default.
    /// </summary>
    public enum STANDARD_FILTER_TYPE
    {
        eStandardFilterTypeApplicatoinData = 10,
        eStandardFilterTypeDocs = 5,
        eStandardFilterTypeIncludePaths = 9,
        eStandardFilterTypeMSOfficeDocs = 3,
        eStandardFilterTypeMusic = 6,
        eStandardFilterTypeNone = 0,
        eStandardFilterTypePictures = 1,
        eStandardFilterTypePredefList = 4,
        eStandardFilterTypeSysPaths = 8,
        eStandardFilterTypeVideos = 7,
        eStandardFilterTypeWordDocs = 2
    }

    /// <summary>
    /// eNoScript 0 is the default.
    /// </summary>
    public enum Script_ExecTime
    {
        eNoScript = 0,
        eRunAfterProcess = 2,
        /// <summary>
        /// eRunBeforeAndAfter is 3, which equals eRunBeforeProcess | eRunAfterProcess (1 | 2), so a
        /// bit test such as (value &amp; eRunAfterProcess) != 0 is true for both eRunAfterProcess
        /// and eRunBeforeAndAfter.
        /// </summary>
        eRunBeforeAndAfter = 3,
        eRunBeforeProcess = 1
    }

    /// <summary>
    /// eNoScriptType 0 is the default; eReadFromFilePath 1, eCompleteScript 2.
    /// </summary>
    public enum Script_Type
    {
        eCompleteScript = 2,
        eNoScriptType = 0,
        eReadFromFilePath = 1
    }

    /// <summary>
    /// Listed by name, but the values rise IDLE 0, LOW 1, NORMAL 2, ABOVE_NORMAL 3, HIGH 4,
    /// TIME_CRITICAL 5, so &lt; and &gt; compare priorities in that order. The default is IDLE, not
    /// NORMAL.
    /// </summary>
    public enum THREAD_PRIORITY
    {
        NB_THREAD_PRIORITY_ABOVE_NORMAL = 3,
        NB_THREAD_PRIORITY_HIGH = 4,
        NB_THREAD_PRIORITY_IDLE = 0,
        NB_THREAD_PRIORITY_LOW = 1,
        NB_THREAD_PRIORITY_NORMAL = 2,
        NB_THREAD_PRIORITY_TIME_CRITICAL = 5
    }

    /// <summary>
    /// Values 0 to 5, each used once; eNoneVerify 0 is the default.
    /// </summary>
    public enum VERIFY_BACKUP_METHOD
    {
        eContentsVerify = 3,
        eCRCVerify = 1,
        eModifiedDateVerify = 2,
        eNoneVerify = 0,
        eSectorBySectorVerify = 4,
        eVerifyWithoutSrc = 5
    }
}
