#pragma warning disable 1591

namespace NBEngineLib
{
    /// <summary>
    /// Receives UpdateResult callbacks from the COM source and passes the integer on to one
    /// delegate. ClassInterfaceType.None exposes only the implemented event interface to COM, and
    /// FHidden keeps the type out of type-library browsing.
    /// </summary>
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _INBOnlineServiceEvents_SinkHelper : _INBOnlineServiceEvents
    {
        public void UpdateResult(int a)
        {
            // A sink with no delegate set ignores the callback instead of throwing.
            if (this.m_UpdateResultDelegate != null)
            {
                this.m_UpdateResultDelegate(a);
            }
        }
        
        /// <summary>
        /// Internal, so only code in this assembly creates sinks. The cookie and delegate start
        /// empty and are filled in after Advise succeeds.
        /// </summary>
        internal _INBOnlineServiceEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_UpdateResultDelegate = null;
        }
        
        /// <summary>
        /// Public field, so the provider can assign the handler directly after creating the sink.
        /// </summary>
        public _INBOnlineServiceEvents_UpdateResultEventHandler m_UpdateResultDelegate;
        
        /// <summary>
        /// Cookie returned by IConnectionPoint.Advise. Unadvise accepts only this value, so it must
        /// be kept for the sink to be detached later.
        /// </summary>
        public int m_dwCookie;
    }
    
    /// <summary>
    /// Implements all three remote-host callbacks, but the provider sets only one of the three
    /// delegates on each instance. A given sink therefore forwards one kind of event and drops the
    /// other two.
    /// </summary>
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _INBRemoteHostEvents_SinkHelper : _INBRemoteHostEvents
    {
        public void UpdateStatus(NB_REMOTE_HOST_PROPERTY_TYPE a)
        {
            if (this.m_UpdateStatusDelegate != null)
            {
                this.m_UpdateStatusDelegate(a);
            }
        }
        
        /// <summary>
        /// Passes the two strings, the icon type and the uint through unchanged. A null delegate
        /// drops the message.
        /// </summary>
        public void AddLogMsg(string a, string b, LOG_ICON_TYPE c, uint d)
        {
            if (this.m_AddLogMsgDelegate != null)
            {
                this.m_AddLogMsgDelegate(a, b, c, d);
            }
        }
        
        /// <summary>
        /// c is passed by reference, so a handler can write a dialog result into it, and that value
        /// flows back to the COM caller. With no handler, c returns as the caller passed it.
        /// </summary>
        public void ShowDialog(NB_REMOTE_HOST_PROPERTY_TYPE a, object b, ref NB_DLG_RESULT_TYPE c)
        {
            if (this.m_ShowDialogDelegate != null)
            {
                this.m_ShowDialogDelegate(a, b, ref c);
            }
        }
        
        /// <summary>
        /// All three delegates start null. The provider assigns exactly one of them after a
        /// successful Advise.
        /// </summary>
        internal _INBRemoteHostEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_UpdateStatusDelegate = null;
            this.m_AddLogMsgDelegate = null;
            this.m_ShowDialogDelegate = null;
        }
        
        /// <summary>
        /// On a sink created by the provider, just one of these three is non-null. Remove relies on
        /// this to find a sink by its delegate.
        /// </summary>
        public _INBRemoteHostEvents_UpdateStatusEventHandler m_UpdateStatusDelegate;
        
        public _INBRemoteHostEvents_AddLogMsgEventHandler m_AddLogMsgDelegate;
        
        public _INBRemoteHostEvents_ShowDialogEventHandler m_ShowDialogDelegate;
        
        /// <summary>
        /// Cookie from Advise, required by Unadvise when this sink's handler is removed.
        /// </summary>
        public int m_dwCookie;
    }
    
    internal sealed partial class _INBRemoteHostEvents_EventProvider : _INBRemoteHostEvents_Event, global::System.IDisposable
    {
        /// <summary>
        /// Held weakly so the provider does not keep the COM container alive. trackResurrection is
        /// false.
        /// </summary>
        private global::System.WeakReference m_wkConnectionPointContainer;
        
        /// <summary>
        /// Holds one entry per subscribed handler across all three events. It is null until the
        /// first add and again after the last handler is removed.
        /// </summary>
        private global::System.Collections.ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Null means not connected. Every add checks it and calls Init, and removing the last
        /// handler sets it back to null.
        /// </summary>
        private global::System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Asks the container for the connection point of the event interface with this GUID, then
        /// starts an empty sink list. Target is cast directly, so if the container has already been
        /// collected, the call fails with a NullReferenceException instead of connecting.
        /// </summary>
        private void Init()
        {
            global::System.Runtime.InteropServices.ComTypes.IConnectionPoint tempConnectionPoint = null;
            global::System.Guid tmpGuid = new global::System.Guid(0xB439512E, 0xA960, 0x4305, 0xB8, 0xDC, 0xA8, 0x92, 0xDE, 0x9C, 0xDC, 0x08);
            ((global::System.Runtime.InteropServices.ComTypes.IConnectionPointContainer) (this.m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref tmpGuid, out tempConnectionPoint);
            this.m_ConnectionPoint = tempConnectionPoint;
            // Creates a new list. Init runs only while m_ConnectionPoint is null, and the last
            // remove clears this list at the same time.
            this.m_aEventSinkHelpers = new global::System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Each add subscribes one handler through its own sink; each remove detaches the first
        /// sink whose UpdateStatus delegate equals the handler.
        /// </summary>
        public event _INBRemoteHostEvents_UpdateStatusEventHandler UpdateStatus
        {
            add
            {
                _INBRemoteHostEvents_SinkHelper eventSink;
                // Locks on the provider, so add and remove on all three events see a consistent
                // connection point and list.
                lock (this)
                {
                    if (this.m_ConnectionPoint == null)
                    {
                        this.Init();
                    }

                    // A fresh sink is made per handler. Subscribing the same delegate twice gives
                    // two sinks and two cookies, and the source will call it twice.
                    eventSink = new _INBRemoteHostEvents_SinkHelper();
                    int tmpDwCookie;
                    // Advise runs before the delegate is stored and the sink is listed. If it
                    // throws, nothing is recorded.
                    this.m_ConnectionPoint.Advise(eventSink, out tmpDwCookie);
                    eventSink.m_dwCookie = tmpDwCookie;
                    eventSink.m_UpdateStatusDelegate = value;
                    this.m_aEventSinkHelpers.Add(eventSink);
                }
            }
            remove
            {
                lock (this)
                {
                    // A null list means nothing is subscribed, so removing does nothing.
                    if (this.m_aEventSinkHelpers != null)
                    {
                        // tmpCount is read before removal. Example: with two sinks, removing one
                        // leaves one and keeps the connection point. Removing the last one, when
                        // tmpCount is 1, releases it.
                        int tmpCount = this.m_aEventSinkHelpers.Count;
                        for (int i = 0; i < tmpCount; i++)
                        {
                            _INBRemoteHostEvents_SinkHelper eventSink = (_INBRemoteHostEvents_SinkHelper) (this.m_aEventSinkHelpers[i]);
                            // Only the first match is removed, so a delegate added twice needs two
                            // removes. A delegate that is not found leaves everything unchanged.
                            if ((eventSink.m_UpdateStatusDelegate != null) && (eventSink.m_UpdateStatusDelegate.Equals(value)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(i);
                                 // Stops the COM source from calling this sink, using the cookie
                                 // recorded at add.
                                 this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                                // A count of 1 before removal means the list is now empty. The
                                // connection point is released and both fields are cleared, so the
                                // next add calls Init again.
                                if (tmpCount == 1)
                                {
                                    global::System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                // Leaves the loop at once. RemoveAt shifted the later entries
                                // down, and the loop bound still holds the old count.
                                break;
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Uses the same subscribe and unsubscribe scheme as UpdateStatus, matching on the
        /// log-message delegate. Sinks for all three events share one list and one connection
        /// point.
        /// </summary>
        public event _INBRemoteHostEvents_AddLogMsgEventHandler AddLogMsg
        {
            add
            {
                _INBRemoteHostEvents_SinkHelper eventSink;
                lock (this)
                {
                    if (this.m_ConnectionPoint == null)
                    {
                        this.Init();
                    }

                    eventSink = new _INBRemoteHostEvents_SinkHelper();
                    int tmpDwCookie;
                    this.m_ConnectionPoint.Advise(eventSink, out tmpDwCookie);
                    eventSink.m_dwCookie = tmpDwCookie;
                    eventSink.m_AddLogMsgDelegate = value;
                    this.m_aEventSinkHelpers.Add(eventSink);
                }
            }
            remove
            {
                lock (this)
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int tmpCount = this.m_aEventSinkHelpers.Count;
                        for (int i = 0; i < tmpCount; i++)
                        {
                            _INBRemoteHostEvents_SinkHelper eventSink = (_INBRemoteHostEvents_SinkHelper) (this.m_aEventSinkHelpers[i]);
                            // Sinks made for the other two events have this delegate null and are
                            // skipped.
                            if ((eventSink.m_AddLogMsgDelegate != null) && (eventSink.m_AddLogMsgDelegate.Equals(value)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(i);
                                 this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                                if (tmpCount == 1)
                                {
                                    global::System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Uses the same scheme again for dialog requests. The handler receives the property type,
        /// an object argument and a by-reference result.
        /// </summary>
        public event _INBRemoteHostEvents_ShowDialogEventHandler ShowDialog
        {
            add
            {
                _INBRemoteHostEvents_SinkHelper eventSink;
                lock (this)
                {
                    if (this.m_ConnectionPoint == null)
                    {
                        this.Init();
                    }

                    eventSink = new _INBRemoteHostEvents_SinkHelper();
                    int tmpDwCookie;
                    this.m_ConnectionPoint.Advise(eventSink, out tmpDwCookie);
                    eventSink.m_dwCookie = tmpDwCookie;
                    // The handler stored here may set the by-reference result that goes back to
                    // the COM source.
                    eventSink.m_ShowDialogDelegate = value;
                    this.m_aEventSinkHelpers.Add(eventSink);
                }
            }
            remove
            {
                lock (this)
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int tmpCount = this.m_aEventSinkHelpers.Count;
                        for (int i = 0; i < tmpCount; i++)
                        {
                            _INBRemoteHostEvents_SinkHelper eventSink = (_INBRemoteHostEvents_SinkHelper) (this.m_aEventSinkHelpers[i]);
                            // Sinks for the other two events have a null ShowDialog delegate and
                            // are skipped.
                            if ((eventSink.m_ShowDialogDelegate != null) && (eventSink.m_ShowDialogDelegate.Equals(value)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(i);
                                 this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                                if (tmpCount == 1)
                                {
                                    global::System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Stores the container without connecting. The cast throws InvalidCastException at
        /// construction if the container does not implement IConnectionPointContainer. Connecting
        /// waits until the first handler is added.
        /// </summary>
        public _INBRemoteHostEvents_EventProvider(object container)
        {
            this.m_wkConnectionPointContainer = new global::System.WeakReference((global::System.Runtime.InteropServices.ComTypes.IConnectionPointContainer) container, false);
        }
        
        /// <summary>
        /// Detaches sinks through UnadviseAll, then tells the garbage collector that no finalizer
        /// needs to run for this object.
        /// </summary>
        public void Dispose()
        {
            this.UnadviseAll();
            global::System.GC.SuppressFinalize(this);
        }
    }
    /// <summary>
    /// Compile-time strings that describe the product. The LPStr attribute on each is marshalling
    /// metadata for ANSI strings; a const value is inlined into calling code when it is compiled.
    /// </summary>
    internal static class Assembly
    {
        [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.LPStr)]
        public const string VERSION = "4.9.1.0";
        
        [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.LPStr)]
        public const string COMPANY_NAME = "Dalvetia Technology LLC";
        
        [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.LPStr)]
        public const string LEGAL_COPYRIGHT = "Copyright (c) 2014 Dalvetia Technology LLC";
        
        [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.LPStr)]
        public const string DESCRIPTION = "Create backups of selected files/folders/partitions/complete hard disk to hard disk or" +
            " network drive.";
        
        [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.LPStr)]
        public const string TITLE = "Dalvetia Dashboard";
        
        [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.LPStr)]
        public const string PRODUCT_NAME = "Dalvetia Dashboard";

    }

    /// <summary>
    /// Numeric codes for the archive layout, passed to and from the engine. The values are part of
    /// the COM contract and must keep these numbers.
    /// </summary>
    public enum BACKUP_FORMAT
    {
        eZipSingle = 0,
        eZipCompound = 1,
        eMTF = 2,
    }
    
    /// <summary>
    /// Creatable COM class. Constructing it with new makes the runtime create the COM object
    /// registered under this Guid, and each extern InternalCall method is routed to that object
    /// rather than run as managed code.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("D64D8F3F-84BE-4C0D-98EB-7CE3DD5F8980")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class BackupFiltersClass : IBackupFilters, BackupFilters
    {
        /// <summary>
        /// Returns a VARIANT (UnmanagedType.Struct) converted to object, so callers cast it to the
        /// type the requested property holds.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        public virtual extern object GetProperty([global::System.Runtime.InteropServices.In()] NB_BACKUPFILTERS_PROPERTY_TYPE eType);
        
        /// <summary>
        /// The value is marshalled as a VARIANT, so any type the COM side accepts for that property
        /// can be passed as object.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(2)]
        public virtual extern void SetProperty([global::System.Runtime.InteropServices.In()] NB_BACKUPFILTERS_PROPERTY_TYPE eType, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object vValue);
        
        /// <summary>
        /// Returns a raw IUnknown as object. The caller casts it to the collection interface it
        /// expects.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        [global::System.Runtime.InteropServices.DispIdAttribute(3)]
        public virtual extern object GetCollection([global::System.Runtime.InteropServices.In()] NB_BACKUPFILTERS_COLLECTION_TYPE eType);
        
        /// <summary>
        /// DispId 5 follows 3 here. The ids must match those of the COM interface for late-bound
        /// calls to reach the right method.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(5)]
        public virtual extern void SetCollection([global::System.Runtime.InteropServices.In()] NB_BACKUPFILTERS_COLLECTION_TYPE eType, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pCollection);

    }

    /// <summary>
    /// Values are not contiguous. The two modes without compression are negative, and HIGH is 3
    /// with no member at 2, so code must use the named members rather than stepping through a
    /// range.
    /// </summary>
    public enum COMPRESSION_LEVEL
    {
        COMPRESSION_COPY_FILES = -2,
        COMPRESSION_LEVEL_NONE = -1,
        COMPRESSION_LEVEL_LOW = 0,
        COMPRESSION_LEVEL_NORMAL = 1,
        COMPRESSION_LEVEL_HIGH = 3,
    }
    
    /// <summary>
    /// Encryption codes exchanged with the engine as plain integers, with 0 meaning none.
    /// </summary>
    public enum CRYPT_ALGO_TYPE
    {
        CRYPT_ALGO_NONE = 0,
        CRYPT_ALGO_OLDZIP = 1,
        CRYPT_ALGO_WINDOWS = 2,
        CRYPT_ALGO_AES = 3,
        CRYPT_ALGO_MD5 = 4,
    }
    
    /// <summary>
    /// Selects the online storage provider by number, starting at 0.
    /// </summary>
    public enum Cloud_Type
    {
        eEllemex = 0,
        eDropbox = 1,
        eGoogleDrive = 2,
        eOnedrive = 3,
    }
    
    /// <summary>
    /// How a restore treats files that already exist at the destination. The eight values 0 to 7
    /// are fixed by the COM contract.
    /// </summary>
    public enum ConflictResolveOptions
    {
        RO_DONOT_REPLACE = 0,
        RO_REPLACE_OLDER_FILES = 1,
        RO_ALWAYS_REPLACE = 2,
        RO_DELETE_TARGET_FOLDERS = 3,
        RO_ASK_FOR_EACH_FILE = 4,
        RO_RENAME_RESTORED_FILE = 5,
        RO_REPLACE_SOURCE_FILE = 6,
        RO_REPLACE_TARGET_FILE = 7,
    }
    
    /// <summary>
    /// Status codes from drive operations, running from 16 down to -30, with DRIVE_SUCCESS at 0.
    /// Compare against named members rather than by sign, because positive members include
    /// DRIVE_VOLUME_VERIFY_ERROR.
    /// </summary>
    public enum DRIVE_RESULT
    {
        DRIVE_SUCCESS_UNUSED_SECTORS = 16,
        DRIVE_END_SEC_SEGMENT = 15,
        DRIVE_ASYNCHRONOUS_VERITY = 14,
        DRIVE_ASYNCHRONOUS_RESTORE = 13,
        DRIVE_ASYNCHRONOUS_BACKUP = 12,
        DRIVE_END_READ_PARTITION = 11,
        DRIVE_END_PARTITION = 10,
        DRIVE_RESTORE_SUCCESS_PARTIAL = 9,
        DRIVE_VOLUME_VERIFY_ERROR = 8,
        DRIVE_END_OF_FILE_REGION = 7,
        DRIVE_SKIP_FILE = 6,
        DRIVE_LAST_FILE = 5,
        DRIVE_VERIFY_SUCCESS_FILES_MODIFIED = 4,
        DRIVE_VERIFY_ALL_SUCCESS = 3,
        DRIVE_END_PROCESS = 2,
        DRIVE_END_FILE = 1,
        DRIVE_SUCCESS = 0,
        DRIVE_ERROR = -1,
        DRIVE_NOT_NEROIMAGE = -2,
        DRIVE_IMAGE_NOT_FOUND = -3,
        DRIVE_IMAGE_ERROR = -4,
        DRIVE_ACCESS_DENIED = -5,
        DRIVE_CANNOT_LOCK = -6,
        DRIVE_INVALID_POS = -7,
        DRIVE_WRITE_ERROR = -8,
        DRIVE_READ_ERROR = -9,
        DRIVE_CANNOT_CREATE_PRIMARY = -10,
        DRIVE_CANNOT_CREATE_LOGICAL = -11,
        DRIVE_CANNOT_CREATE_PARTITION = -12,
        DRIVE_OVERLAPING_WITH_EXISTING = -13,
        DRIVE_TARGET_HAS_SMALLER_SIZE = -14,
        DRIVE_INVALID_PARTITION_NUMBER = -15,
        DRIVE_MEMORY_ERROR = -16,
        DRIVE_CANNOT_UNLOCK = -17,
        DRIVE_VERIFY_NOT_POSIBLE = -18,
        DRIVE_INVALID_PARAMETERS = -19,
        DRIVE_PROCESS_CANCEL_BY_USER = -20,
        DRIVE_LETTER_NOT_FOUND = -21,
        DRIVE_INSUFFICIENT_FILE_SIZE = -22,
        DRIVE_DISK_TYPE_NOT_SUPPORTED = -23,
        DRIVE_IMAGE_DATA_ERROR = -24,
        DRIVE_CANNOT_CREATE_EXTENDED = -25,
        DRIVE_CREATE_LOGICAL = -26,
        DRIVE_CANNOT_DELETE_PARTITION = -27,
        DRIVE_NOT_SUPPORTED = -28,
        DRIVE_ERROR_UNUSED_SECTORS = -29,
        DRIVE_DEFERED_ERROR = -30,
        /// <summary>
        /// Shares the value -1 with DRIVE_ERROR, so a returned -1 matches both names, and
        /// converting it to a string yields only one of them.
        /// </summary>
        DRIVE_NULL = -1,
    }

    /// <summary>
    /// Follows the same creatable COM wrapper pattern as BackupFiltersClass. It offers property get
    /// and set and collection reads, with no method to set a collection.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [global::System.Runtime.InteropServices.GuidAttribute("B3A0BDEC-ED32-4237-ACD4-5F84F997ED75")]
    public class DriveBackupItemClass : IDriveBackupItem, DriveBackupItem
    {
        /// <summary>
        /// Returns the property as a VARIANT converted to object. The caller casts it according to
        /// the property type it asked for.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)]
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        public virtual extern object GetProperty([global::System.Runtime.InteropServices.In()] NB_DRIVEBACKUPITEM_PROPERTY_TYPE eType);
        
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(2)]
        public virtual extern void SetProperty([global::System.Runtime.InteropServices.In()] NB_DRIVEBACKUPITEM_PROPERTY_TYPE eType, [global::System.Runtime.InteropServices.In()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object vValue);
        
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        [global::System.Runtime.InteropServices.DispIdAttribute(3)]
        public virtual extern object GetCollection([global::System.Runtime.InteropServices.In()] NB_DRIVEBACKUPITEM_COLLECTION_TYPE eType);

    }

    /// <summary>
    /// Mail authentication mechanism as a number, with 0 for no authentication.
    /// </summary>
    public enum EMAIL_AUTH_TYPE
    {
        AUTH_NONE = 0,
        AUTH_CRAM_MD5 = 1,
        AUTH_LOGIN = 2,
        AUTH_PLAIN = 3,
        AUTH_NTLM = 4,
    }

    /// <summary>
    /// Kinds of backup filter. eFilterNone is 5 and eFilterAll is 6, so neither sits at the 0 or
    /// end position.
    /// </summary>
    public enum FILTER_TYPE
    {
        eFilterFile = 0,
        eFilterDate = 1,
        eFilterSize = 2,
        eFilterAttr = 3,
        eFilterWildcard = 4,
        eFilterNone = 5,
        eFilterAll = 6,
        eFilterPath = 7,
        eFilterCompression = 8,
    }
    
    /// <summary>
    /// FTP proxy login styles. 0 means no proxy, and the four numbered user variants take 5 to 8.
    /// </summary>
    public enum FTP_PROXY_SERVER_TYPE
    {
        eProxyFtpNone = 0,
        eProxyFtpSiteUser = 1,
        eProxyFtpUserAfterLogon = 2,
        eProxyFtpOpen = 3,
        eProxyFtpTransparent = 4,
        eProxyFtpUser1 = 5,
        eProxyFtpUser2 = 6,
        eProxyFtpUser3 = 7,
        eProxyFtpUser4 = 8,
    }
    
    /// <summary>
    /// Failure codes. 0 means no reason, and the eH, eF and eR prefixed members form the contiguous
    /// runs 3 to 6, 7 to 10 and 11 to 14.
    /// </summary>
    public enum Failed_Reasons
    {
        eReasonNone = 0,
        SOURCE_NOT_EXIST = 1,
        NO_ENOUGH_SPACE = 2,
        eHReasonTargetDisconnected = 3,
        eHReasonOnlineTargetDisconnected = 4,
        eHReasonNoInternet = 5,
        eHReasonUnknown = 6,
        eFReasonUnknown = 7,
        eFReasonNoEnoughCloudSpace = 8,
        eFReasonNoEnoughTransferAmount = 9,
        eFReasonOnlineIssue = 10,
        eRReasonUnknown = 11,
        eRReasonBackupFileIncorrect = 12,
        eRReasonNoFreeSpace = 13,
        eRReasonTargetInavailable = 14,
    }
}
