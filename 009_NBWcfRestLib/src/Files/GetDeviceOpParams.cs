/*
 * Reads the DAS serial number, device ID and account name straight from the query parameters, and
 * the request always counts as valid. Any of the three is null when its key is absent.
 */
using System.Collections.Specialized;
using System.IO;

namespace NBWcfRestLib.Files
{
    internal class GetDeviceOpParams : FileOpParams
    {
        private const string SerialNumber = "das_serial_number";
        private const string Id = "device_id";
        private const string Account = "dalvetia_account";

        public GetDeviceOpParams(string basePath, NameValueCollection requestQueryParams, Stream requestBody = null)
            : base(basePath, requestQueryParams, requestBody)
        {
            DasSerialNum = (string)QueryParams[SerialNumber];
            DeviceId = (string)QueryParams[Id];
            DalvetiaAccount = (string)QueryParams[Account];
        }

        public string DasSerialNum { get; private set; }

        public string DeviceId { get; private set; }

        public string DalvetiaAccount { get; private set; }

        /// <summary>
        /// Validity is unconditional, so code using these values must handle missing ones itself.
        /// </summary>
        protected override bool IsValid
        {
            get { return true; }
        }
    }
}
