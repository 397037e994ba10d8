using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using NBEngineLib;
namespace NBEngineLib
{
	/// <summary>
	/// Members take implicit values 0 through 8 in declaration order, and those numbers are what
	/// crosses the COM boundary. Reordering or inserting a member changes every value after it.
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
	public enum JobType
	{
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
		/// Values from here on are pinned explicitly; 20 is never assigned, so the implicit members
		/// after 28 continue at 29 through 32. Numbers must match the native engine, so insert new
		/// members only at the end.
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
		/// Implicit value 29, following the explicit eJobOneClickBackup = 28; reordering members
		/// above this line would shift it.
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
	/// Implicit values 0 through 10 in declaration order; the engine reports states by number, so
	/// the member order must stay fixed.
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
	/// Implicit values 0 through 7; the order is part of the contract with the native engine.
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
	public enum LogTypeID
	{
		eSummaryLog,
		eDetailedLogForUser,
		eDetailedLogForDev,
	}
	/// <summary>
	/// Bit flags, each a distinct power of two, so values can be combined with bitwise OR; for
	/// example eNBDeleteHistory | eNBDeleteContents gives 0x3. eNBDeleteNone is 0 and adds no bits
	/// when combined.
	/// </summary>
	public enum NBDeleteType
	{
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
	/// <summary>
	/// Explicit values, so the numeric result returned across the interop boundary keeps its
	/// meaning even if members are reordered.
	/// </summary>
	public enum LoadDrivesInfoResult
	{
		eLoadDrivesInfoFail = 0,
		eLoadDrivesInfoSucceed = 1,
		eLoadDrivesInfoRightsError = 2,
	}
	/// <summary>
	/// ComImport class: the runtime creates the COM object registered under this GUID, and every
	/// member is implemented natively, not in managed code.
	/// </summary>
	[Guid("F95C38E4-FBA7-464E-8026-F4A98128FD64")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComImport]
	public class NBCollectionClass : INBCollection, NBCollection
	{
		/// <summary>
		/// The count is returned as ulong. Indexes passed to At and Remove use the same type.
		/// </summary>
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern ulong GetCount();
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object At([In] ulong uIndex);
		/// <summary>
		/// The value is marshalled as a VARIANT, so any type the engine accepts as a variant can be
		/// added.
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
		/// <summary>
		/// Returns a raw IUnknown; callers cast it to the collection interface they need.
		/// </summary>
		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		public virtual extern object GetCollection([In] NB_JOBDATA_COLLECTION_TYPE eType);
		[DispId(4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetCollection([In] NB_JOBDATA_COLLECTION_TYPE eType, [In, MarshalAs(UnmanagedType.IUnknown)] object pCollection);
		/// <summary>
		/// The three trailing arguments are VARIANTs, so the caller passes boxed values. The
		/// outcome is reported through the returned NB_ERROR_CODE.
		/// </summary>
		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern NB_ERROR_CODE Load([In] READ_DATA_TYPES eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue, [In, MarshalAs(UnmanagedType.Struct)] object vCreateThread, [In, MarshalAs(UnmanagedType.Struct)] object vReadTree);
		[DispId(6)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Save([In] READ_DATA_TYPES eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern NB_ERROR_CODE LoadOnlineDefaultData();
		[DispId(8)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetPatchProperty([In] NB_BACKUP_PATCH_PROPERTY eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
		[DispId(9)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object GetPatchProperty([In] NB_BACKUP_PATCH_PROPERTY eType);
		[DispId(10)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object IsPopupRestrictionDialog([In, MarshalAs(UnmanagedType.Struct)] object vValue, [In, MarshalAs(UnmanagedType.Struct)] object vValue1);
		[DispId(11)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object Abort([In] bool isBlock);
		public virtual extern event _INBJobEvents_PreOpenBackupEventHandler PreOpenBackup;
		public virtual extern event _INBJobEvents_PostOpenBackupEventHandler PostOpenBackup;
	}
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
		[DispId(4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetMessageReturnResult([In] uint nMessageId, [MarshalAs(UnmanagedType.Struct), In] object vValue);
		/// <summary>
		/// MarshalAs Error returns the raw HRESULT as an int instead of throwing on failure, so
		/// callers must check the value themselves. The same applies to the agent and client checks
		/// and to the agent launch, stop and restart methods below.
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
		[return: MarshalAs(UnmanagedType.Struct)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern object GetNBCoreWindowExistNameProgressList();
		/// <summary>
		/// The target engine instance is selected by name, passed as a BSTR. The shut-down, pause,
		/// continue, status and cancel methods below select the instance the same way.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool ShowCurRuningNBCore([In, MarshalAs(UnmanagedType.BStr)] string pValue);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Error)]
		public virtual extern int LaunchNBAgentApp();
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
		public virtual extern event _IInstanceManagerEvents_SetJobStatusEventHandler SetJobStatus;
		public virtual extern event _IInstanceManagerEvents_SetOverallProgressEventHandler SetOverallProgress;
		public virtual extern event _IInstanceManagerEvents_SelectPathListEventHandler SelectPathList;
		public virtual extern event _IInstanceManagerEvents_SetForegroundWindowEventHandler SetForegroundWindow;
		public virtual extern event _IInstanceManagerEvents_ExecuteCommandEventHandler ExecuteCommand;
		public virtual extern event _IInstanceManagerEvents_GetActiveWizardEventHandler GetActiveWizard;
		public virtual extern event _IInstanceManagerEvents_GetActivePageEventHandler GetActivePage;
		public virtual extern event _IInstanceManagerEvents_SetRestoreFileInfoEventHandler SetRestoreFileInfo;
		public virtual extern event _IInstanceManagerEvents2_SetRunningJobProgressEventHandler SetRunningJobProgress;
	}
}
