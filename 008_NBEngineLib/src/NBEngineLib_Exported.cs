/*
 * Declares the shared vocabulary between managed code and a COM engine: four integer enums for
 * links, wizard kinds, wizard pages and work kinds, and seven dispatch-only event interfaces, each
 * paired with one delegate per event method. A source raising an event reaches the sink through
 * IDispatch, picking the interface by its GUID and the method by its DispId, not by C# name or
 * declaration order. Each delegate repeats the parameter list and marshaling attributes of the
 * event method it is named after, so a handler attached through it gets the same values the source
 * sent. WizardType and WizardPage also travel inside two events as in/out arguments, through which
 * a handler reports the current wizard and page back to the caller. None of these types holds
 * state or has a managed body; all behavior comes from the COM runtime and from the objects that
 * raise or handle these events.
 */
namespace NBEngineLib {
    
    /// <summary>
    /// Gives each named link a fixed 32-bit value. The values rise with declaration order but are
    /// sparse, so differences between members carry no meaning. Enum.IsDefined returns false for
    /// unnamed values inside the range: 111061160, for example, sits between WebLink_NoSerialsFound
    /// (111061159) and WebLink_FAMP3ProLimited (111061161) and has no member.
    /// </summary>
    public enum WebLinkId {
        
        /// <summary>
        /// Zero is default(WebLinkId), so an unassigned field reads as this member. Enum.TryParse
        /// also leaves this value in its out argument when parsing fails.
        /// </summary>
        WebLink_Invalid = 0,
        
        WebLink_EllemexComMain = 111000003,
        
        WebLink_Privacy = 111000066,
        
        WebLink_Ellemex_EULA = 111000197,
        
        WebLink_TorritixUpdate = 111000548,
        
        WebLink_TorritixUpdateHidden = 111000549,
        
        WebLink_TorritixManuals = 111000555,
        
        WebLink_TorritixInstallerUpgradeAccount = 111000564,
        
        WebLink_NBR_NE_XP_LUA = 111000565,
        
        WebLink_PelteVelUpdate = 111000648,
        
        WebLink_PelteVelUpdateHidden = 111000649,
        
        WebLink_PelteVelManuals = 111000655,
        
        WebLink_PelteVelInstallerUpgradeAccount = 111000664,
        
        WebLink_FirstStartWAP = 111000665,
        
        WebLink_FirstStartGSA = 111000666,
        
        WebLink_SharpUpdate = 111000748,
        
        WebLink_SharpUpdateHidden = 111000749,
        
        WebLink_SharpManuals = 111000755,
        
        WebLink_SharpInstallerUpgradeAccount = 111000764,
        
        WebLink_EllemexMobileSyncUpdate = 111000848,
        
        WebLink_EllemexMobileSyncUpdateHidden = 111000849,
        
        WebLink_EllemexMobileSyncManuals = 111000855,
        
        WebLink_EllemexMobileSyncInstallerUpgradeAccount = 111000864,
        
        WebLink_BIU_Tutorials = 111003063,
        
        WebLink_SleepingDialog = 111003076,
        
        WebLink_GPL = 111003089,
        
        WebLink_ImageTool = 111003111,
        
        WebLink_NR_Manuals = 111012001,
        
        WebLink_NR_Tutorials = 111012002,
        
        WebLink_NR_EllemexComMain = 111012003,
        
        WebLink_MicrosoftKB825116 = 111016056,
        
        WebLink_NV_Tutorials = 111016198,
        
        WebLink_NV_Help = 111016616,
        
        WebLink_NV_EditingClipArt = 111016674,
        
        WebLink_NV_AuthoringMenuTemplate = 111016675,
        
        WebLink_NV_EditingMovieTheme = 111016676,

        WebLink_NV_More_PIP_Templates = 111016677,

        WebLink_OnlineShop = 111061006,
        
        WebLink_Download = 111061007,
        
