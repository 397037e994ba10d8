/*
 * Describes one device by its serial number, with its model, its power-management setting and a
 * nested storage section. The serial is fixed at construction and drives both MatchIdentifier and
 * the saving file name, so each device gets its own file.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;
using UserDataCollection.HttpHelper;

namespace UserDataCollection
{
    [DataContract]
    public class DeviceUserData : UserData
    {
        public override ReportType ReportType { get { return ReportType.DeviceUserData; } }

        /// <summary>
        /// IsRequired makes deserialization fail when "serial" is absent, and the private setter
        /// leaves the constructor as the only place code assigns it.
        /// </summary>
        [DataMember(Name = "serial", IsRequired = true)]
        public string DeviceSerialNumber {get; private set;}

        [DataMember(Name = "model", IsRequired = true, Order = 2)]
        public string DeviceModel { get; set; }

        [DataMember(Name = "power_management", IsRequired = true, Order = 2)]
        public string PowerManage { get; set; }

        [DataMember(Name = "storage_info", Order = 20)]
        public StorageInfo StorageInfo { get; private set; }

        public DeviceUserData([JsonProperty(PropertyName = "uniqueid")] string uniqueid,
                                [JsonProperty(PropertyName = "model")] string deviceModel,
                                [JsonProperty(PropertyName = "serial")] string serialNumber)
            : base(uniqueid)
        {
            this.DeviceSerialNumber = serialNumber;
            this.DeviceModel = deviceModel;

            StorageInfo = new StorageInfo();
        }

        public override bool MatchIdentifier(string identifier)
        {
            // Exact, case-sensitive string equality against the stored serial.
            return identifier == this.DeviceSerialNumber;
        }

        public override string SavingFilename
        {
            get
            {
                // For serial "ABC" this yields "DeviceUserData_ABC" followed by the helper's
                // extension; a null serial concatenates as empty.
                return ReportType + "_"
                    + this.DeviceSerialNumber + JsonHelper.JsonFileNameExtension;
            }
        }
    }
}
