/*
 * Joins the disk enumeration wrapper with the device-interface wrapper and passes on only drives
 * for which GetDeviceInfo returns info. Both the bulk query and the live add path look up each
 * drive by DeviceID, set IsDalvetiaDevice on the DasBasicPart, and pair it with its DeviceInfo in
 * a tuple. The removal path does no lookup and forwards only the device ID. Subscription to the
 * enumeration wrapper's events happens in the constructor, so events can reach DalvetiaDasAdded
 * and DalvetiaDasRemoved from then on.
 */
using System;
using System.Collections.Generic;
using Dalvetia.Dashboard.DevMngService.DasManagementService.Interfaces;
using Dalvetia.Dashboard.DASServiceWrapper;
using Dalvetia.Dashboard.DASServiceWrapper.DiskEnumerationService;
using Dalvetia.Dashboard.DASServiceWrapper.DEVIFService;

namespace Dalvetia.Dashboard.DevMngService.DasManagementService
{
    internal class FilteredAggregator : IFilteredAggregator
    {
        private IDiskEnumerationServiceWrapper _diskEnumerationServiceWrapper;
        private IDEVIFServiceWrapper _devifServiceWrapper;

        /// <summary>
        /// Both wrappers must be non-null, because the constructor dereferences the enumeration
        /// wrapper at once to subscribe.
        /// </summary>
        public FilteredAggregator(IDiskEnumerationServiceWrapper diskEnumerationServiceWrapper, IDEVIFServiceWrapper devifServiceWrapper)
        {
            _diskEnumerationServiceWrapper = diskEnumerationServiceWrapper;
            _devifServiceWrapper = devifServiceWrapper;
            _diskEnumerationServiceWrapper.RemovableDiskAdded += DiskEnumerationServiceWrapper_RemovableDiskAdded;
            _diskEnumerationServiceWrapper.RemovableDiskRemoved += DiskEnumerationServiceWrapper_RemovableDiskRemoved;
        }

        public event EventHandler<FilteredAggregatorEventArgs> DalvetiaDasRemoved;
        public event EventHandler<FilteredAggregatorEventArgs> DalvetiaDasAdded;

        /// <summary>
        /// Calls GetDeviceInfo once per external drive; drives with null info are left out, so the
        /// result is empty when no drive qualifies. Despite the name, plain external drives are not
        /// returned.
        /// </summary>
        public List<Tuple<DasBasicPart, DeviceInfo>> GetAllExternalDasAndDalvetiaDasInfo()
        {
            List<Tuple<DasBasicPart, DeviceInfo>> listDalvetiaDasBasicPart = new List<Tuple<DasBasicPart, DeviceInfo>>();
            var allDas = _diskEnumerationServiceWrapper.GetAllExternalDas();
            foreach (var das in allDas)
            {
                var dalvetiaDeviceInfo = _devifServiceWrapper.GetDeviceInfo(das.DeviceID);
                if (dalvetiaDeviceInfo != null)
                {
                    // This writes to the DasBasicPart object returned by the wrapper, which
                    // DasFactory later reads when it builds the device.
                    das.IsDalvetiaDevice = true;
                    var dasTupple = new Tuple<DasBasicPart, DeviceInfo>(das, dalvetiaDeviceInfo);
                    listDalvetiaDasBasicPart.Add(dasTupple);
                }
            }
            return listDalvetiaDasBasicPart;
        }

        private void DiskEnumerationServiceWrapper_RemovableDiskAdded(object sender, DiskEnumerationServiceClientEventArgs e)
        {
            LogHelper.WriteLine("DiskEnumerationServiceWrapper_RemovableDiskAdded in");
            var das = e.DasBasicPart;
            if (das != null)
            {
                LogHelper.WriteLine("DiskEnumerationServiceWrapper_RemovableDiskAdded GetDeviceInfo in");
                var dalvetiaDeviceInfo = _devifServiceWrapper.GetDeviceInfo(das.DeviceID);
                LogHelper.WriteLine("DiskEnumerationServiceWrapper_RemovableDiskAdded GetDeviceInfo out");
                // Only drives that yield device info raise DalvetiaDasAdded; others are logged and
                // dropped.
                if (dalvetiaDeviceInfo != null)
                {
                    LogHelper.WriteLine("dalvetiaDeviceInfo is not null: " + dalvetiaDeviceInfo.SerialNo);
                    das.IsDalvetiaDevice = true;
                    OnAddedDalvetiaDas(new Tuple<DasBasicPart, DeviceInfo>(das, dalvetiaDeviceInfo));
                }
                else
                {
                    LogHelper.WriteLine("dalvetiaDeviceInfo is null");
                }
            }
            LogHelper.WriteLine("DiskEnumerationServiceWrapper_RemovableDiskAdded out");
        }

        private void OnAddedDalvetiaDas(Tuple<DasBasicPart, DeviceInfo> dalvetiaDas)
        {
            // With no subscribers the tuple is dropped and nothing is kept for later.
            if (DalvetiaDasAdded != null)
            {
                DalvetiaDasAdded(this, new FilteredAggregatorEventArgs(dalvetiaDas));
            }
        }

        private void DiskEnumerationServiceWrapper_RemovableDiskRemoved(object sender, DiskEnumerationServiceClientEventArgs e)
        {
            // Any removed drive with a non-empty ID is forwarded, Dalvetia or not, so listeners
            // must ignore IDs they do not hold; DeviceManagementService does so through
            // FirstOrDefault.
            if (!string.IsNullOrEmpty(e.DasBasicPart.DeviceID))
            {
                OnRemovedDalvetiaDas(e.DasBasicPart.DeviceID);
            }
        }

        private void OnRemovedDalvetiaDas(string deviceId)
        {
            if (DalvetiaDasRemoved != null)
            {
                DalvetiaDasRemoved(this, new FilteredAggregatorEventArgs(deviceId));
            }
        }
    }
}