        WebLink_Support = 111061016,
        
        WebLink_TemplatePackage = 111061057,
        
        WebLink_Shop_LIC_UCBA01 = 111061101,
        
        WebLink_Shop_LIC_UCBA02 = 111061102,
        
        WebLink_Shop_LIC_UCBA03 = 111061103,
        
        WebLink_Shop_LIC_UCBA04 = 111061104,
        
        WebLink_Shop_LIC_UCBA05 = 111061105,
        
        WebLink_Shop_LIC_UCBA06 = 111061106,
        
        WebLink_Shop_LIC_UCBA07 = 111061107,
        
        WebLink_Shop_LIC_UCBA08 = 111061108,
        
        WebLink_Shop_LIC_UCBA09 = 111061109,
        
        WebLink_Shop_LIC_UCBA10 = 111061110,
        
        WebLink_Shop_LIC_UCBA11 = 111061111,
        
        WebLink_Shop_LIC_UCBA12 = 111061112,
        
        WebLink_Shop_LIC_UCBA13 = 111061113,
        
        WebLink_Shop_LIC_UCBA14 = 111061114,
        
        WebLink_Shop_LIC_UCBA15 = 111061115,
        
        WebLink_Shop_LIC_UCBA16 = 111061116,
        
        WebLink_Shop_LIC_UCBA17 = 111061117,
        
        WebLink_Shop_LIC_UCBA18 = 111061118,
        
        WebLink_Shop_LIC_UCBA19 = 111061119,
        
        WebLink_Shop_LIC_UCBA20 = 111061120,
        
        WebLink_FAProductRequired = 111061150,
        
        WebLink_FADownloadRequired = 111061151,
        
        WebLink_FATrial = 111061152,
        
        WebLink_FATrialExpired = 111061153,
        
        WebLink_Trial = 111061154,
        
        WebLink_TrialExpired = 111061155,
        
        WebLink_Trial2OEMSwitch = 111061156,
        
        WebLink_NotStartable = 111061157,
        
        WebLink_NonLicensedUsageOffer = 111061158,
        
        WebLink_NoSerialsFound = 111061159,
        
        WebLink_FAMP3ProLimited = 111061161,
        
        WebLink_SpecialOffer_Shortcut = 111061162,
        
        WebLink_SpecialOffer_NSS_Launcher = 111061163,
        
        WebLink_SpecialOffer_NSS_Balloon = 111061164,
        
        WebLink_ModifiedLicense = 111061165,
        
        WebLink_RetailPatentActivationFAQ = 111061500,
        
        WebLink_PAFailedOnce = 111061502,
        
        WebLink_PAFailedMax = 111061503,
        
        WebLink_PAFailedPirate = 111061504,
        
        /// <summary>
        /// This member and the next two begin with a lower-case l in Weblink. Enum.Parse and
        /// Enum.TryParse are case-sensitive unless told otherwise, so the text WebLink_GenericOffer
        /// will not match this member.
        /// </summary>
        Weblink_GenericOffer = 111061619,
        
        Weblink_LIC_N11SleepingDialog = 111061620,

        Weblink_LIC_N11SleepingDialogOnlineCheck = 111061621,

        WebLink_NKM_MoreThemes = 111087673,
        
        WebLink_NKM_Tutorials = 111087682,
        
        WebLink_NKM_Manuals = 111087683,
        
        WebLink_Shop_NKM_NMITAdvDialogBuy = 111087711,
        
        WebLink_Shop_NKM_NMITAdvDialogLearnmore = 111087712,
        
        WebLink_NKM_AboutPlugins = 111087713,
        
        WebLink_Shop_NKM_DataBurningUpgradeButton = 111087722,
        
        WebLink_Shop_NKM_DiscCopyUpgradeButton = 111087723,
        
        WebLink_Shop_NKM_DataBurningAdGraphic = 111087724,
        
        WebLink_Shop_NKM_DiscCopyAdGraphic = 111087725,
        
