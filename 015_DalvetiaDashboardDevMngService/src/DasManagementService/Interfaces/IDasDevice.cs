/*
 * Describes one disk device as a flat set of settable properties, split into general disk data and
 * hardware capabilities, plus a flag marking Dalvetia devices. Extending IEquatable lets
 * List.Contains and other default-comparer lookups call the implementation's Equals; DasDevice
 * compares DeviceID and SerialNo.
 */
namespace Dalvetia.Dashboard.DevMngService.DasManagementService.Interfaces
{
    using System;

    internal interface IDasDevice : IEquatable<IDasDevice>
    {
        #region Common Device Info

        string Caption { get; set; }
        string Description { get; set; }
        /// <summary>
        /// DasCache's removal handler finds a cached device by this value alone.
        /// </summary>
        string DeviceID { get; set; }
        int Index { get; set; }
        string InterfaceType { get; set; }
        string MediaType { get; set; }
        string Model { get; set; }
        string Name { get; set; }
        string PNPDeviceID { get; set; }
        int Partitions { get; set; }
        long Size { get; set; }

        #endregion

        #region Hardware Info

        bool CapacityLedSupported { get; set; }
        string DriveLetter { get; set; }
        bool LedSupported { get; set; }
        bool Mini { get; set; }
        int PID { get; set; }
        bool PowerSupported { get; set; }
        string ProductID { get; set; }
        string CPID { get; set; }
        bool Raid01Supported { get; set; }
        bool Raid0Supported { get; set; }
        string Revision { get; set; }
        bool Sat { get; set; }
        string SerialNo { get; set; }
        bool SmartSupported { get; set; }
        int VID { get; set; }
        bool VSPID { get; set; }
        #endregion

        #region IsDalvetiaDevice
        bool IsDalvetiaDevice { get; set; }

        #endregion
    }
}
