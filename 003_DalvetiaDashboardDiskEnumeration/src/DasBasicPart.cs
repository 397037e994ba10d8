/*
 * Carries one disk drive's WMI properties as a WCF data contract, so the service can return lists
 * of it and push single instances through its callbacks; setters are internal, so only code in
 * this assembly fills it.
 */
using System.Runtime.Serialization;

namespace Dalvetia.Dashboard.DiskEnumerationService
{
    [DataContract]
    public class DasBasicPart
    {
        [DataMember]
        public string DeviceID { get; internal set; }

        [DataMember]
        public string Model { get; internal set; }

        [DataMember]
        public string Description { get; internal set; }

        [DataMember]
        public int Index { get; internal set; }

        [DataMember]
        public string Name { get; internal set; }

        [DataMember]
        public string Caption { get; internal set; }

        [DataMember]
        public string SerialNumber { get; internal set; }

        /// <summary>
        /// Byte count from the drive's Size property; it stays 0 when the value is missing or its
        /// conversion fails.
        /// </summary>
        [DataMember]
        public long Size { get; internal set; }

        [DataMember]
        public int Partitions { get; internal set; }

        [DataMember]
        public string PNPDeviceID { get; internal set; }

        [DataMember]
        public string InterfaceType { get; internal set; }

        [DataMember]
        public string MediaType { get; internal set; }

        [DataMember]
        public bool IsDalvetiaDevice { get; internal set; }
    }
}
