/*
 * Lets managed code subscribe to the engine's COM events with ordinary += and -=. Each event
 * interface names a source interface and a provider class through ComEventInterface. On the first
 * subscription the runtime builds that provider around the engine object. Each provider accessor
 * passes a fixed dispatch id and the handler to the shared ComEventProvider base, which hands them
 * to ComEventsHelper under the source interface's GUID. The remote-host provider instead holds its
 * own connection point and sink helpers, which UnadviseAll tears down under a lock.
 */
using System;
using System.Runtime.InteropServices;

namespace NBEngineLib
{
    /// <summary>
    /// The engine's events as .NET events (a type library import makes one such interface for each
    /// source interface). A caller that embeds these types subscribes through the source interface
    /// itself; one that references this assembly gets the provider named in the attribute.
    /// </summary>
    [ComEventInterface(typeof(_INBEngineEvents), typeof(_INBEngineEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _INBEngineEvents_Event
    {
        /// <summary>
        /// The order of these events does not affect dispatch; the provider maps each one to its
        /// own dispatch id, from PreLoadDrivesInfo at 1 to UPnPDeviceChangedEvent at 5.
        /// </summary>
        event _INBEngineEvents_PreLoadDrivesInfoEventHandler PreLoadDrivesInfo;
        event _INBEngineEvents_PostLoadDrivesInfoEventHandler PostLoadDrivesInfo;
        event _INBEngineEvents_UpdateContentsEventHandler UpdateContents;
        event _INBEngineEvents_ImportExportJobStatusEventHandler ImportExportJobStatus;
        event _INBEngineEvents_UPnPDeviceChangedEventEventHandler UPnPDeviceChangedEvent;
    }

    /// <summary>
    /// JobData inherits this interface, so a plan object raises PreOpenBackup and PostOpenBackup
    /// through _INBJobEvents_EventProvider.
    /// </summary>
    [ComEventInterface(typeof(_INBJobEvents), typeof(_INBJobEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _INBJobEvents_Event
    {
        event _INBJobEvents_PreOpenBackupEventHandler PreOpenBackup;
        event _INBJobEvents_PostOpenBackupEventHandler PostOpenBackup;
    }

    /// <summary>
    /// InstanceManager inherits this interface. SetRunningJobProgress belongs to a separate source
    /// interface, so it has its own event interface and provider below.
    /// </summary>
    [ComEventInterface(typeof(_IInstanceManagerEvents), typeof(_IInstanceManagerEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _IInstanceManagerEvents_Event
    {
        event _IInstanceManagerEvents_SetJobStatusEventHandler SetJobStatus;
        event _IInstanceManagerEvents_SetOverallProgressEventHandler SetOverallProgress;
        event _IInstanceManagerEvents_SelectPathListEventHandler SelectPathList;
        event _IInstanceManagerEvents_SetForegroundWindowEventHandler SetForegroundWindow;
        event _IInstanceManagerEvents_ExecuteCommandEventHandler ExecuteCommand;
        event _IInstanceManagerEvents_GetActiveWizardEventHandler GetActiveWizard;
        event _IInstanceManagerEvents_GetActivePageEventHandler GetActivePage;
        event _IInstanceManagerEvents_SetRestoreFileInfoEventHandler SetRestoreFileInfo;
    }

    /// <summary>
    /// InstanceManager does not inherit this interface, so SetRunningJobProgress is reached through
    /// this type rather than through InstanceManager.
    /// </summary>
    [ComEventInterface(typeof(_IInstanceManagerEvents2), typeof(_IInstanceManagerEvents2_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _IInstanceManagerEvents2_Event
    {
        event _IInstanceManagerEvents2_SetRunningJobProgressEventHandler SetRunningJobProgress;
    }

    /// <summary>
    /// Its provider is the partial class further down, which manages a connection point and sink
    /// helpers itself instead of going through ComEventProvider.
    /// </summary>
    [ComEventInterface(typeof(_INBRemoteHostEvents), typeof(_INBRemoteHostEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _INBRemoteHostEvents_Event
    {
        event _INBRemoteHostEvents_UpdateStatusEventHandler UpdateStatus;
        event _INBRemoteHostEvents_AddLogMsgEventHandler AddLogMsg;
        event _INBRemoteHostEvents_ShowDialogEventHandler ShowDialog;
    }

    /// <summary>
    /// Connects a handler to the engine object's connection point for one method (by dispatch id)
    /// of a source interface, and disconnects it again. The runtime creates an event provider with
    /// the engine object when a handler is added through an event interface of this assembly.
    /// </summary>
    internal abstract class ComEventProvider
    {
        /// <summary>
        /// This is the COM object whose events are subscribed, as the runtime passes it to the
        /// constructor; ComEventsHelper looks up the connection point on it for every Add and
        /// Remove.
        /// </summary>
        private readonly object container;

        /// <summary>
        /// The GUID is read once from the source interface type's Guid attribute and picks the
        /// connection point on each call.
        /// </summary>
        private readonly Guid sourceInterface;

        protected ComEventProvider(object container, Type sourceInterface)
        {
            this.container = container;
            this.sourceInterface = sourceInterface.GUID;
        }

        /// <summary>
        /// ComEventsHelper.Combine attaches the handler to the sink the runtime keeps on this
        /// object for the source interface, advising the connection point on first use. A second
        /// handler for the same dispatch id joins the first one's invocation list.
        /// </summary>
        protected void Add(int dispId, Delegate handler)
        {
            ComEventsHelper.Combine(this.container, this.sourceInterface, dispId, handler);
        }

        /// <summary>
        /// This takes the handler off the invocation list for the same dispatch id and source
        /// interface that Add used, so both calls must pass matching values.
        /// </summary>
        protected void Remove(int dispId, Delegate handler)
        {
            ComEventsHelper.Remove(this.container, this.sourceInterface, dispId, handler);
        }
    }

    /// <summary>
    /// Each accessor forwards the handler with the dispatch id of one source-interface method. For
    /// example, += on UpdateContents runs Add(3, handler), so the handler is called whenever the
    /// engine fires dispatch id 3 on _INBEngineEvents.
    /// </summary>
    internal sealed class _INBEngineEvents_EventProvider : ComEventProvider, _INBEngineEvents_Event
    {
        public _INBEngineEvents_EventProvider(object container) : base(container, typeof(_INBEngineEvents))
        {
        }

        public event _INBEngineEvents_PreLoadDrivesInfoEventHandler PreLoadDrivesInfo { add { Add(1, value); } remove { Remove(1, value); } }
        public event _INBEngineEvents_PostLoadDrivesInfoEventHandler PostLoadDrivesInfo { add { Add(2, value); } remove { Remove(2, value); } }
        public event _INBEngineEvents_UpdateContentsEventHandler UpdateContents { add { Add(3, value); } remove { Remove(3, value); } }
        public event _INBEngineEvents_ImportExportJobStatusEventHandler ImportExportJobStatus { add { Add(4, value); } remove { Remove(4, value); } }
        public event _INBEngineEvents_UPnPDeviceChangedEventEventHandler UPnPDeviceChangedEvent { add { Add(5, value); } remove { Remove(5, value); } }
    }

    /// <summary>
    /// The ids 1 and 2 follow the event order of _INBJobEvents_Event.
    /// </summary>
    internal sealed class _INBJobEvents_EventProvider : ComEventProvider, _INBJobEvents_Event
    {
        public _INBJobEvents_EventProvider(object container) : base(container, typeof(_INBJobEvents))
        {
        }

        public event _INBJobEvents_PreOpenBackupEventHandler PreOpenBackup { add { Add(1, value); } remove { Remove(1, value); } }
        public event _INBJobEvents_PostOpenBackupEventHandler PostOpenBackup { add { Add(2, value); } remove { Remove(2, value); } }
    }

    /// <summary>
    /// The ids 1 to 8 follow the declaration order of _IInstanceManagerEvents_Event, so
    /// SetRestoreFileInfo, the eighth event, uses 8.
    /// </summary>
    internal sealed class _IInstanceManagerEvents_EventProvider : ComEventProvider, _IInstanceManagerEvents_Event
    {
        public _IInstanceManagerEvents_EventProvider(object container) : base(container, typeof(_IInstanceManagerEvents))
        {
        }

        public event _IInstanceManagerEvents_SetJobStatusEventHandler SetJobStatus { add { Add(1, value); } remove { Remove(1, value); } }
        public event _IInstanceManagerEvents_SetOverallProgressEventHandler SetOverallProgress { add { Add(2, value); } remove { Remove(2, value); } }
        public event _IInstanceManagerEvents_SelectPathListEventHandler SelectPathList { add { Add(3, value); } remove { Remove(3, value); } }
        public event _IInstanceManagerEvents_SetForegroundWindowEventHandler SetForegroundWindow { add { Add(4, value); } remove { Remove(4, value); } }
        public event _IInstanceManagerEvents_ExecuteCommandEventHandler ExecuteCommand { add { Add(5, value); } remove { Remove(5, value); } }
        public event _IInstanceManagerEvents_GetActiveWizardEventHandler GetActiveWizard { add { Add(6, value); } remove { Remove(6, value); } }
        public event _IInstanceManagerEvents_GetActivePageEventHandler GetActivePage { add { Add(7, value); } remove { Remove(7, value); } }
        public event _IInstanceManagerEvents_SetRestoreFileInfoEventHandler SetRestoreFileInfo { add { Add(8, value); } remove { Remove(8, value); } }
    }

    /// <summary>
    /// This id 1 does not clash with SetJobStatus's 1, because the GUID this constructor passes to
    /// the base belongs to another source interface.
    /// </summary>
    internal sealed class _IInstanceManagerEvents2_EventProvider : ComEventProvider, _IInstanceManagerEvents2_Event
    {
        public _IInstanceManagerEvents2_EventProvider(object container) : base(container, typeof(_IInstanceManagerEvents2))
        {
        }

        public event _IInstanceManagerEvents2_SetRunningJobProgressEventHandler SetRunningJobProgress { add { Add(1, value); } remove { Remove(1, value); } }
    }

    internal sealed partial class _INBRemoteHostEvents_EventProvider
    {
        /// <summary>
        /// Unadvises every sink still connected and releases the connection point, as Dispose does,
        /// when the provider is collected without being disposed.
        /// </summary>
        ~_INBRemoteHostEvents_EventProvider()
        {
            // An exception escaping a finalizer ends the process, so any failure from UnadviseAll
            // is swallowed here.
            try
            {
                this.UnadviseAll();
            }
            catch (Exception)
            {
                // The engine may be gone by the time the finalizer runs.
            }
        }

        /// <summary>
        /// The lock and the null check make a second call do nothing, because the first call sets
        /// m_ConnectionPoint to null before it leaves the lock.
        /// </summary>
        private void UnadviseAll()
        {
            lock (this)
            {
                if (this.m_ConnectionPoint == null)
                {
                    return;
                }
                // Each sink helper holds the cookie that advising it returned, and Unadvise needs
                // that cookie to detach the sink. If one Unadvise throws, the loop exits before
                // the release below and both fields keep their values.
                foreach (_INBRemoteHostEvents_SinkHelper eventSink in this.m_aEventSinkHelpers)
                {
                    this.m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                }
                // This decrements the wrapper's reference count, so the COM connection point is
                // released once the count reaches zero rather than at some later collection.
                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
            }
        }
    }
}
