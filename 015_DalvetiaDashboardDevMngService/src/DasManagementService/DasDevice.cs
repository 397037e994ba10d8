/*
 * Holds the data for one disk device as settable properties with no logic of their own, grouped
 * into general disk data, hardware capabilities and a Dalvetia flag. Its only behaviour is
 * equality on device ID and serial number, which DasCache relies on to avoid duplicate entries.
 */
namespace Dalvetia.Dashboard.DevMngService.DasManagementService
{
    using System;
    using Interfaces;

    internal class DasDevice : IDasDevice
    {
        private IDasHardwareSettings _dasHardwareSettings;
        private IDasTester _dasTester;
	

        #region Constructor(s)

        public DasDevice(IDasHardwareSettings dasHardwareSettings, IDasTester dasTester)
        {
            _dasHardwareSettings = dasHardwareSettings;
            _dasTester = dasTester;
        }

        #endregion

        #region Common Device Info

        public string Caption { get; set; }
        public string Description { get; set; }
        public string DeviceID { get; set; }
        public int Index { get; set; }
        public string InterfaceType { get; set; }
        public string MediaType { get; set; }
        public string Model { get; set; }
        public string Name { get; set; }
        public string PNPDeviceID { get; set; }
        public int Partitions { get; set; }
        public long Size { get; set; }

        #endregion

        #region Hardware Info

        public bool CapacityLedSupported { get; set; }
        public string DriveLetter { get; set; }
        public bool LedSupported { get; set; }
        public bool Mini { get; set; }
        public int PID { get; set; }
        public bool PowerSupported { get; set; }
        public string ProductID { get; set; }
        public string CPID { get; set; }
        public bool Raid01Supported { get; set; }
        public bool Raid0Supported { get; set; }
        public string Revision { get; set; }
        public bool Sat { get; set; }
        public string SerialNo { get; set; }
        public bool SmartSupported { get; set; }
        public int VID { get; set; }
        public bool VSPID { get; set; }

        #endregion

        #region IsDalvetiaDevice
        public bool IsDalvetiaDevice { get; set; }

        #endregion

        #region Equality Check

        /// <summary>
        /// Returns true only when both DeviceID and SerialNo match under ordinal string ==, and two
        /// null values count as matching. For example, devices with the same DeviceID but serials
        /// "1" and "2" are unequal, so the cache would keep both.
        /// </summary>
        public bool Equals(IDasDevice other)
        {
            if (other == null) return false;

            if (other.DeviceID != this.DeviceID) return false;

            return (other.SerialNo == this.SerialNo);
        }

        #endregion
    }
}
