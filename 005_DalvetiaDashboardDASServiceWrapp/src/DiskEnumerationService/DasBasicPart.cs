/*
 * Carries one disk as the disk enumeration service reports it. It is read from the service's
 * replies through the contract name, namespace and member names in the attributes, so these must
 * stay equal to the service's. It has no behaviour and no checks, and any member missing from a
 * reply keeps its default.
 */
namespace Dalvetia.Dashboard.DASServiceWrapper.DiskEnumerationService {
    /// <summary>
    /// The client's copy of the disk enumeration service's DasBasicPart: the same data contract
    /// name, namespace and members, so the wire format agrees.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="DasBasicPart", Namespace="http://schemas.datacontract.org/2004/07/Dalvetia.Dashboard.DiskEnumerationService")]
    public class DasBasicPart {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DeviceID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Model { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Index { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Caption { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Size is a long, so values above Int32.MaxValue (2,147,483,647) fit. It is 0 when a reply
        /// omits it.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long Size { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Partitions { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PNPDeviceID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InterfaceType { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MediaType { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsDalvetiaDevice { get; set; }
    }
}
