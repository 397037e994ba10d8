/*
 * Turns a full IDasDevice into the IDasSummary that DeviceManagementService keeps in its list,
 * copying most fields across one for one. The serial number is the one field changed on the way,
 * since only its last eight characters are kept.
 */
using System;
using Dalvetia.Dashboard.DevMngService.DasManagementService.Interfaces;
using Dalvetia.Dashboard.DependencyInjection;

namespace Dalvetia.Dashboard.DevMngService.DasManagementService
{
    internal class DasSummaryFactory : IDasSummaryFactory
    {

        /// <summary>
        /// trim the swerial number by 8 characters for the visible beta version
        /// </summary>
        private string TrimSerialNumber(string originalSN)
        {
            // Example: a 12-character serial "ABCDEFGHIJKL" gives Substring(4), which is
            // "EFGHIJKL"; a serial of eight characters or fewer comes back unchanged, and a null
            // serial throws at Length.
            string trimSn = originalSN;
            int iSn_Len = originalSN.Length;
            
            // only treim the string when the string length greater then 8
            if (iSn_Len > 8)
            {
                trimSn = originalSN.Substring(iSn_Len - 8);
            }
            return trimSn;
        }

        public IDasSummary CreateDasSummary(IDasDevice dasDevice)
        {
            var dasSummary = Container.Instance.Resolve<DasSummary>();
            dasSummary.DeviceID = dasDevice.DeviceID;
            dasSummary.Model = dasDevice.Model;
            dasSummary.Description = dasDevice.Description;
            dasSummary.Index = dasDevice.Index;
            dasSummary.Name = dasDevice.Name;
            dasSummary.Caption = dasDevice.Caption;
            // DeviceManagementService removes DeviceConnectedTimeDict entries by this trimmed
            // value, so any code adding to that dictionary must use the same last-eight form.
            dasSummary.SerialNumber = TrimSerialNumber(dasDevice.SerialNo);
            dasSummary.Size = dasDevice.Size;
            dasSummary.Partitions = dasDevice.Partitions;
            dasSummary.PNPDeviceID = dasDevice.PNPDeviceID;
            dasSummary.InterfaceType = dasDevice.InterfaceType;
            dasSummary.MediaType = dasDevice.MediaType;
            dasSummary.PID = dasDevice.PID;
            dasSummary.VID = dasDevice.VID;
            dasSummary.CapacityLedSupported = dasDevice.CapacityLedSupported;
            dasSummary.DriveLetter = dasDevice.DriveLetter;
            dasSummary.LedSupported = dasDevice.LedSupported;
            dasSummary.PowerSupported = dasDevice.PowerSupported;
            dasSummary.SmartSupported = dasDevice.SmartSupported;
            dasSummary.ProductID = dasDevice.ProductID;
            // Revision is stored under the summary's Firmwarevesion property.
            dasSummary.Firmwarevesion = dasDevice.Revision;
            dasSummary.CPID = dasDevice.CPID;
            dasSummary.VSPID = dasDevice.VSPID;
            dasSummary.IsDalvetiaDevice = dasDevice.IsDalvetiaDevice;

            return dasSummary;
        }
    }
}
