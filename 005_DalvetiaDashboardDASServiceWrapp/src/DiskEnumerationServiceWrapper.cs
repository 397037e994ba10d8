/*
 * Wraps one duplex disk enumeration proxy and forwards GetAllExternalDas to it directly. Disk
 * added and removed callbacks flow from a DiskEnumerationServiceCallback through the proxy's
 * InstanceContext and are re-raised as RemovableDiskAdded and RemovableDiskRemoved. The proxy and
 * the callback wiring are built once in the constructor.
 */
using System;
using System.Collections.Generic;
using Dalvetia.Dashboard.DASServiceWrapper.DiskEnumerationService;

namespace Dalvetia.Dashboard.DASServiceWrapper
{
    public class DiskEnumerationServiceWrapper : IDiskEnumerationServiceWrapper
    {
        private readonly IDiskEnumerationService diskEnumSrv;
        public DiskEnumerationServiceWrapper()
        {
            DiskEnumerationServiceCallback diskEnumSrvCallback = new DiskEnumerationServiceCallback();
            diskEnumSrvCallback.OnRemovableDiskAddedCallback += DiskEnumerationServiceCallback_OnRemovableDiskAddedCallback;
            diskEnumSrvCallback.OnRemovableDiskRemovedCallback += DiskEnumerationServiceCallback_OnRemovableDiskRemovedCallback;
            System.ServiceModel.InstanceContext instanceContext = new System.ServiceModel.InstanceContext(diskEnumSrvCallback);
            // The one-argument client constructor passes only the callback context to
            // DuplexClientBase, which takes its endpoint from application configuration.
            diskEnumSrv = new DiskEnumerationServiceClient(instanceContext);
        }
        
        public event EventHandler<DiskEnumerationServiceClientEventArgs> RemovableDiskAdded;

        public event EventHandler<DiskEnumerationServiceClientEventArgs> RemovableDiskRemoved;

        /// <summary>
        /// Relays the original sender, so handlers see the callback object rather than this
        /// wrapper.
        /// </summary>
        private void DiskEnumerationServiceCallback_OnRemovableDiskRemovedCallback(object sender, DiskEnumerationServiceClientEventArgs e)
        {
            if (RemovableDiskRemoved != null)
            {
                RemovableDiskRemoved(sender,e);
            }
        }

        private void DiskEnumerationServiceCallback_OnRemovableDiskAddedCallback(object sender, DiskEnumerationServiceClientEventArgs e)
        {
            if (RemovableDiskAdded != null)
            {
                RemovableDiskAdded(sender,e);
            }
        }

        public List<DasBasicPart> GetAllExternalDas()
        {
            return diskEnumSrv.GetAllExternalDas();
        }
    }
}