        WebLink_Shop_NKM_AdDialog = 111087726,
        
        WebLink_NKM_Photobook_Start = 111087740,
        
        WebLink_NKM_Photobook_Help = 111087741,
        
        WebLink_NKM_Kwick_Registration = 111087742,
        
        WebLink_NKM_Kwick_Terms = 111087743,
        
        WebLink_GSA_BIU = 111124001,
        
        WebLink_GSA_NBR = 111124002,
        
        WebLink_GSA_NKM = 111124003,
        
        WebLink_GSA_NRE = 111124004,
        
        WebLink_GSA_NV = 111124005,
        
        WebLink_GSA_Manuals = 111124006,
        
        WebLink_GSA_Contact = 111124007,
        
        WebLink_WAP_Contact = 111124008,
        
        WebLink_GSA_MyEllemex = 111124009,
        
        WebLink_GSA_EllemexForums = 111124010,
        
        WebLink_WAP = 111124011,
        
        WebLink_GSA = 111124012,
        
        WebLink_WAP_FreeTools = 111124013,
        
        WebLink_NPI_InstallN11Win8 = 111998001,
        
        WebLink_SystemUpdate = 111998015,
        
        WebLink_WER_Response_Ellemex3 = 111998021,
        
        WebLink_WER_Response_Ellemex4 = 111998022,
        
        WebLink_WER_Response_Ellemex5 = 111998023,
        
        WebLink_WER_Response_Ellemex55 = 111998024,
        
        WebLink_ManualsAndHelpFiles = 111998025,
        
        WebLink_WER_Response_Ellemex6 = 111998032,
        
        WebLink_TheFreeImageProject = 111998045,
        
        WebLink_CxImage = 111998046,
        
        WebLink_Comctl32RedistDownload = 111998048,
        
        WebLink_LightScribe = 111998049,
        
        WebLink_DCOM95Redistributables = 111998050,
        
        WebLink_DirectXHome = 111998051,
        
        WebLink_IEDownloads = 111998052,
        
        WebLink_WindowsMediaPlayer = 111998053,
        
        WebLink_SoftPhoneDXDownload = 111998054,
        
        WebLink_GeneralCleanTool = 111998055,
        
        WebLink_DriveRestore = 111998088,
        
        WebLink_PRQStarter = 111998099,
        
        WebLink_UNDEF_TVWizardFrequencyUpdate = 111998531,
        
        WebLink_Windows8 = 111998532,
        
        WebLink_Photo_Crayon_EULA = 111998533,
        
        WebLink_Shop_NCOM_ActiveXSerialcheck = 111999614,
        
        WebLink_Shop_NCOM_SerialfinderSerialcheck = 111999701,
        
        WebLink_Shop_NCOM_NewsletterSerialcheck = 111999714,
        
        WebLinkAS_NKM_Start = 112087001,
        
        WebLinkAS_Shop_NKM_StoreOverview = 112087002,
        
        WebLinkAS_Shop_NKM_StoreOverview2 = 112087003,
        
        WebLinkAS_NKM_Start2 = 112087015,
        
        WebLinkAS_Shop_NKM_StoreNKMITessfree = 112087024,
        
        WebLinkAS_Shop_NKM_StoreNKBLUessfree = 112087030,
        
        WebLinkAS_Shop_NKM_StoreNKFACfull = 112087033,
        
        WebLinkAS_Shop_NKM_StoreNKFACfree = 112087035,
        
        WebLinkAS_Shop_NKM_StoreNKBURfree = 112087038,
        
        WebLinkAS_Shop_NKM_StoreNKPLYfull = 112087039,
        
        WebLinkAS_Shop_NKM_StoreNKDVDfull = 112087042,
        
        WebLinkAS_Shop_NKM_StoreNKTHE1free = 112087071,
        
        WebLinkAS_Shop_NKM_StoreNKTHE2free = 112087072,
        
