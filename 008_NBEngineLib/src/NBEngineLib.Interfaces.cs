/*
 * Declares the managed view of the engine's COM type library: dual interfaces that call into the
 * engine's objects, one creatable class for the history list, and coclass interfaces that let
 * callers write new NBEngine() and subscribe to events through one type. Many engine objects share
 * a pattern: GetProperty and SetProperty take an enum that selects a value passed as a VARIANT,
 * and GetCollection returns an IUnknown that the caller casts to the interface it needs. The
 * coclass interfaces join a default interface with its event interface from NBEngineLib.Events.cs
 * where one exists.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// The engine's type library: this assembly stands for it, so callers can embed its types (No-PIA).
[assembly: Guid("9BCC6485-8C9A-4E62-8C4D-C237E7B73EE9")]
[assembly: ImportedFromTypeLib("NBEngineLib")]

namespace NBEngineLib
{
    /// <summary>
    /// The engine's main interface, with the members of NBEngineClass in its vtable order. The
    /// interface ids in this file are this declaration's own: the engine's type library is not in
    /// the tree. The class ids are those of the classes beside them.
    /// </summary>
    [ComImport, Guid("8ECF0A39-81CD-4EC1-814E-67B249B246D0"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface INBEngine
    {
        /// <summary>
        /// Declaration order fixes the vtable slots: after the seven IUnknown and IDispatch slots
        /// of a dual interface, InitInstance is slot 7 counting from 0 and GetCollection2 is slot
        /// 34. DispId matters only for late-bound calls, so ids 28 to 32 must stay ahead of 23.
        /// Sorting them would send every early-bound call from UPnPMapSharedPath onward to the
        /// wrong method.
        /// </summary>
        [DispId(1)]
        bool InitInstance();
        /// <summary>
        /// PreserveSig is off for these members, so a failing HRESULT becomes an exception, and
        /// each bool is the method's [out, retval] value marshalled as VARIANT_BOOL.
        /// </summary>
        [DispId(2)]
        bool ExitInstance();
        /// <summary>
        /// MarshalAs Struct makes the object a VARIANT. The property the enum picks decides what
        /// the boxed result holds; for example, a BSTR arrives as a string.
        /// </summary>
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_ENGINE_PROPERTY_TYPE eType);
        [DispId(4)]
        void SetProperty([In] NB_ENGINE_PROPERTY_TYPE eType, [In][MarshalAs(UnmanagedType.Struct)] object vValue);
        /// <summary>
        /// The IUnknown result comes back as a plain wrapper. Casting it to an interface such as
        /// INBCollection runs QueryInterface, and a cast the object does not support throws
        /// InvalidCastException.
        /// </summary>
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection([In] NB_ENGINE_COLLECTION_TYPE eType);
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetSCSIDevicesInfo();
        [DispId(7)]
        bool IsFeatureAllowed([In] NB_LICENSE_LIMITATION_TYPE eLimitationType, [In] NB_FEATURE_USAGE_TYPE eUsageType);
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetDrivesInfo();
        [DispId(9)]
        bool LoadDrivesInfo();
        [DispId(10)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string LoadString([In] NBRES_RESID eID);
        /// <summary>
        /// The owner window passes as a 64-bit unsigned integer, so a caller converts an IntPtr
        /// handle with (ulong)handle.ToInt64().
        /// </summary>
        [DispId(11)]
        void SetOwnerWndHandle([In] ulong hMainWnd);
        [DispId(12)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object ExecuteQuery([In] QUERY_TYPE eType, [In][MarshalAs(UnmanagedType.Struct)] object vParam);
        /// <summary>
        /// Both strings are in-out BSTRs: the caller's values go to the engine, and whatever the
        /// engine sets replaces them in the caller's variables.
        /// </summary>
        [DispId(13)]
        void GetLinkID([In] WebLinkId eType, [MarshalAs(UnmanagedType.BStr)][In][Out] ref string pbstrURL, [MarshalAs(UnmanagedType.BStr)][In][Out] ref string pbstrMsg);
        [DispId(17)]
        void LoadUnAllocatedSpace();
        [DispId(19)]
        bool UPnPRegisterEventMonitor([In][MarshalAs(UnmanagedType.BStr)] string sDeviceUDN);
        [DispId(20)]
        bool UPnPUnRegisterEventMonitor();
        [DispId(21)]
        bool UPnPStartEventMonitor();
        [DispId(22)]
        bool UPnPStopEventMonitor();
        [DispId(28)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object UPnPMapSharedPath([In][MarshalAs(UnmanagedType.BStr)] string sUserName, [In][MarshalAs(UnmanagedType.BStr)] string sUserPswd, [In][MarshalAs(UnmanagedType.BStr)] string sToSharePath, [In][MarshalAs(UnmanagedType.BStr)] string sLocalPath, [In] bool bSaveCred);
        [DispId(29)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object UPnPUnmapSharedPath([In][MarshalAs(UnmanagedType.BStr)] string sLocalPath, [In][MarshalAs(UnmanagedType.BStr)] string sSharedPath, [In] bool bForce);
        [DispId(30)]
        bool IsUPnPScanRunning();
        [DispId(31)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetUPnPDeviceList();
        [DispId(32)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetProperties([In][MarshalAs(UnmanagedType.BStr)] string sMACAddress, [In][MarshalAs(UnmanagedType.BStr)] string sIP);
        /// <summary>
        /// The parent handle is 32 bits here, so converting an IntPtr with ToInt32 throws
        /// OverflowException if its value is outside int's range.
        /// </summary>
        [DispId(23)]
        void ShowGettingStartted([In] int bIsShowByMenu, [In] int iParentHandle);
        [DispId(24)]
        bool IsApplicationInstalled(uint id);
        [DispId(25)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetDriveList([In][MarshalAs(UnmanagedType.Struct)] object vDriveList, [In][MarshalAs(UnmanagedType.Struct)] object vSourceSize);
        [DispId(26)]
        bool IsNetworkAlive([In] int iParentHandle);
        /// <summary>
        /// Works like GetCollection but sends an extra VARIANT argument along with the collection
        /// type.
        /// </summary>
        [DispId(27)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection2([In] NB_ENGINE_COLLECTION_TYPE eType, [In][MarshalAs(UnmanagedType.Struct)] object vParam);
    }

    /// <summary>
    /// A list of VARIANT values that the engine hands out and takes back for every collection.
    /// </summary>
    [ComImport, Guid("4D2E4A2C-D16C-42F2-8500-B37B3E1024CF"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface INBCollection
    {
        /// <summary>
        /// The count and the index are 64-bit unsigned values, so a loop over an int counter
        /// converts each index, for example At((ulong)i).
        /// </summary>
        [DispId(1)]
        ulong GetCount();
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object At([In] ulong uIndex);
        [DispId(3)]
        void Add([In, MarshalAs(UnmanagedType.Struct)] object vValue);
        [DispId(4)]
        void Remove([In] ulong uIndex);
        [DispId(5)]
        void Clear();
    }

    /// <summary>
    /// One backup, sync or restore plan (a job file), with the members of JobDataClass.
    /// </summary>
    [ComImport, Guid("EF3C242D-D156-4368-8697-10118BAC3A6D"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IJobData
    {
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_JOBDATA_PROPERTY_TYPE eType);
        [DispId(2)]
        void SetProperty([In] NB_JOBDATA_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection([In] NB_JOBDATA_COLLECTION_TYPE eType);
        /// <summary>
        /// SetCollection takes any IUnknown, so a collection obtained from GetCollection can be
        /// handed back after it is changed.
        /// </summary>
        [DispId(4)]
        void SetCollection([In] NB_JOBDATA_COLLECTION_TYPE eType, [In, MarshalAs(UnmanagedType.IUnknown)] object pCollection);
        /// <summary>
        /// The NB_ERROR_CODE is the retval, so errors the engine reports this way come back as a
        /// value, while a failing HRESULT still throws.
        /// </summary>
        [DispId(5)]
        NB_ERROR_CODE Load([In] READ_DATA_TYPES eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue, [In, MarshalAs(UnmanagedType.Struct)] object vCreateThread, [In, MarshalAs(UnmanagedType.Struct)] object vReadTree);
        [DispId(6)]
        void Save([In] READ_DATA_TYPES eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
        [DispId(7)]
        NB_ERROR_CODE LoadOnlineDefaultData();
        [DispId(8)]
        void SetPatchProperty([In] NB_BACKUP_PATCH_PROPERTY eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
        [DispId(9)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetPatchProperty([In] NB_BACKUP_PATCH_PROPERTY eType);
        [DispId(10)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object IsPopupRestrictionDialog([In, MarshalAs(UnmanagedType.Struct)] object vValue, [In, MarshalAs(UnmanagedType.Struct)] object vValue1);
        [DispId(11)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object Abort([In] bool isBlock);
    }

    /// <summary>
    /// The engine's running instances (the core window of each running job and the agent), with
    /// the members of InstanceManagerClass that carry dispatch ids.
    /// </summary>
    [ComImport, Guid("6AD8FF38-294E-4C0B-88EB-9CFD94F6A044"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IInstanceManager
    {
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_INSTANCE_MANAGER_PROPERTY_TYPE eType);
        [DispId(2)]
        void SetProperty([In] NB_INSTANCE_MANAGER_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection([In] NB_INSTANCE_MANAGER_COLLECTION_TYPE eType);
        /// <summary>
        /// The message id is a uint, so a caller holding an int id casts it; the result travels as
        /// a VARIANT.
        /// </summary>
        [DispId(4)]
        void SetMessageReturnResult([In] uint nMessageId, [MarshalAs(UnmanagedType.Struct), In] object vValue);
    }

    /// <summary>
    /// The second interface of the instance manager: the hidden core windows of running jobs and
    /// the agent program, with the members of InstanceManagerClass that follow IInstanceManager's.
    /// </summary>
    [ComImport, Guid("983613D1-8DC6-475E-A536-AE7E99D53C72"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IHideWindowManager
    {
        /// <summary>
        /// None of these members carries a DispId, so early-bound calls depend only on their order.
        /// UnmanagedType.Error returns the HRESULT-typed retval as a number instead of throwing on
        /// it, so a caller reads it as an HRESULT value, for example 0 for S_OK and 1 for S_FALSE.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Error)]
        int IsCoreWindowExist();
        [return: MarshalAs(UnmanagedType.Error)]
        int IsAgentWindowExist();
        [return: MarshalAs(UnmanagedType.Error)]
        int IsClientWindowExist();
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetNBCoreWindowExistNameProgressList();
        /// <summary>
        /// ShowCurRuningNBCore, ShutDownNamedRunningNBCore, PauseNamedRunningNBCore,
        /// ContinueNamedRunningNBCore, GetStatusWithNBCoreName and CancelHaltedJob all identify a
        /// running core by a name passed as a BSTR.
        /// </summary>
        bool ShowCurRuningNBCore([In, MarshalAs(UnmanagedType.BStr)] string pValue);
        [return: MarshalAs(UnmanagedType.Error)]
        int LaunchNBAgentApp();
        /// <summary>
        /// SetShutData and GetShutData each pass a single unsigned byte.
        /// </summary>
        void SetShutData([In] byte pResult);
        byte GetShutData();
        bool ShutDownNamedRunningNBCore([In, MarshalAs(UnmanagedType.BStr)] string pValue);
        bool PauseNamedRunningNBCore([In, MarshalAs(UnmanagedType.BStr)] string pValue);
        bool ContinueNamedRunningNBCore([In, MarshalAs(UnmanagedType.BStr)] string pValue);
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetStatusWithNBCoreName([In, MarshalAs(UnmanagedType.BStr)] string pValue);
        bool CancelHaltedJob([In, MarshalAs(UnmanagedType.BStr)] string pValue);
        [return: MarshalAs(UnmanagedType.Error)]
        int StopNBAgentApp();
        [return: MarshalAs(UnmanagedType.Error)]
        int RestartNBAgentApp();
    }

    /// <summary>
    /// A file filter set (types, sizes, dates, paths) of a plan, with the members of BackupFiltersClass.
    /// </summary>
    [ComImport, Guid("554064EC-0ECC-4AF0-B670-FE5A040DEFBE"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IBackupFilters
    {
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_BACKUPFILTERS_PROPERTY_TYPE eType);
        [DispId(2)]
        void SetProperty([In] NB_BACKUPFILTERS_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection([In] NB_BACKUPFILTERS_COLLECTION_TYPE eType);
        /// <summary>
        /// SetCollection carries DispId 5 while GetCollection carries 3. The gap affects only
        /// late-bound calls, because SetCollection's vtable slot directly follows GetCollection's.
        /// </summary>
        [DispId(5)]
        void SetCollection([In] NB_BACKUPFILTERS_COLLECTION_TYPE eType, [In, MarshalAs(UnmanagedType.IUnknown)] object pCollection);
    }

    /// <summary>
    /// A disk or partition of a drive backup, with the members of DriveBackupItemClass.
    /// </summary>
    [ComImport, Guid("2B23B9AA-E7D7-4C97-87FB-CF6495F68FD8"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IDriveBackupItem
    {
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_DRIVEBACKUPITEM_PROPERTY_TYPE eType);
        [DispId(2)]
        void SetProperty([In] NB_DRIVEBACKUPITEM_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection([In] NB_DRIVEBACKUPITEM_COLLECTION_TYPE eType);
    }

    /// <summary>
    /// A backup image file opened by its job file path, with the members of NBImageFileClass.
    /// </summary>
    [ComImport, Guid("C4864DC3-A317-4AE8-9CA0-F09DEB432C73"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface INBImageFile
    {
        /// <summary>
        /// The int is the retval, so a failing HRESULT still throws instead of appearing in the
        /// result.
        /// </summary>
        [DispId(1)]
        int Initialize([MarshalAs(UnmanagedType.BStr)][In] string bstrJobFilePath);
        [DispId(2)]
        void Uninitialize();
        /// <summary>
        /// MarshalAs Interface makes the runtime query for INBDirectory itself, so the caller gets
        /// a typed wrapper without a cast.
        /// </summary>
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        INBDirectory GetRoot();
    }

    /// <summary>
    /// A folder of a backup image file, as INBImageFile.GetRoot returns it.
    /// </summary>
    [ComImport, Guid("8DEA468C-8E70-4DE1-A05A-4C3B9967C1C0"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface INBDirectory
    {
    }

    /// <summary>
    /// A key and value pair, with the members of NBKeyValueItemClass.
    /// </summary>
    [ComImport, Guid("1B9961ED-B8A9-4B9D-BAD2-BE1AAA739392"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface INBKeyValueItem
    {
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_NBKEYVALUEITEM_PROPERTY_TYPE eType);
        [DispId(2)]
        void SetProperty([In] NB_NBKEYVALUEITEM_PROPERTY_TYPE eType, [In][MarshalAs(UnmanagedType.Struct)] object vValue);
    }

    /// <summary>
    /// A target, filter or e-mail profile of a plan (a cloud drive, an FTP host, a file filter),
    /// with the members of NBProfileClass.
    /// </summary>
    [ComImport, Guid("37E1B553-04B3-4D1A-ABA2-1CB659CF8BC1"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface INBProfile
    {
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_PROFILE_PROPERTY_TYPE eType);
        [DispId(2)]
        void SetProperty([In] NB_PROFILE_PROPERTY_TYPE eType, [In][MarshalAs(UnmanagedType.Struct)] object vValue);
        /// <summary>
        /// Collections pass as IUnknown both ways, so the caller casts what it receives and can
        /// pass a changed collection back through SetCollection.
        /// </summary>
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection([In] NB_PROFILE_COLLECTION_TYPE eType);
        [DispId(4)]
        void SetCollection([In] NB_PROFILE_COLLECTION_TYPE eType, [In][MarshalAs(UnmanagedType.IUnknown)] object pCollection);
    }

    /// <summary>
    /// The list of plans and backups that the engine knows, loaded by list type.
    /// </summary>
    [ComImport, Guid("DADBB15F-21E0-45A2-95AD-3F73A93FCDC1"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IHistoryList
    {
        /// <summary>
        /// bReload marshals as VARIANT_BOOL. The NB_ERROR_CODE is the retval, so errors the engine
        /// reports this way come back as a value.
        /// </summary>
        [DispId(1)]
        NB_ERROR_CODE ImportBackUps([In] NBHistoryListType eType, [In] bool bReload);
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection([In] NBHistoryListType eType);
        /// <summary>
        /// ReleaseCollection is keyed by list type, like GetCollection, and not by a collection
        /// object.
        /// </summary>
        [DispId(3)]
        void ReleaseCollection([In] NBHistoryListType eType);
    }

    /// <summary>
    /// A file or folder of a file backup's tree; its child and next sibling come as collections.
    /// </summary>
    [ComImport, Guid("48EE2A5A-F674-4457-8866-6D15A19B4437"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IFileBackupItem
    {
        /// <summary>
        /// This interface declares no setters, so a tree item can only be read through it.
        /// </summary>
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_FILEBACKUPITEM_PROPERTY_TYPE eType);
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection([In] NB_FILEBACKUPITEM_COLLECTION_TYPE eType);
    }

    /// <summary>
    /// The history list's class, created by its class id (as the dashboard's DataManager does).
    /// </summary>
    [ComImport, Guid("89CE6B2D-9D20-444A-9808-F2ECA7445092"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class HistoryListClass : IHistoryList, HistoryList
    {
        /// <summary>
        /// An InternalCall extern member has no managed body; the runtime forwards each call to the
        /// COM object's IHistoryList. The names, order and signatures must therefore match
        /// IHistoryList exactly. new HistoryListClass() creates the object from the class id in the
        /// Guid attribute.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern NB_ERROR_CODE ImportBackUps([In] NBHistoryListType eType, [In] bool bReload);
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object GetCollection([In] NBHistoryListType eType);
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ReleaseCollection([In] NBHistoryListType eType);
    }

    // The coclass interfaces: each stands for its class (new NBEngine() creates an NBEngineClass) and
    // carries the class's default interface and its events, as a type library import makes them.

    [ComImport, Guid("8ECF0A39-81CD-4EC1-814E-67B249B246D0"), CoClass(typeof(NBEngineClass))]
    public interface NBEngine : INBEngine, _INBEngineEvents_Event
    {
    }

    /// <summary>
    /// This interface adds only the CoClass link: new NBCollection() creates an NBCollectionClass
    /// and returns it as this interface, and the Guid matches that of INBCollection, the interface
    /// it extends.
    /// </summary>
    [ComImport, Guid("4D2E4A2C-D16C-42F2-8500-B37B3E1024CF"), CoClass(typeof(NBCollectionClass))]
    public interface NBCollection : INBCollection
    {
    }

    /// <summary>
    /// Because JobData inherits _INBJobEvents_Event, handlers attach directly to a plan object, for
    /// example job.PreOpenBackup += h, without a cast to the event interface.
    /// </summary>
    [ComImport, Guid("EF3C242D-D156-4368-8697-10118BAC3A6D"), CoClass(typeof(JobDataClass))]
    public interface JobData : IJobData, _INBJobEvents_Event
    {
    }

    /// <summary>
    /// InstanceManager inherits only the first instance-manager event interface, so
    /// SetRunningJobProgress is not a member of InstanceManager.
    /// </summary>
    [ComImport, Guid("6AD8FF38-294E-4C0B-88EB-9CFD94F6A044"), CoClass(typeof(InstanceManagerClass))]
    public interface InstanceManager : IInstanceManager, _IInstanceManagerEvents_Event
    {
    }

    /// <summary>
    /// Each coclass interface repeats the Guid of the interface it extends, as BackupFilters does
    /// with IBackupFilters.
    /// </summary>
    [ComImport, Guid("554064EC-0ECC-4AF0-B670-FE5A040DEFBE"), CoClass(typeof(BackupFiltersClass))]
    public interface BackupFilters : IBackupFilters
    {
    }

    [ComImport, Guid("2B23B9AA-E7D7-4C97-87FB-CF6495F68FD8"), CoClass(typeof(DriveBackupItemClass))]
    public interface DriveBackupItem : IDriveBackupItem
    {
    }

    [ComImport, Guid("C4864DC3-A317-4AE8-9CA0-F09DEB432C73"), CoClass(typeof(NBImageFileClass))]
    public interface NBImageFile : INBImageFile
    {
    }

    [ComImport, Guid("1B9961ED-B8A9-4B9D-BAD2-BE1AAA739392"), CoClass(typeof(NBKeyValueItemClass))]
    public interface NBKeyValueItem : INBKeyValueItem
    {
    }

    [ComImport, Guid("37E1B553-04B3-4D1A-ABA2-1CB659CF8BC1"), CoClass(typeof(NBProfileClass))]
    public interface NBProfile : INBProfile
    {
    }

    /// <summary>
    /// HistoryListClass implements this interface as well, so an instance of it can be used
    /// wherever a HistoryList is expected.
    /// </summary>
    [ComImport, Guid("DADBB15F-21E0-45A2-95AD-3F73A93FCDC1"), CoClass(typeof(HistoryListClass))]
    public interface HistoryList : IHistoryList
    {
    }

    /// <summary>
    /// new PartitionManager() compiles to creating a PartitionManagerClass and casting it to this
    /// interface. That cast throws InvalidCastException if the object does not answer
    /// QueryInterface for this Guid.
    /// </summary>
    [ComImport, Guid("191DE627-3051-4F61-8F72-F4BE82A69F09"), CoClass(typeof(PartitionManagerClass))]
    public interface PartitionManager : IPartitionManager
    {
    }

    [ComImport, Guid("A18D5C87-AC24-42F9-958A-223E2ADC3FE6"), CoClass(typeof(PathItemClass))]
    public interface PathItem : IPathItem
    {
    }

    [ComImport, Guid("E4EF3EF0-D008-4617-910F-A3053FAB0104"), CoClass(typeof(PathListItemClass))]
    public interface PathListItem : IPathListItem
    {
    }

    [ComImport, Guid("D91E1B11-8DB7-49A8-BC24-3ABF0E332E29"), CoClass(typeof(PreferencesClass))]
    public interface Preferences : IPreferences
    {
    }

    [ComImport, Guid("8EE44C8E-A0D6-4080-9D51-808DE536F290"), CoClass(typeof(SCSIDeviceInfoClass))]
    public interface SCSIDeviceInfo : ISCSIDeviceInfo
    {
    }

    [ComImport, Guid("D3E0EC85-19E3-471B-B479-74F19AEB930C"), CoClass(typeof(SCSIDeviceSpeedClass))]
    public interface SCSIDeviceSpeed : ISCSIDeviceSpeed
    {
    }

    [ComImport, Guid("A2A16A7C-295E-4593-92AB-386972E3F6B7"), CoClass(typeof(ScriptInfoClass))]
    public interface ScriptInfo : IScriptInfo
    {
    }

    [ComImport, Guid("5098E069-4FA5-4B7C-B01E-5F4A8A1209A6"), CoClass(typeof(UPnPDeviceClass))]
    public interface UPnPDevice : IUPnPDevice
    {
    }

    /// <summary>
    /// Without a CoClass attribute, new OnlineService() does not compile; an object comes from some
    /// other call and is cast to this interface, which queries for this Guid.
    /// </summary>
    [ComImport, Guid("CA19EE76-97A2-4AB8-AD8B-105A575DC529")]
    public interface OnlineService : IOnlineService
    {
    }
}
