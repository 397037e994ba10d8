/*
 * Describes a Wi-Fi device by its ID, model and state as a data contract. It can also be built
 * from a LitJson object that uses the same key names. The state arrives either as text or as an
 * integer.
 */
namespace NBWcfRestLib
{
    using LitJson;
    using System.Runtime.Serialization;


    [DataContract]
    public class WifiDeviceInformation
    {
        /// <summary>
        /// The same key strings are used for the data contract and for the JsonData constructor.
        /// "device_id" feeds Id.
        /// </summary>
        private const string DataMemberName_DeviceName = @"device_id";
        private const string DataMemberName_DeviceModel = @"device_model";
        private const string DataMemberName_DeviceState = @"device_state";

        [DataMember(Name = DataMemberName_DeviceName)]
        public string Id { get; set; }
        [DataMember(Name = DataMemberName_DeviceModel)]
        public string ModelName { get; set; }
        [DataMember(Name = DataMemberName_DeviceState)]
        public WifiDeviceState DeviceState { get; set; }

        public WifiDeviceInformation() { }

        public WifiDeviceInformation(JsonData param)
        {
            this.GetType();

            this.Id = (string)param[DataMemberName_DeviceName];
            this.ModelName = (string)param[DataMemberName_DeviceModel];
            JsonData stateData = param[DataMemberName_DeviceState];
            if (stateData.IsString)
            {
                // Text must match a WifiDeviceState member name exactly, or Enum.Parse throws. A
                // numeric string such as "2" is also accepted and converted.
                this.DeviceState = (WifiDeviceState)System.Enum.Parse(typeof(WifiDeviceState), (string)stateData);
            }
            else
            {
                // The integer is cast without checking that it matches a defined member, so any
                // int becomes a state value.
                this.DeviceState = (WifiDeviceState)(int)stateData;
            }
        }
    }
}