        WebLinkAS_Shop_NKM_StoreNKTHE3full = 112087073,
        
        WebLinkAS_Shop_NKM_StoreNKTHE4full = 112087074,

        WebLinkAS_Shop_NKM_StoreNKTHE1free_Gen11 = 112087075,

        WebLinkAS_Shop_NKM_StoreNKTHE2free_Gen11 = 112087076,

        WebLinkAS_Shop_NKM_StoreNKTHE3full_Gen11 = 112087077,

        WebLinkAS_Shop_NKM_StoreNKTHE4full_Gen11 = 112087078,

        WebLinkAS_Shop_NKM_StoreNKTHE3free_Gen11 = 112087079,

        WebLinkAS_Shop_NKM_FeatureAdvNKMITfulltrial = 112087221,
        
        WebLinkAS_Shop_NKM_FeatureAdvNKMITessfree = 112087224,
        
        WebLinkAS_Shop_NKM_FeatureAdvNKBLUfulltrial = 112087227,
        
        WebLinkAS_Shop_NKM_FeatureAdvNKBLUessfree = 112087230,
        
        WebLinkAS_Shop_NKM_FeatureAdvNKFACfull = 112087233,
        
        WebLinkAS_Shop_NKM_FeatureAdvNKFACtrial = 112087234,
        
        WebLinkAS_Shop_NKM_FeatureAdvNKFACfree = 112087235,
        
        WebLinkAS_Shop_NKM_FeatureAdvNKBURfree = 112087238,
        
        WebLinkAS_Shop_NKM_FeatureAdvNKPLYfull = 112087239,
        
        WebLinkAS_Shop_NKM_FeatureAdvNKDVDfull = 112087242,
        
        WebLinkAS_Shop_NKM_FeatureAdvNKDVDtrial = 112087243,
        
        WebLinkAS_Shop_NKM_FeatureAdvNKPHOfull = 112087248,
        
        WebLinkAS_Shop_NKM_FeatureAdvNKPHODVDfull = 112087254,
        
        WebLinkAS_Shop_NKM_FeatureAdvNKBACfull = 112087257,
        
        WebLinkAS_Shop_NKM_FeatureAdvNKDTSfull = 112087263,
        
        WebLinkAS_Shop_NKM_FeatureAdvNKHDBfull = 112087264,
        
        WebLinkAS_Shop_NKM_FeatureAdvNKTHEfull = 112087275,
        
        WebLinkAS_NKM_AsknetLogout = 112087403,
        
        WebLinkAS_NKM_BrowserOutdated = 112087405,
        
        WebLinkAS_Shop_NKM_PhotobookOrder = 112087406,
        
        WebLinkAS_NKM_PurchaseHistory = 112087412,
        
        WebLinkAS_NKM_PurchaseHistoryError = 112087413,
        
        WebLinkAS_Shop_NKM_StoreOverview3 = 112087414,
        
        /// <summary>
        /// This is one above the highest named link (112087414 + 1 = 112087415). A check such as id
        /// &gt; WebLink_Invalid &amp;&amp; id &lt; WebLink_Max admits every named link, but it also
        /// admits the unnamed gaps, so it does not prove a value is defined. A new link numbered
        /// above 112087414 needs this value raised as well, or that check rejects the new link.
        /// </summary>
        WebLink_Max = 112087415,
    }
    
    /// <summary>
    /// GetActivePage in _IInstanceManagerEvents hands one of these values through its in/out
    /// argument, so the number, not the name, is what crosses the COM boundary. Renumbering a
    /// member changes which page the other side sees for the same number.
    /// </summary>
    public enum WizardPage {
        
        /// <summary>
        /// Zero is default(WizardPage). A caller that passes an unset variable to GetActivePage
        /// reads this member back if no handler assigns the argument.
        /// </summary>
        WizardPageNone = 0,
        
        Go_To_Next = 1,
        
