/*
 * Builds the parameters for a restore request. The base constructor takes the base path, query
 * collection and optional body, then this constructor reads a device name and an account value
 * from the query parameters. Validity is judged only on the inherited device ID.
 */
namespace NBWcfRestLib.Files
{
    using System.Collections.Specialized;
    using System.IO;

    internal class RestoreOpParams : FileOpParams
    {
        public const string Device_NameKey = "device_name";
        private const string Account = "dalvetia_account";
        public string DeviceName { get; private set; }
        public string DalvetiaAccount { get; private set; }

        public RestoreOpParams(string basePath,
                               NameValueCollection requestQueryParams,
                               Stream requestBody = null)
            : base(basePath, requestQueryParams, requestBody)
        {
            DeviceName = (string)QueryParams[Device_NameKey];
            DalvetiaAccount = (string)QueryParams[Account];
        }

        protected override bool IsValid
        {
            get
            {
                // Only DeviceID must pass the path-name check, so DeviceName and DalvetiaAccount
                // can be missing or malformed without making the parameters invalid.
                return UtilityFunctions.IsValidPathName(this.DeviceID);
            }
        }
    }
}
