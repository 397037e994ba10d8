/*
 * Wraps a COM coclass so managed code can create and drive the native engine. Every member is
 * extern with InternalCall, so the runtime forwards each call to the COM object and no managed
 * body runs. Values cross the boundary through marshaling attributes: VARIANT-typed values arrive
 * as boxed objects, IUnknown results come back as raw COM objects that the caller casts to an
 * interface, and BSTRs become strings. The class holds no managed fields, so any state lives in
 * the native object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NBEngineLib
{
	/// <summary>
	/// ComImport with this Guid makes the Guid the CLSID, so constructing NBEngineClass with new
	/// asks COM to create the native object. ClassInterfaceType.None exposes no class interface, so
	/// callers go through the implemented interfaces. ComSourceInterfaces binds the event members
	/// to _INBEngineEvents.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("5C5AAC9F-1B85-4AC4-95A0-04B472E12E31")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ComImport()]
	[ComSourceInterfaces(typeof (_INBEngineEvents))]
	public class NBEngineClass : INBEngine, NBEngine, _INBEngineEvents_Event, IUpgrade, IVersionControl
	{
		/// <summary>
		/// DispIds are the identifiers that late-bound IDispatch callers use, and here they don't
		/// follow declaration order. No member sets PreserveSig, so a failing HRESULT is thrown as
		/// a COMException. Bool values marshal as VARIANT_BOOL.
		/// </summary>
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool InitInstance();

		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool ExitInstance();

		/// <summary>
		/// The result is a VARIANT unwrapped into a boxed object, so its runtime type comes from
		/// the VARIANT the engine fills in, and callers must cast it.
		/// </summary>
		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetProperty([In] NB_ENGINE_PROPERTY_TYPE eType);

		/// <summary>
		/// The managed type of vValue chooses the VARIANT type that is sent: for example, a boxed
		/// int becomes VT_I4 and a string becomes VT_BSTR.
		/// </summary>
		[DispId(4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetProperty([In] NB_ENGINE_PROPERTY_TYPE eType, [In][MarshalAs(UnmanagedType.Struct)] object vValue);

		/// <summary>
		/// The returned object is an untyped COM wrapper. Casting it to an interface performs
		/// QueryInterface and throws InvalidCastException if the object lacks that interface.
		/// </summary>
		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		public virtual extern object GetCollection([In] NB_ENGINE_COLLECTION_TYPE eType);

		[DispId(6)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		public virtual extern object GetSCSIDevicesInfo();

		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool IsFeatureAllowed([In] NB_LICENSE_LIMITATION_TYPE eLimitationType, [In] NB_FEATURE_USAGE_TYPE eUsageType);

		[DispId(8)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		public virtual extern object GetDrivesInfo();

		[DispId(9)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool LoadDrivesInfo();

		[DispId(10)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string LoadString([In] NBRES_RESID eID);

		/// <summary>
		/// The window handle travels as a 64-bit unsigned value, so an IntPtr handle needs
		/// converting before the call.
		/// </summary>
		[DispId(11)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetOwnerWndHandle([In] ulong hMainWnd);

		[DispId(12)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object ExecuteQuery([In] QUERY_TYPE eType, [In][MarshalAs(UnmanagedType.Struct)] object vParam);

		/// <summary>
		/// Both strings are in/out BSTRs: whatever the caller passes is sent to the engine, and the
		/// variables are overwritten with the strings it returns.
		/// </summary>
		[DispId(13)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void GetLinkID([In] WebLinkId eType, [MarshalAs(UnmanagedType.BStr)][In][Out] ref string pbstrURL, [MarshalAs(UnmanagedType.BStr)][In][Out] ref string pbstrMsg);

		[DispId(17)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void LoadUnAllocatedSpace();

		[DispId(19)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool UPnPRegisterEventMonitor([In][MarshalAs(UnmanagedType.BStr)] string sDeviceUDN);

		[DispId(20)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool UPnPUnRegisterEventMonitor();

		[DispId(21)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool UPnPStartEventMonitor();

		[DispId(22)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool UPnPStopEventMonitor();

		/// <summary>
		/// The user name and password are passed as plain BSTR strings. bSaveCred marshals as a
		/// VARIANT_BOOL.
		/// </summary>
		[DispId(28)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object UPnPMapSharedPath([In][MarshalAs(UnmanagedType.BStr)] string sUserName, [In][MarshalAs(UnmanagedType.BStr)] string sUserPswd, [In][MarshalAs(UnmanagedType.BStr)] string sToSharePath, [In][MarshalAs(UnmanagedType.BStr)] string sLocalPath, [In] bool bSaveCred);

		[DispId(29)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object UPnPUnmapSharedPath([In][MarshalAs(UnmanagedType.BStr)] string sLocalPath, [In][MarshalAs(UnmanagedType.BStr)] string sSharedPath, [In] bool bForce);

		[DispId(30)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool IsUPnPScanRunning();

		[DispId(31)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		public virtual extern object GetUPnPDeviceList();

		[DispId(32)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		public virtual extern object GetProperties([In][MarshalAs(UnmanagedType.BStr)] string sMACAddress, [In][MarshalAs(UnmanagedType.BStr)] string sIP);

		[DispId(23)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void ShowGettingStartted([In] int bIsShowByMenu, [In] int iParentHandle);

		[DispId(24)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool IsApplicationInstalled(uint id);

		[DispId(25)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetDriveList([In][MarshalAs(UnmanagedType.Struct)] object vDriveList, [In][MarshalAs(UnmanagedType.Struct)] object vSourceSize);

		[DispId(26)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool IsNetworkAlive([In] int iParentHandle);

		[DispId(27)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		public virtual extern object GetCollection2([In] NB_ENGINE_COLLECTION_TYPE eType,[In] [MarshalAs(UnmanagedType.Struct)] object vParam);
		/// <summary>
		/// These members carry no DispId, so calls reach the engine only through the interface each
		/// one implements.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void ShowUpgrade();
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool HasExpired([In]int appID);
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void ShowExpiredAdvertiseDialog([In]int appID);
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void ShowSplashScreen();
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void HideSplashScreen();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetCompanyPath();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetApplicationName();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetVersion();
		/// <summary>
		/// The events of _INBEngineEvents, as the engine raises them through its connection point.
		/// </summary>
		public virtual extern event _INBEngineEvents_PreLoadDrivesInfoEventHandler PreLoadDrivesInfo;
		/// <summary>
		/// Adding a handler to any of these events has the runtime advise the engine's connection
		/// point for _INBEngineEvents, so the handlers run when the engine fires them.
		/// </summary>
		public virtual extern event _INBEngineEvents_PostLoadDrivesInfoEventHandler PostLoadDrivesInfo;
		public virtual extern event _INBEngineEvents_UpdateContentsEventHandler UpdateContents;
		public virtual extern event _INBEngineEvents_ImportExportJobStatusEventHandler ImportExportJobStatus;
		public virtual extern event _INBEngineEvents_UPnPDeviceChangedEventEventHandler UPnPDeviceChangedEvent;
	}
}