        Backup_FileSourceSelection = 2,
        
        Backup_TargetSelection = 3,
        
        Backup_Settings = 4,
        
        Restore_FileSourceSelection = 5,
        
        Restore_FileTargetSelection = 6,
        
        Backup_DriveSourceSelection = 7,
        
        Restore_DriveSourceSelection = 8,
        
        Restore_DriveTargetSelection = 9,
        
        CreateBootableDisc_TargetSelection = 10,
        
        CreateStandaloneSyncClient_TargetSelection = 11,
        
        Verify_Backup_SourceSelection = 12,
        
        CreateSync_FolderSelection = 13,
        
        CreateSync_Configurations = 14,
        
        AutoBackup_Options = 15,
        
        SmartBackup_Status = 16,
        
        SmartBackup_Target_Information = 17,
        
        SmartBackup_Settings = 18,
        
        OnlineBackup_SelectData = 19,
        
        OnlineBackup_LoginOnlineAccount = 20,
        
        OnlineBackup_CreateOnlineAccount = 21,
        
        OnlineBackup_Status = 22,
        
        OnlineBackup_RestoreContent = 23,
        
        OnlineBackup_DeleteContent = 24,
        
        OnlineBackup_SubscriptionSetting = 25,
        
        TaskSelectionPage = 26,
        
        /// <summary>
        /// This is a separate number from Restore_FileSourceSelection (5) and
        /// Restore_DriveSourceSelection (8). A switch case for one of them does not catch the
        /// others.
        /// </summary>
        Restore_SourceSelection = 27,
        
        Restore_TargetSelection = 28,
    }
    
    /// <summary>
    /// GetActiveWizard returns one of these values through its in/out argument, so, as with
    /// WizardPage, the numbers are what the source and the sink compare.
    /// </summary>
    public enum WizardType {
        
        /// <summary>
        /// Zero is default(WizardType), so an unassigned variable or an untouched ref argument
        /// reads as this member.
        /// </summary>
        WizardTypeNone = 0,
        
        TaskSelection = 1,
        
        AutoBackup = 2,
        
        Backup_File = 3,
        
        Backup_Categories = 4,
        
        Backup_Drive = 5,
        
        Cloning = 6,
        
        Sync_CreateNew = 7,
        
        Restore_Drive = 8,

        Backup_System = 9,

        Restore_File = 10,

        Restore_System = 11,
        
        Create_BootableDisc = 12,
        
        CreateStandaloneSyncClient = 13,
        
        VerifyBackup = 14,
        
        Restore_FileAndDrive = 15,

        Manage_Backup = 16,

        StartLiveBackup = 17,
    }
    
    /// <summary>
    /// The work kinds run from 0 to 22 with no gaps, so an integer v names a member exactly when 0
    /// &lt;= v &lt;= 22. Unlike the other enums here, the zero member is a real kind and not a none
    /// value.
    /// </summary>
    public enum WorkType {
        
        /// <summary>
        /// default(WorkType) is this member, so an unassigned WorkType field reads as
        /// eWorkFileNormalBackup, not as eNoWorkType.
        /// </summary>
        eWorkFileNormalBackup = 0,
        
        eWorkFileIncrementalBackup = 1,
        
        eWorkFileUpdateBackup = 2,

        eWorkFileDifferentialBackup = 3,
        
        eWorkDriveBackup = 4,
        
        eWorkDriveIncrementalBackup = 5,
        
        eWorkOnlineBackup = 6,
        
        eWorkLocalBackup = 7,
        
        eWorkOnlineDelete = 8,
        
        eWorkDriveRestore = 9,
        
        eWorkDriveVerify = 10,

        eWorkDriveMerge = 11,

        eWorkFileVerify = 12,

        eWorkFileRestore = 13,

        eWorkOnlineRestore = 14,
        
        eWorkLocalRestore = 15,
        
        eWorkCreateFiles = 16,
        
