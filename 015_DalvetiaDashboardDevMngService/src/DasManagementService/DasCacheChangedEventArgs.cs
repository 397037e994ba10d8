using System;
using Dalvetia.Dashboard.DevMngService.DasManagementService.Interfaces;

namespace Dalvetia.Dashboard.DevMngService.DasManagementService
{
    /// <summary>
    /// Event data for a DAS that was added to or removed from the cache.
    /// </summary>
    internal class DasCacheChangedEventArgs : EventArgs
    {
        /// <summary>
        /// This field was used while dasDevice is null.
        /// </summary>
        private readonly string _deviceId;

        /// <summary>
        /// This field was used while the dasDevice is not null. The dasDevice is the new added DAS.
        /// </summary>
        private readonly IDasDevice _dasDevice;

        /// <summary>
        /// Removal form: only DeviceId is set, and DasDevice stays null.
        /// </summary>
        public DasCacheChangedEventArgs(string deviceId)
        {
            _deviceId = deviceId;
        }

        /// <summary>
        /// Addition form: only DasDevice is set, and DeviceId stays null.
        /// </summary>
        public DasCacheChangedEventArgs(IDasDevice dasDevice)
        {
            _dasDevice = dasDevice;
        }

        /// <summary>
        /// Gets DeviceId.
        /// </summary>
        public string DeviceId
        {
            get
            {
                return _deviceId;
            }
        }

        /// <summary>
        /// Gets Das Device.
        /// </summary>
        public IDasDevice DasDevice
        {
            get
            {
                return _dasDevice;
            }
        }
    }
}
