/*
 * Holds the WMI property names that GetDisk reads from a Win32_DiskDrive object, so query results
 * and event instances are indexed by the same strings; TargetInstanceProperty names the drive
 * object embedded in a WMI instance event.
 */
using System;
namespace Dalvetia.Dashboard.DiskEnumerationService
{
    internal class WMIConstants
    {
        public const string DeviceIDProperty = "DeviceID";

        public const string ModelProperty = "Model";

        public const string DescriptionProperty = "Description";

        public const string NameProperty = "Name";

        public const string CaptionProperty = "Caption";

        public const string PNPDeviceIDProperty = "PNPDeviceID";

        public const string InterfaceTypeProperty = "InterfaceType";

        public const string MediaTypeProperty = "MediaType";

        public const string IndexProperty = "Index";

        public const string SizeProperty = "Size";

        public const string PartitionsProperty = "Partitions";

        public const string TargetInstanceProperty = "TargetInstance";
    }
}
