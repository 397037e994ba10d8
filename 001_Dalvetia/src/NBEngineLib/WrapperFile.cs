/*
 * Declares managed counterparts of a COM type library's enumerations and event-handler delegates.
 * Each is tagged with TypeIdentifier, so the runtime treats it as equivalent to the library's type
 * when interop types are embedded. The enums supply the integer codes passed across the COM
 * boundary for queries, read options, server kinds, filters and wizard screens. The delegates give
 * the signatures that event handlers must match. Equivalence is matched by the scope and name
 * strings in each attribute, so those strings must stay identical to the type library's.
 */
namespace NBEngineLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Only the numeric values cross the interop boundary, not the member order. The values run
    /// from 0 to 23 with no member at 7, so casting 7 gives an unnamed value.
    /// </summary>
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib.QUERY_TYPE")]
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
    /// Apart from RD_DEFAULT (0), each value is a distinct single bit, so options can be combined
    /// with bitwise OR and tested with AND. For example, RD_READ_BACKUP_TREE | RD_READ_CONFIG gives
    /// 5. No Flags attribute is applied, so ToString on that combination prints "5" rather than
    /// member names.
    /// </summary>
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib.READ_DATA_TYPES")]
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
        RD_WRITE_TEMPLATE_FILE = 0x1000
    }

    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib.SERVER_TYPE")]
    public enum SERVER_TYPE
    {
        eTypeExplicitSSL = 2,
        eTypeExplicitTLS = 3,
        eTypeFTP = 0,
        eTypeHTTP = 7,
        eTypeHTTPS = 8,
        eTypeImplicitSSL = 1,
        /// <summary>
        /// eTypeNone is the only negative value and sits outside the 0 to 8 range that the other
        /// server kinds fill completely.
        /// </summary>
        eTypeNone = -1,
        eTypeOnline = 6,
        eTypeSamba = 5,
        eTypeSSH = 4
    }

    /// <summary>
    /// Values run from 0 to 10 with every number used, and eStandardFilterTypeNone is 0.
    /// </summary>
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib.STANDARD_FILTER_TYPE")]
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
    /// Every value from 0 to 28 names exactly one member, written in a mix of decimal and
    /// hexadecimal literals. WizardPageNone is 0, and Go_To_Next takes 1 in the same numbering as
    /// the real pages.
    /// </summary>
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib.WizardPage")]
    public enum WizardPage
    {
        AutoBackup_Options = 15,
        CreateBootableDisc_TargetSelection = 10,
        CreateStandaloneSyncClient_TargetSelection = 11,
        CreateSync_Configurations = 14,
        CreateSync_FolderSelection = 13,
        Backup_DriveSourceSelection = 7,
        Backup_FileSourceSelection = 2,
        Backup_Settings = 4,
        Backup_TargetSelection = 3,
        Go_To_Next = 1,
        OnlineBackup_CreateOnlineAccount = 0x15,
        OnlineBackup_DeleteContent = 0x18,
        OnlineBackup_LoginOnlineAccount = 20,
        OnlineBackup_RestoreContent = 0x17,
        OnlineBackup_SelectData = 0x13,
        OnlineBackup_Status = 0x16,
        OnlineBackup_SubscriptionSetting = 0x19,
        Restore_DriveSourceSelection = 8,
        Restore_DriveTargetSelection = 9,
        Restore_FileSourceSelection = 5,
        Restore_FileTargetSelection = 6,
        Restore_SourceSelection = 0x1b,
        Restore_TargetSelection = 0x1c,
        SmartBackup_Settings = 0x12,
        SmartBackup_Status = 0x10,
        SmartBackup_Target_Information = 0x11,
        TaskSelectionPage = 0x1a,
        Verify_Backup_SourceSelection = 12,
        WizardPageNone = 0
    }

    /// <summary>
    /// Every value from 0 to 17 names one member, with WizardTypeNone at 0, which is also the value
    /// a zero-initialised field of this type holds.
    /// </summary>
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib.WizardType")]
    public enum WizardType
    {
        AutoBackup = 2,
        Backup_Categories = 4,
        Backup_Drive = 5,
        Backup_File = 3,
        Backup_System = 9,
        Cloning = 6,
        Create_BootableDisc = 12,
        CreateStandaloneSyncClient = 13,
        Manage_Backup = 0x10,
        Restore_Drive = 8,
        Restore_File = 10,
        Restore_FileAndDrive = 15,
        Restore_System = 11,
        StartLiveBackup = 0x11,
        Sync_CreateNew = 7,
        TaskSelection = 1,
        VerifyBackup = 14,
        WizardTypeNone = 0
    }

    /// <summary>
    /// The job text arrives as a COM BSTR, marshalled to a managed string before the handler runs.
    /// </summary>
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib._IInstanceManagerEvents2_SetRunningJobProgressEventHandler")]
    public delegate void _IInstanceManagerEvents2_SetRunningJobProgressEventHandler([MarshalAs(UnmanagedType.BStr)] string bstrJobNameProgress);

    /// <summary>
    /// pePage is passed by reference in both directions, so a handler reports the active page by
    /// assigning to it. Whatever value it leaves there is what the caller reads back; if the
    /// handler does not assign, the incoming value stays.
    /// </summary>
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib._IInstanceManagerEvents_GetActivePageEventHandler")]
    public delegate void _IInstanceManagerEvents_GetActivePageEventHandler([In, Out] ref WizardPage pePage);

    /// <summary>
    /// Works like the page handler: the handler answers by writing the current wizard into
    /// peWizard.
    /// </summary>
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib._IInstanceManagerEvents_GetActiveWizardEventHandler")]
    public delegate void _IInstanceManagerEvents_GetActiveWizardEventHandler([In, Out] ref WizardType peWizard);

    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib._IInstanceManagerEvents_SetJobStatusEventHandler")]
    public delegate void _IInstanceManagerEvents_SetJobStatusEventHandler([MarshalAs(UnmanagedType.BStr)] string bstrPara);

    /// <summary>
    /// Carries a BSTR text plus an unsigned 32-bit message id. Using uint keeps the unsigned COM
    /// type, so ids above int.MaxValue arrive without turning negative.
    /// </summary>
    [TypeIdentifier("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9", "NBEngineLib._IInstanceManagerEvents_SetRestoreFileInfoEventHandler")]
    public delegate void _IInstanceManagerEvents_SetRestoreFileInfoEventHandler([MarshalAs(UnmanagedType.BStr)] string bstrPara, uint uMessageId);
}