        eWorkCreateBootDisc = 17,
        
        eWorkCreateSyncClient = 18,
        
        eWorkOnlineSynchronize = 19,
        
        eWorkSync = 20,
        
        eWorkDeleteFiles = 21,
        
        /// <summary>
        /// The none value sits last at 22, not at zero, so a test for "unset" must compare against
        /// this member explicitly. Inserting a new kind before it would move it off 22 and change
        /// the meaning of every stored 22.
        /// </summary>
        eNoWorkType = 22,
    }
    
    /// <summary>
    /// ComVisibleAttribute(false) keeps the delegate out of what COM clients see. It only gives
    /// managed handlers a typed shape for PreLoadBackups, which takes no arguments.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IHistoryListEvents_PreLoadBackupsEventHandler();
    
    /// <summary>
    /// This delegate matches PostLoadBackups, so a handler receives the NB_ERROR_CODE argument in
    /// the same form the event method declares it.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IHistoryListEvents_PostLoadBackupsEventHandler(NB_ERROR_CODE eResult);
    
    /// <summary>
    /// ComImport marks this interface as defined outside managed code, and InterfaceIsIDispatch
    /// makes every call go through IDispatch::Invoke. As a result, the GUID and the DispIds bind a
    /// sink to a source, and renaming a C# method changes nothing on the wire.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("58858998-DDF4-4FF2-A94F-30EF5300258E")]
    public interface _IHistoryListEvents {
        
        /// <summary>
        /// The InternalCall method has no managed body; the runtime routes the call through COM
        /// using DispId 1.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void PreLoadBackups();
        
        /// <summary>
        /// The method with DispId 2 carries one NB_ERROR_CODE. Swapping the two DispIds would make
        /// a source's PostLoadBackups call land on PreLoadBackups instead.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void PostLoadBackups(NB_ERROR_CODE eResult);
    }
    
    /// <summary>
    /// The BStr marshaling turns the source's BSTR into a managed string, and a null BSTR arrives
    /// as null, so a handler should allow for a null bstrPara.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IInstanceManagerEvents_SetJobStatusEventHandler([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPara);
    
    /// <summary>
    /// The delegate takes two BSTR strings and then a 32-bit integer, in the order of
    /// SetOverallProgress. The remaining time arrives as text, so any arithmetic on it needs
    /// parsing first.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IInstanceManagerEvents_SetOverallProgressEventHandler([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrJobFilePath, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrRemainingTime, int iPercentage);
    
