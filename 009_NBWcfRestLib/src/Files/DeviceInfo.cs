/*
 * Data contract that carries a single device name for serialization.
 */
using System.Runtime.Serialization;

namespace NBWcfRestLib.Files
{
    [DataContract]
    public class DeviceInfo
    {
        [DataMember]
        public string Name { set; get; }
    }
}
