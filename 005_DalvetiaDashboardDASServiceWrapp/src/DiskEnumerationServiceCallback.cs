/*
 * Receives the disk enumeration service's one-way added and removed callbacks and raises a
 * matching event for each, wrapping the reported disk in event args.
 */
using System;
using System.ServiceModel;
using Dalvetia.Dashboard.DASServiceWrapper.DiskEnumerationService;

namespace Dalvetia.Dashboard.DASServiceWrapper
{
    /// <summary>
    /// Handlers run on a WCF thread rather than on a captured synchronization context.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false)]
    public class DiskEnumerationServiceCallback : IDiskEnumerationServiceCallback
    {
        public event EventHandler<DiskEnumerationServiceClientEventArgs> OnRemovableDiskAddedCallback;
        public event EventHandler<DiskEnumerationServiceClientEventArgs> OnRemovableDiskRemovedCallback;

        /// <summary>
        /// A callback that arrives with no subscriber is dropped.
        /// </summary>
        void IDiskEnumerationServiceCallback.RemovableDiskAddedCallback(DasBasicPart disk)
        {
            if (OnRemovableDiskAddedCallback != null)
            {
                OnRemovableDiskAddedCallback(this, new DiskEnumerationServiceClientEventArgs(disk));
            }
        }

        /// <summary>
        /// Follows the same pattern as the added callback, routed to the removed event.
        /// </summary>
        void IDiskEnumerationServiceCallback.RemovableDiskRemovedCallback(DasBasicPart disk)
        {
            if (OnRemovableDiskRemovedCallback != null)
            {
                OnRemovableDiskRemovedCallback(this, new DiskEnumerationServiceClientEventArgs(disk));
            }
        }
    }
}
