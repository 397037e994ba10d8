/*
 * Holds the data contracts that the client reads from the DEVIF service's replies and writes into
 * its requests: a callback's payload, the capacity LED's state, a device's description, and its
 * diagnostic flags and progress. Each class matches the service's type only through the contract
 * name and namespace in its attribute and through its member names. Renaming a class, a property
 * or a namespace string therefore breaks the match without any error. The types share no state and
 * need no order of calls; they have no checks.
 */
namespace Dalvetia.Dashboard.DASServiceWrapper.DEVIFService {
    /// <summary>
    /// The client's copy of the DEVIF service's CallbackData, with the service's data contract name
    /// and namespace.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="CallbackData", Namespace="http://schemas.datacontract.org/2004/07/Dalvetia.Dashboard.DEVIFService")]
    public class CallbackData {
        /// <summary>
        /// With no Name given, the property's own name is the element name on the wire. IsRequired
        /// defaults to false, so a member missing from a reply stays at its default: false here,
        /// and null for StringValue.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool BoolValue { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StringValue { get; set; }
    }

    /// <summary>
    /// The client's copy of the DEVIF service's CapacityLedStatus.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="CapacityLedStatus", Namespace="http://schemas.datacontract.org/2004/07/Dalvetia.Dashboard.DEVIFService")]
    public class CapacityLedStatus {
        /// <summary>
        /// No range is enforced on PercentFilled, so the serializer accepts any integer the service
        /// sends. A caller that relies on a percentage range must check it itself.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool LedOn { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PercentFilled { get; set; }
    }

    /// <summary>
    /// The client's copy of the DEVIF service's DeviceInfo.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="DeviceInfo", Namespace="http://schemas.datacontract.org/2004/07/Dalvetia.Dashboard.DEVIFService")]
    public class DeviceInfo {
        /// <summary>
        /// No member sets an Order, so DataContractSerializer writes and expects these members in
        /// alphabetical order of their names, not in the order declared here.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DriveLetter { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CPId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SerialNo { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Revision { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PowerSupported { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool LedSupported { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CapacityLedSupported { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SmartSupported { get; set; }

        /// <summary>
        /// Sat and Mini resemble DeviceDiagnostic's IsSAT and IsMini, but nothing here links them.
        /// On the wire they are separate elements, each filled from its own reply.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Sat { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Mini { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Raid0Supported { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Raid01Supported { get; set; }

        /// <summary>
        /// PID and VID are plain ints with no check. A reply that omits them leaves 0, which can't
        /// be told apart from a zero the service sent.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int VID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool VSPID { get; set; }
    }

    /// <summary>
    /// The client's copy of the DEVIF service's DeviceDiagnostic.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="DeviceDiagnostic", Namespace="http://schemas.datacontract.org/2004/07/Dalvetia.Dashboard.DEVIFService")]
    public class DeviceDiagnostic {
        /// <summary>
        /// Because of the Is prefix, these elements are named IsSAT, IsMini and so on, and would
        /// not match elements named like DeviceInfo's Sat or Mini.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsSAT { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsMini { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsRaid0Supported { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsRaid01Supported { get; set; }
    }

    /// <summary>
    /// The client's copy of the DEVIF service's DeviceDiagnosticStatus.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="DeviceDiagnosticStatus", Namespace="http://schemas.datacontract.org/2004/07/Dalvetia.Dashboard.DEVIFService")]
    public class DeviceDiagnosticStatus {
        /// <summary>
        /// Percent and Status are unchecked ints. The meaning of a Status value is set by the
        /// service, not by this class.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Percent { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Status { get; set; }
    }
}
