/*
 * Builds one IDasDevice from a pair of disk-enumeration and device-interface records, the pair
 * that FilteredAggregator produces for each drive that yields device info. The device object comes
 * from the dependency-injection container and is then filled field by field: identity, size and
 * partitions from DasBasicPart, and capability flags, IDs, revision and serial number from
 * DeviceInfo.
 */
using System;
using System.Linq;
using Dalvetia.Dashboard.DependencyInjection;
using Dalvetia.Dashboard.DevMngService.DasManagementService.Interfaces;
using Dalvetia.Dashboard.DASServiceWrapper.DEVIFService;
using Dalvetia.Dashboard.DASServiceWrapper.DiskEnumerationService;
using Dalvetia.Dashboard.DevMngService;

namespace Dalvetia.Dashboard.DevMngService.DasManagementService
{
    internal class DasFactory : IDasFactory
    {
        /// <summary>
        /// Merges disk enumeration data with device interface data into one device; IsDalvetiaDevice
        /// is taken from the basic part, not from deviceInfo.
        /// </summary>
        public IDasDevice CreateDasDevice(DasBasicPart dasBasicPart, DeviceInfo deviceInfo)
        {
            // The device is resolved from the container rather than constructed, so its lifetime
            // and any constructor dependencies are whatever the container registration gives
            // DasDevice.
            var dasDevice = Container.Instance.Resolve<DasDevice>();

            //
            // from DasBasicPart
            //
            dasDevice.Caption = dasBasicPart.Caption;
            dasDevice.Description = dasBasicPart.Description;
            dasDevice.DeviceID = dasBasicPart.DeviceID;
            dasDevice.Index = dasBasicPart.Index;
            dasDevice.InterfaceType = dasBasicPart.InterfaceType;
            dasDevice.MediaType = dasBasicPart.MediaType;
            dasDevice.Model = dasBasicPart.Model;
            dasDevice.Name = dasBasicPart.Name;
            dasDevice.PNPDeviceID = dasBasicPart.PNPDeviceID;
            dasDevice.Partitions = dasBasicPart.Partitions;
            dasDevice.Size = dasBasicPart.Size;

            //
            // from DeviceInfo
            //
            dasDevice.CapacityLedSupported = deviceInfo.CapacityLedSupported;
            dasDevice.DriveLetter = deviceInfo.DriveLetter;
            dasDevice.LedSupported = deviceInfo.LedSupported;
            dasDevice.Mini = deviceInfo.Mini;
            dasDevice.PID = deviceInfo.PID;
            dasDevice.PowerSupported = deviceInfo.PowerSupported;
            dasDevice.ProductID = deviceInfo.ProductID;
            // CPId on DeviceInfo lands in CPID on the device; the casing differs between the two
            // types.
            dasDevice.CPID = deviceInfo.CPId;
            dasDevice.Raid01Supported = deviceInfo.Raid01Supported;
            dasDevice.Raid0Supported = deviceInfo.Raid0Supported;
            dasDevice.Revision = deviceInfo.Revision;
            dasDevice.Sat = deviceInfo.Sat;
            dasDevice.SerialNo = deviceInfo.SerialNo;
            dasDevice.SmartSupported = deviceInfo.SmartSupported;
            dasDevice.VID = deviceInfo.VID;
            dasDevice.VSPID = deviceInfo.VSPID;
            // The flag is read from the basic part because FilteredAggregator sets it there just
            // before pairing the part with its device info.
            dasDevice.IsDalvetiaDevice = dasBasicPart.IsDalvetiaDevice;
            return dasDevice;
        }
    }
}