    /// <summary>
    /// UnmanagedType.Struct marshals the object as a VARIANT, so the handler receives whatever
    /// managed type that VARIANT converts to. It must check the runtime type before casting
    /// vPathList.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IInstanceManagerEvents_SelectPathListEventHandler([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object vPathList);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IInstanceManagerEvents_SetForegroundWindowEventHandler(bool bForegroundWindow);
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IInstanceManagerEvents_ExecuteCommandEventHandler([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCommand);
    
    /// <summary>
    /// In plus Out on a ref parameter moves the value both ways: the caller's value is copied in,
    /// and whatever the handler leaves in peWizard is copied back. For example, if the handler sets
    /// peWizard = WizardType.Backup_File, the caller reads 3.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IInstanceManagerEvents_GetActiveWizardEventHandler([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] ref WizardType peWizard);
    
    /// <summary>
    /// When this delegate is invoked as a multicast delegate, every attached handler shares the
    /// same ref variable. Each handler sees what the previous one wrote, and the last one to assign
    /// pePage decides the result.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IInstanceManagerEvents_GetActivePageEventHandler([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] ref WizardPage pePage);
    
    /// <summary>
    /// uMessageId is an unsigned 32-bit value, so values above 2,147,483,647 arrive intact; storing
    /// it in an int would turn them negative.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IInstanceManagerEvents_SetRestoreFileInfoEventHandler([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPara, uint uMessageId);
    
    /// <summary>
    /// This interface has eight events with DispIds 1 to 8 and no gaps. Only two of them,
    /// GetActiveWizard and GetActivePage, carry data back through a ref argument; the other six
    /// only pass data to the sink.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("3CBE11A4-C88F-48BB-A722-DBD12B8F95F4")]
    public interface _IInstanceManagerEvents {
        
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetJobStatus([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPara);
        
        /// <summary>
        /// The three parameters are matched by position under IDispatch. The percentage is an int
        /// and the time is a string, so a source that swaps them fails at the type conversion
        /// rather than mislabeling data.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetOverallProgress([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrJobFilePath, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrRemainingTime, int iPercentage);
        
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SelectPathList([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object vPathList);
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetForegroundWindow(bool bForegroundWindow);
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ExecuteCommand([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCommand);
        
        /// <summary>
        /// The source uses this event to ask rather than to tell: the sink answers by writing
        /// peWizard, and the In/Out attributes carry that value back to the caller.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetActiveWizard([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] ref WizardType peWizard);
        
        /// <summary>
        /// This is the same two-way pattern for pages; if the sink leaves pePage untouched, the
        /// caller gets back the value it passed in.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetActivePage([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] ref WizardPage pePage);
        
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetRestoreFileInfo([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPara, uint uMessageId);
    }
    
    /// <summary>
    /// This delegate matches SetRunningJobProgress: one BSTR string, which is null when the source
    /// passes a null BSTR.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IInstanceManagerEvents2_SetRunningJobProgressEventHandler([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrJobNameProgress);
    
    /// <summary>
    /// This interface has its own GUID, and DispIds are scoped per interface, so its DispId 1 does
    /// not clash with SetJobStatus in _IInstanceManagerEvents.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("881A4093-D150-42E6-B788-49D191D410EE")]
    public interface _IInstanceManagerEvents2 {
        
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetRunningJobProgress([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrJobNameProgress);
    }
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _INBEngineEvents_PreLoadDrivesInfoEventHandler();
    
    /// <summary>
    /// The delegate passes the LoadDrivesInfoResult value through unchanged, in the same form
    /// PostLoadDrivesInfo declares it.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _INBEngineEvents_PostLoadDrivesInfoEventHandler(LoadDrivesInfoResult eResult);
    
    /// <summary>
    /// All four counts and sizes are signed 64-bit values, so a total such as 5,000,000,000 fits;
    /// narrowing any of them to int would wrap it.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _INBEngineEvents_UpdateContentsEventHandler(long i64NoOfFiles, long i64TotalSize, long i64TotalFiles, long i64TotalFolders, bool bFinish);
    
    /// <summary>
    /// The two file counts are 64-bit like those in UpdateContents, and the job path arrives last
    /// as a BSTR that may be null.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _INBEngineEvents_ImportExportJobStatusEventHandler(long i64SuccessfulFiles, long i64FailedFiles, bool bFinish, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrJobFilePath);
    
    /// <summary>
    /// Five BSTR strings follow the int, and only their position ties each one to the source's
    /// value. A handler that names its parameters differently still receives the MAC address in the
    /// second slot and the serial number in the sixth.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _INBEngineEvents_UPnPDeviceChangedEventEventHandler(int iEvent, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string sMACAddress, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string sFriendlyName, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string sIPAddress, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrDeviceUDN, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrSerialNumber);
    
    /// <summary>
    /// This interface has five events with DispIds 1 to 5; all of them only pass data to the sink,
    /// and none returns a value to the source.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("7F288A57-07FC-4B2D-B24D-0659DCB76DE2")]
    public interface _INBEngineEvents {
        
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void PreLoadDrivesInfo();
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void PostLoadDrivesInfo(LoadDrivesInfoResult eResult);
        
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpdateContents(long i64NoOfFiles, long i64TotalSize, long i64TotalFiles, long i64TotalFolders, bool bFinish);
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ImportExportJobStatus(long i64SuccessfulFiles, long i64FailedFiles, bool bFinish, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrJobFilePath);
        
        /// <summary>
        /// iEvent is a plain int with no enum declared here, so nothing in this namespace gives its
        /// values names.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UPnPDeviceChangedEvent(int iEvent, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string sMACAddress, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string sFriendlyName, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string sIPAddress, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrDeviceUDN, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrSerialNumber);
    }
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _INBJobEvents_PreOpenBackupEventHandler();
    
    /// <summary>
    /// This delegate has the same NB_ERROR_CODE shape as the PostLoadBackups delegate, but it
    /// belongs to a different interface and GUID. A handler attached to one is not called for the
    /// other.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _INBJobEvents_PostOpenBackupEventHandler(NB_ERROR_CODE eResult);
    
    /// <summary>
    /// This two-event interface is keyed by its own GUID, with PreOpenBackup at DispId 1 and
    /// PostOpenBackup at DispId 2.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("BC2883B0-2B7A-4C54-B855-6FB837D7E447")]
    public interface _INBJobEvents {
        
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void PreOpenBackup();
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void PostOpenBackup(NB_ERROR_CODE eResult);
    }
    
    /// <summary>
    /// The result arrives as a bare int, with no enum declared here for its values.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _INBOnlineServiceEvents_UpdateResultEventHandler(int iResult);
    
    /// <summary>
    /// This GUID differs from the one on _INBRemoteHostEvents only in its second group. Because the
    /// GUID alone tells the two interfaces apart, the two values must stay distinct.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("B439512E-7867-4305-B8DC-A892DE9CDC08")]
    public interface _INBOnlineServiceEvents {
        
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpdateResult(int iResult);
    }
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _INBRemoteHostEvents_UpdateStatusEventHandler(NB_REMOTE_HOST_PROPERTY_TYPE eType);
    
    /// <summary>
    /// The message time comes as text, not as a DateTime, so any parsing is the handler's job.
    /// uResID is unsigned 32-bit, like uMessageId in SetRestoreFileInfo.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _INBRemoteHostEvents_AddLogMsgEventHandler([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrLogMsg, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrMsgTime, LOG_ICON_TYPE eIconType, uint uResID);
    
    /// <summary>
    /// This is the only event in this interface that returns data. pResult is copied in and back
    /// out, so the NB_DLG_RESULT_TYPE the handler assigns reaches the source. ComAliasName only
    /// records the COM name of the parameter's type and does not change marshaling.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _INBRemoteHostEvents_ShowDialogEventHandler(NB_REMOTE_HOST_PROPERTY_TYPE eType, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object variant, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] [System.Runtime.InteropServices.ComAliasNameAttribute("NBEngineLib.NB_DLG_RESULT_TYPE")] ref NB_DLG_RESULT_TYPE pResult);
    
    /// <summary>
    /// This interface is keyed by its own GUID and has three events, DispIds 1 to 3, two of which
    /// take an NB_REMOTE_HOST_PROPERTY_TYPE first.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("B439512E-A960-4305-B8DC-A892DE9CDC08")]
    public interface _INBRemoteHostEvents {
        
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpdateStatus(NB_REMOTE_HOST_PROPERTY_TYPE eType);
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AddLogMsg([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrLogMsg, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrMsgTime, LOG_ICON_TYPE eIconType, uint uResID);
        
        /// <summary>
        /// Under DispId 3, the variant argument is marshaled as a VARIANT like vPathList, so the
        /// handler must check its runtime type. The dialog answer travels back only through
        /// pResult.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ShowDialog(NB_REMOTE_HOST_PROPERTY_TYPE eType, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object variant, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] [System.Runtime.InteropServices.ComAliasNameAttribute("NBEngineLib.NB_DLG_RESULT_TYPE")] ref NB_DLG_RESULT_TYPE pResult);
    }
}
