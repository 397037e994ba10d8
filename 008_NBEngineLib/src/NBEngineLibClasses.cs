/*
 * Declares managed wrappers for the COM classes of the NBEngineLib type library, so .NET code can
 * create the engine's objects with new and call them like ordinary classes. Each class is a
 * ComImport stub. Constructing one activates the COM object by the class Guid, and the runtime
 * supplies every extern method by forwarding the call through the COM interface the class
 * implements. Most classes share GetProperty and SetProperty keyed by an enum, with values passed
 * as VARIANTs, and several add GetCollection and SetCollection, which exchange raw IUnknown
 * objects. JobDataClass and InstanceManagerClass also surface COM connection-point events as .NET
 * events.
 */
namespace NBEngineLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ClassInterfaceType.None generates no class interface, so members are reached only through
    /// the implemented interfaces. FCanCreate marks the class creatable, and the Guid is the CLSID
    /// that new uses to activate it. The same attribute set recurs on every class below.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate), ComImport, Guid("0D30097C-0909-4C29-9383-E549956F5667")]
    public class PartitionManagerClass : IPartitionManager, PartitionManager
    {
        /// <summary>
        /// Passes the job data and the source and target drive items as COM interface pointers.
        /// ComAliasName records that the DRIVE_RESULT return is the type library's alias, not a
        /// plain integer. DispId values must match the type library's, and the declaration order
        /// here is not the dispatch order.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(6)][return: ComAliasName("NBEngineLib.DRIVE_RESULT")]
        public virtual extern DRIVE_RESULT Create([In, MarshalAs(UnmanagedType.Interface)] JobData pIJobData, [In, MarshalAs(UnmanagedType.Interface)] DriveBackupItem pISrcDriveItem, [MarshalAs(UnmanagedType.Interface), In] DriveBackupItem pITrgDriveItem);
        /// <summary>
        /// Takes the same three arguments as Create and also returns a DRIVE_RESULT, so one set of
        /// job and drive items can be handed to both calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: ComAliasName("NBEngineLib.DRIVE_RESULT")]
        [DispId(9)]
        public virtual extern DRIVE_RESULT CanCreate([In, MarshalAs(UnmanagedType.Interface)] JobData pIJobData, [MarshalAs(UnmanagedType.Interface), In] DriveBackupItem pISrcDriveItem, [In, MarshalAs(UnmanagedType.Interface)] DriveBackupItem pITrgDriveItem);
        /// <summary>
        /// Takes no arguments, so anything it acts on must already be held inside the COM object
        /// from earlier calls on this instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: ComAliasName("NBEngineLib.DRIVE_RESULT")]
        [DispId(7)]
        public virtual extern DRIVE_RESULT Commit();
        /// <summary>
        /// Takes two drive items, a drive and a partition, each marshaled as an interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: ComAliasName("NBEngineLib.DRIVE_RESULT")]
        [DispId(8)]
        public virtual extern DRIVE_RESULT Delete([MarshalAs(UnmanagedType.Interface), In] DriveBackupItem pIDriveItem, [MarshalAs(UnmanagedType.Interface), In] DriveBackupItem pIPartitionItem);
        /// <summary>
        /// The collection comes back as a bare IUnknown typed object. Casting it to the expected
        /// interface makes the runtime call QueryInterface, and the cast throws
        /// InvalidCastException if the object does not support that interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.IUnknown)]
        [DispId(5)]
        public virtual extern object GetCollection([In] NB_PARTITION_MANAGER_COLLECTION_TYPE eType);
        /// <summary>
        /// UnmanagedType.Struct marshals the result as a VARIANT, so the managed type depends on
        /// the VARIANT type the engine stores. For example, VT_BSTR arrives as string and VT_I4 as
        /// int.
        /// </summary>
        [DispId(3)][return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern object GetProperty([In] NB_PARTITION_MANAGER_PROPERTY_TYPE eType);
        /// <summary>
        /// The bool result is the engine's return value. A failing HRESULT from the call itself is
        /// raised as an exception rather than returned, because PreserveSig is not set.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        public virtual extern bool Initialize();
        /// <summary>
        /// A second initialization entry point with its own DispId, returning bool like Initialize.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)]
        public virtual extern bool Initialize2();
        /// <summary>
        /// The managed value is converted to a VARIANT according to its runtime type. For example,
        /// an int becomes VT_I4 and a string becomes VT_BSTR, so the caller must pass the type the
        /// engine expects for eType.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        public virtual extern void SetProperty([In] NB_PARTITION_MANAGER_PROPERTY_TYPE eType, [MarshalAs(UnmanagedType.Struct), In] object vValue);
        /// <summary>
        /// Returns bool, like Initialize and Initialize2.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        public virtual extern bool Uninitialize();
    }

    /// <summary>
    /// Exposes only enum-keyed property access; all data goes through the two VARIANT-based
    /// methods.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), ComImport, Guid("2DA2B83C-FF8C-483A-A05B-40B6BF2A3687"), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class PathItemClass : IPathItem, PathItem
    {
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern object GetProperty([In] NB_PATH_ITEM_PROPERTY eType);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetProperty([In] NB_PATH_ITEM_PROPERTY eType, [MarshalAs(UnmanagedType.Struct), In] object vValue);
    }

    /// <summary>
    /// Adds collection access to the property pair. Collections go in and out as IUnknown rather
    /// than as VARIANTs.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FCanCreate), ComImport, ClassInterface(ClassInterfaceType.None), Guid("CF144915-5C0B-44D3-AA48-72877B4AC049")]
    public class PathListItemClass : IPathListItem, PathListItem
    {
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        public virtual extern object GetCollection([In] NB_PATHLIST_ITEM_COLLECTION eType);
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetProperty([In] NB_PATHLIST_ITEM_PROPERTY eType);
        /// <summary>
        /// Passing a COM wrapper such as an NBCollectionClass instance hands over its underlying
        /// interface pointer.
        /// </summary>
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetCollection([In] NB_PATHLIST_ITEM_COLLECTION eType, [MarshalAs(UnmanagedType.IUnknown), In] object pCollection);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        public virtual extern void SetProperty([In] NB_PATHLIST_ITEM_PROPERTY eType, [MarshalAs(UnmanagedType.Struct), In] object vValue);
    }

    /// <summary>
    /// Combines property and collection access with a Save call.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate), Guid("9BF79345-C431-4B9E-BBF5-32376DD96507")]
    public class PreferencesClass : IPreferences, Preferences
    {
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object GetCollection([In] NB_PREFERENCES_COLLECTION_TYPE eType);
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern object GetProperty([In] NB_PREFERENCES_PROPERTY_TYPE eType);
        /// <summary>
        /// Has no arguments and no result. A failing HRESULT therefore shows up only as an
        /// exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)]
        public virtual extern void Save();
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetCollection([In] NB_PREFERENCES_COLLECTION_TYPE eType, [MarshalAs(UnmanagedType.IUnknown), In] object pCollection);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetProperty([In] NB_PREFERENCES_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
    }

    /// <summary>
    /// Device information is read through enum-keyed properties and collections, and written
    /// through SetProperty.
    /// </summary>
    [Guid("1B0E49A0-DA54-4DE1-A5FE-38F8C4A5A7F7"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None), ComImport]
    public class SCSIDeviceInfoClass : ISCSIDeviceInfo, SCSIDeviceInfo
    {
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object GetCollection([In] NB_SCSIDEVICEINFO_COLLECTION_TYPE eType);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Struct)][DispId(1)]
        public virtual extern object GetProperty([In] NB_SCSIDEVICEINFO_PROPERTY_TYPE eType);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetProperty([In] NB_SCSIDEVICEINFO_PROPERTY_TYPE eType, [MarshalAs(UnmanagedType.Struct), In] object vValue);
    }

    /// <summary>
    /// Speed data is reached only through the enum-keyed property pair.
    /// </summary>
    [Guid("03AD5291-4D59-47A2-BC85-B8B1F9DA1B62"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None), ComImport]
    public class SCSIDeviceSpeedClass : ISCSIDeviceSpeed, SCSIDeviceSpeed
    {
        [DispId(1)][return: MarshalAs(UnmanagedType.Struct)][MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern object GetProperty([In] NB_SCSIDEVICESPEED_PROPERTY_TYPE eType);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetProperty([In] NB_SCSIDEVICESPEED_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
    }

    /// <summary>
    /// Script data is reached only through the enum-keyed property pair.
    /// </summary>
    [Guid("A0C14B2D-6195-4F88-A45B-92FB6FC0D221"), ClassInterface(ClassInterfaceType.None), ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class ScriptInfoClass : IScriptInfo, ScriptInfo
    {
        [DispId(1)][return: MarshalAs(UnmanagedType.Struct)][MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern object GetProperty([In] NB_SCRIPT_PROPERTY_TYPE eType);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetProperty([In] NB_SCRIPT_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
    }

    /// <summary>
    /// Uses a fixed getter per field instead of an enum key. DispIds run from 1 to 8 but are
    /// declared out of that order.
    /// </summary>
    [Guid("2583EBD7-1368-41AF-836C-BA2C83F55D47"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None), ComImport]
    public class UPnPDeviceClass : IUPnPDevice, UPnPDevice
    {
        /// <summary>
        /// Each getter here except GetSharePaths returns a VARIANT whose managed type depends on
        /// what the engine stores.
        /// </summary>
        [DispId(7)][return: MarshalAs(UnmanagedType.Struct)][MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern object GetDeviceUDN();
        [return: MarshalAs(UnmanagedType.Struct)][MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        public virtual extern object GetFriendlyName();
        [DispId(6)][return: MarshalAs(UnmanagedType.Struct)][MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern object GetMACAddress();
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetManufacturer();
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetIP();
        [return: MarshalAs(UnmanagedType.Struct)][DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern object GetLocationURL();
        [return: MarshalAs(UnmanagedType.Struct)][DispId(8), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern object GetSerialNumber();
        /// <summary>
        /// Returns an IUnknown object rather than a VARIANT, so the caller casts it to the
        /// collection interface it expects.
        /// </summary>
        [DispId(2)][return: MarshalAs(UnmanagedType.IUnknown)][MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern object GetSharePaths();
    }

	/// <summary>
	/// Count and index are ulong, so negative indices cannot be passed. A loop bound written as
	/// GetCount() - 1 wraps to ulong.MaxValue when the count is 0, so iterate with i &lt;
	/// GetCount().
	/// </summary>
	[Guid("F95C38E4-FBA7-464E-8026-F4A98128FD64")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComImport]
	public class NBCollectionClass : INBCollection, NBCollection
	{
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern ulong GetCount();
		/// <summary>
		/// Elements come back as VARIANTs, so the same collection can hold strings, numbers or
		/// interface pointers.
		/// </summary>
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object At([In] ulong uIndex);
		/// <summary>
		/// The value is marshaled to a VARIANT by its managed type before it is stored.
		/// </summary>
		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Add([In, MarshalAs(UnmanagedType.Struct)] object vValue);
		[DispId(4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Remove([In] ulong uIndex);
		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Clear();
	}
	/// <summary>
	/// ComSourceInterfaces lists event source interfaces as names separated by \0 and ended by a
	/// double \0. The runtime uses that list to bind the PreOpenBackup and PostOpenBackup events to
	/// the _INBJobEvents connection point.
	/// </summary>
	[Guid("933A7BCF-163B-4E1C-9ACF-D192585F918F")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComSourceInterfaces("NBEngineLib._INBJobEvents\0\0")]
	[ComImport]
	public class JobDataClass : IJobData, JobData, _INBJobEvents_Event
	{
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetProperty([In] NB_JOBDATA_PROPERTY_TYPE eType);
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetProperty([In] NB_JOBDATA_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		public virtual extern object GetCollection([In] NB_JOBDATA_COLLECTION_TYPE eType);
		[DispId(4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetCollection([In] NB_JOBDATA_COLLECTION_TYPE eType, [In, MarshalAs(UnmanagedType.IUnknown)] object pCollection);
		/// <summary>
		/// Reports its outcome as an NB_ERROR_CODE instead of an exception, unless the COM call
		/// itself fails. The value to load and the two option flags travel as VARIANTs, so a
		/// managed bool becomes VT_BOOL.
		/// </summary>
		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern NB_ERROR_CODE Load([In] READ_DATA_TYPES eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue, [In, MarshalAs(UnmanagedType.Struct)] object vCreateThread, [In, MarshalAs(UnmanagedType.Struct)] object vReadTree);
		/// <summary>
		/// Uses the same READ_DATA_TYPES selector as Load, with the target passed as a VARIANT.
		/// </summary>
		[DispId(6)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Save([In] READ_DATA_TYPES eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern NB_ERROR_CODE LoadOnlineDefaultData();
		/// <summary>
		/// Patch properties are a separate key space from the job properties and use
		/// NB_BACKUP_PATCH_PROPERTY with VARIANT values.
		/// </summary>
		[DispId(8)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetPatchProperty([In] NB_BACKUP_PATCH_PROPERTY eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
		[DispId(9)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetPatchProperty([In] NB_BACKUP_PATCH_PROPERTY eType);
		/// <summary>
		/// Both inputs and the result are VARIANTs, so the caller converts the returned object to
		/// the type it expects.
		/// </summary>
		[DispId(10)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object IsPopupRestrictionDialog([In, MarshalAs(UnmanagedType.Struct)] object vValue, [In, MarshalAs(UnmanagedType.Struct)] object vValue1);
		/// <summary>
		/// isBlock is a managed bool passed as an [In] argument, and the result is a VARIANT.
		/// </summary>
		[DispId(11)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object Abort([In] bool isBlock);
		/// <summary>
		/// Adding the first handler makes the runtime advise the COM object's connection point, and
		/// removing handlers unadvises it. Callbacks arrive on whatever thread the COM object
		/// raises them from.
		/// </summary>
		public virtual extern event _INBJobEvents_PreOpenBackupEventHandler PreOpenBackup;
		public virtual extern event _INBJobEvents_PostOpenBackupEventHandler PostOpenBackup;
	}
	/// <summary>
	/// Lists two source interfaces, so events from both _IInstanceManagerEvents and
	/// _IInstanceManagerEvents2 are raised through one object. The class also implements
	/// IHideWindowManager.
	/// </summary>
	[Guid("F433A195-8A60-42ED-8D12-E0BD0B7965C1")]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ComImport]
	[ComSourceInterfaces("NBEngineLib._IInstanceManagerEvents\0NBEngineLib._IInstanceManagerEvents2\0\0")]
	public class InstanceManagerClass : IInstanceManager, InstanceManager, _IInstanceManagerEvents_Event, IHideWindowManager, _IInstanceManagerEvents2_Event
	{
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetProperty([In] NB_INSTANCE_MANAGER_PROPERTY_TYPE eType);
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetProperty([In] NB_INSTANCE_MANAGER_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		public virtual extern object GetCollection([In] NB_INSTANCE_MANAGER_COLLECTION_TYPE eType);
		/// <summary>
		/// Pairs a numeric message id with a VARIANT result value.
		/// </summary>
		[DispId(4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetMessageReturnResult([In] uint nMessageId, [MarshalAs(UnmanagedType.Struct), In] object vValue);
		/// <summary>
		/// UnmanagedType.Error types the int as an HRESULT value that is returned as data. A
		/// failure of the call itself is still raised as an exception. The same applies to each int
		/// method below with this attribute.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Error)]
		public virtual extern int IsCoreWindowExist();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Error)]
		public virtual extern int IsAgentWindowExist();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Error)]
		public virtual extern int IsClientWindowExist();
		/// <summary>
		/// Returns a VARIANT, so the caller inspects its managed type before use.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Struct)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern object GetNBCoreWindowExistNameProgressList();
		/// <summary>
		/// The name is marshaled as a BSTR, as is every string argument in this class.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool ShowCurRuningNBCore([In, MarshalAs(UnmanagedType.BStr)] string pValue);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Error)]
		public virtual extern int LaunchNBAgentApp();
		/// <summary>
		/// Takes a single byte, which GetShutData below also returns.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetShutData([In] byte pResult);
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern byte GetShutData();
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool ShutDownNamedRunningNBCore([In, MarshalAs(UnmanagedType.BStr)] string pValue);
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool PauseNamedRunningNBCore([In, MarshalAs(UnmanagedType.BStr)] string pValue);
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool ContinueNamedRunningNBCore([In, MarshalAs(UnmanagedType.BStr)] string pValue);
		/// <summary>
		/// Takes a name as a BSTR and returns a VARIANT, unlike the bool results of the
		/// neighbouring name-based calls.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Struct)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern object GetStatusWithNBCoreName([In, MarshalAs(UnmanagedType.BStr)] string pValue);
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool CancelHaltedJob([In, MarshalAs(UnmanagedType.BStr)] string pValue);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Error)]
		public virtual extern int StopNBAgentApp();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Error)]
		public virtual extern int RestartNBAgentApp();
		/// <summary>
		/// These events come from _IInstanceManagerEvents, the first listed source interface.
		/// </summary>
		public virtual extern event _IInstanceManagerEvents_SetJobStatusEventHandler SetJobStatus;
		public virtual extern event _IInstanceManagerEvents_SetOverallProgressEventHandler SetOverallProgress;
		public virtual extern event _IInstanceManagerEvents_SelectPathListEventHandler SelectPathList;
		public virtual extern event _IInstanceManagerEvents_SetForegroundWindowEventHandler SetForegroundWindow;
		public virtual extern event _IInstanceManagerEvents_ExecuteCommandEventHandler ExecuteCommand;
		public virtual extern event _IInstanceManagerEvents_GetActiveWizardEventHandler GetActiveWizard;
		public virtual extern event _IInstanceManagerEvents_GetActivePageEventHandler GetActivePage;
		public virtual extern event _IInstanceManagerEvents_SetRestoreFileInfoEventHandler SetRestoreFileInfo;
		/// <summary>
		/// The only event taken from the second source interface, _IInstanceManagerEvents2.
		/// </summary>
		public virtual extern event _IInstanceManagerEvents2_SetRunningJobProgressEventHandler SetRunningJobProgress;
	}
}
