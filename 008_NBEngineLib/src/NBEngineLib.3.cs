namespace NBEngineLib
{
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Values are fixed by the native engine, so renumbering or reordering members breaks calls
    /// across the interop boundary. Members are listed by name, not value; hex and decimal values
    /// mix and must not collide.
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
    /// Flags combine with bitwise OR: a config read for a file backup passes RD_READ_CONFIG |
    /// RD_READ_CONFIG_FILE_BACKUP, that is 4 | 0x20 = 0x24. RD_DEFAULT is zero and adds no bit.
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
        READ_DATA_TYPES_JOB = 0x10000
    }

    /// <summary>
    /// eTypeNone is -1, so zero is already taken by eTypeFTP and a zero-initialized field means
    /// FTP, not "no server".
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

    public enum SHUTDOWN_TYPE
    {
        eShutdownAllCases = 2,
        eShutdownNone = 0,
        eShutdownOnSuccess = 1
    }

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
    /// eRunBeforeAndAfter equals eRunBeforeProcess | eRunAfterProcess (1 | 2 = 3), so code may test
    /// the two bits separately.
    /// </summary>
    public enum Script_ExecTime
    {
        eNoScript = 0,
        eRunAfterProcess = 2,
        eRunBeforeAndAfter = 3,
        eRunBeforeProcess = 1
    }

    public enum Script_Type
    {
        eCompleteScript = 2,
        eNoScriptType = 0,
        eReadFromFilePath = 1
    }

    /// <summary>
    /// Values rise with priority from IDLE at 0 to TIME_CRITICAL at 5, so comparisons by value keep
    /// their meaning.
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
    /// Values go to the native engine as they are; new methods need values that are not already
    /// used.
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
