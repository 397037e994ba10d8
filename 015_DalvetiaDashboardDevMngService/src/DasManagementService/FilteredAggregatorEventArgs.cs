/*
 * Describes one change reported by the aggregator. Each constructor fills only one field and
 * leaves the other null: a device id for a removal, or a part and device info pair for an
 * addition. Handlers read whichever property applies to their event.
 */
namespace Dalvetia.Dashboard.DevMngService.DasManagementService
{
    using System;
    using Dalvetia.Dashboard.DASServiceWrapper.DEVIFService;
    using Dalvetia.Dashboard.DASServiceWrapper.DiskEnumerationService;

    internal class FilteredAggregatorEventArgs : EventArgs
    {
        readonly string _deviceId;
        readonly Tuple<DasBasicPart, DeviceInfo> _dalvetiaDas;

        /// <summary>
        /// Used for removal. DalvetiaDas stays null.
        /// </summary>
        public FilteredAggregatorEventArgs(string deviceId)
        {
            _deviceId = deviceId;
        }

        /// <summary>
        /// Used for additions; DeviceId stays null.
        /// </summary>
        public FilteredAggregatorEventArgs(Tuple<DasBasicPart, DeviceInfo> dalvetiaDas)
        {
            _dalvetiaDas = dalvetiaDas;
        }

        public string DeviceId { get { return _deviceId; } }

        public Tuple<DasBasicPart, DeviceInfo> DalvetiaDas { get { return _dalvetiaDas; } }
    }
}
