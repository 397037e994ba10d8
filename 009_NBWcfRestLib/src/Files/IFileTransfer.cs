/*
 * Declares the REST contract of the file service: each operation is exposed through WCF's web
 * programming model at a relative URL and answers in JSON. Most operations read their arguments
 * from the raw request body as a Stream, while the upload calls take their identifiers from the
 * query string and their content from the body. The Wi-Fi and restore plan setters return nothing.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;
using NBNetworkLib;

using System.ServiceModel.Description;
using System.ServiceModel.Channels;

namespace NBWcfRestLib.Files
{
    /// <summary>
    /// Which config entries CreateConfigs builds for a drive: the Wi-Fi entry, the DAS entry, or both.
    /// </summary>
    internal enum InfoType
    {
        BOTH,
        WIFI,
        DAS
    }
    [ServiceContract]
    public interface IFileTransfer
    {
        #region Common API

        /// <summary>
        /// Unlike the rest, these two are GET requests and take no arguments at all.
        /// </summary>
        [WebInvoke(Method = "GET", UriTemplate = "get_service_info", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        ServiceInfo GetServiceInfoApi();

        [WebInvoke(Method = "GET", UriTemplate = "get_target_info", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        TargetInfo GetTargetInfoApi();


        [WebInvoke(Method = "POST", UriTemplate = "set_connection_state", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        WifiDeviceInformation SetConnectionState(Stream stream);

        #endregion
        #region File API

        [WebInvoke(Method = "POST", UriTemplate = "get_devices", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        DeviceInfo[] GetDevicesApi(Stream stream);

        [WebInvoke(Method = "POST", UriTemplate = "create_device", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        DeviceInfo CreateDeviceApi(Stream stream);

        [WebInvoke(Method = "POST", UriTemplate = "delete_device", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        DeviceInfo DeleteDeviceApi(Stream stream);

        /// <summary>
        /// A Stream return is sent as the raw response body, so the JSON response format has no
        /// effect on the content of this call.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "download", ResponseFormat = WebMessageFormat.Json)]
        Stream DownloadApi(Stream stream);

        /// <summary>
        /// device_id and path are bound from the query string by name, leaving the whole body as
        /// the file content; a request that omits them gets null for these parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
        UriTemplate = "upload?device_id={device_id}&path={path}",
        ResponseFormat = WebMessageFormat.Json)]
        void UploadApi(Stream stream, String device_id, String path);

        /// <summary>
        /// offset is declared int, so WCF converts the query text before the call; text that is not
        /// an integer is rejected before ChunkedUploadApi runs, and an omitted offset arrives as 0.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "chunked_upload?upload_id={uploadId}&offset={offset}", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        ChunkUploadInfo ChunkedUploadApi(Stream stream, String uploadId, int offset);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "commit_chunked_upload", ResponseFormat = WebMessageFormat.Json)]
        MetadataInfo CommitChunkedUploadApi(Stream stream);

        [WebInvoke(Method = "POST", UriTemplate = "metadata", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        MetadataInfo GetMetadataApi(Stream stream);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "fileops/copy", ResponseFormat = WebMessageFormat.Json)]
        MetadataInfo CopyFileApi(Stream stream);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "fileops/delete", ResponseFormat = WebMessageFormat.Json)]
        MetadataInfo DeleteFileApi(Stream stream);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "fileops/move", ResponseFormat = WebMessageFormat.Json)]
        MetadataInfo MoveFileApi(Stream stream);

        [WebInvoke(Method = "POST", UriTemplate = "fileops/create_folder", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        MetadataInfo CreateFolderApi(Stream stream);

        #endregion

        /// <summary>
        /// Both plan setters are POST operations with void results, so a caller receives an empty
        /// response on success.
        /// </summary>
        [WebInvoke(Method = "POST", UriTemplate = "set_wifi_plan", ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        void SetWifiPlan(Stream stream);


        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "set_restore_plan", ResponseFormat = WebMessageFormat.Json)]
        void SetRestorePlan(Stream stream);

    }
}
