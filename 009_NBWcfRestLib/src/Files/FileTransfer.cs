/*
 * Serves the REST file endpoints a phone uses over Wi‑Fi to agree on a backup or restore target
 * and then list, download, upload, copy, move and delete files below a base folder. Each handler
 * reads query parameters and the request body into a parameter object, checks shared state in the
 * WifiStatus singleton and the static ServiceInfo target path, writes a status code through
 * WriteWebReponseStatus, and returns a payload or null. Plan and device-list requests work as
 * polling handshakes: the first call raises an event and answers Busy, and later calls with the
 * same key get Busy until another component changes the shared status or serial. File handlers
 * first pass IsServiceAvailable, and the paths this class joins with the base are checked with
 * IsPathUnderBase before files are opened, written or deleted.
 */
namespace NBWcfRestLib.Files
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Configuration;
    using System.Text;
    using LitJson;
    using NBWcfRestLib;
    using NBWcfRestLib.Common;
    using NBNetworkLib;
    using NBWcfRestLib.WifiControl;

    /// <summary>
    /// Per-call instancing gives every request a new FileTransfer, so anything that must survive
    /// between requests lives in WifiStatus.Instance or the static ServiceInfo members, not in
    /// fields of this class.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]

    internal class FileTransfer : IFileTransfer, INBWebServiceProvider, IDisposable
    {
        /// <summary>
        /// A fresh ServiceInfo per request; its BasePath anchors every relative path built here,
        /// and TempFolderName and MaxChunkSize are read from it as well.
        /// </summary>
        private ServiceInfo FileServiceInfo = new ServiceInfo();
        private bool isDisposed = false;

        /// <summary>
        /// Shortcut to the query string of the current request; IncomingRequest must be assigned
        /// before any handler that reads parameters runs.
        /// </summary>
        private NameValueCollection QueryParameters
        {
            get
            {
                return this.IncomingRequest.QueryParameters;
            }
        }

        /// <summary>
        /// Set by the hosting listener before a handler runs; the handlers read the query string
        /// and URL from it.
        /// </summary>
        public IListenerRequest IncomingRequest { get; set; }

        /// <summary>
        /// Every status code and content type written by the handlers goes to this response.
        /// </summary>
        public IListenerResponse OutgoingResponse { get; set; }

        public ServiceInfo GetServiceInfoApi()
        {
            return this.FileServiceInfo;
        }

        /// <summary>
        /// Hands back a new, default TargetInfo on each call rather than any stored instance.
        /// </summary>
        public TargetInfo GetTargetInfoApi()
        {
            return new TargetInfo();
        }

        /// <summary>
        /// An empty or null plan body is dropped here, so no plan event reaches WifiStatus for it.
        /// </summary>
        private void RaiseWifiPlanEvent(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return;
            }
            WifiStatus.Instance.OnWiFiPlanArrived(content);
        }

        /// <summary>
        /// Works as a polling handshake driven by WifiStatus.Status. A not-logged-in,
        /// device-unavailable or error state, or a connected device, each answer with an error and
        /// reset the status to NotStart so the next call starts over. Otherwise the body is a plan
        /// id: a new id while not in Progress moves to Progress, raises the plan event and answers
        /// Busy. Repeating the id answers Busy while Progress lasts and OK once another component
        /// sets Ready, which also moves the status back to Progress. Example: "p1" gives Busy,
        /// Ready is set elsewhere, "p1" again gives OK.
        /// </summary>
        public void SetWifiPlan(Stream stream)
        {
            try
            {
                ErrorCode code = ErrorCode.OK;
                LogHelper.WriteLine("SetWifiPlan WifiStatus.Status:{0} IsDeviceConnected:{1}", WifiStatus.Instance.Status, WifiStatus.Instance.IsDeviceConnected);
                if (WifiStatus.Instance.Status == WifiPlanStatus.NotLogin)
                {
                    LogHelper.WriteLine("SetWifiPlan 507 user not login");
                    code = ErrorCode.DalvetiaUserNotLogin;
                    WifiStatus.Instance.Status = WifiPlanStatus.NotStart;
                }
                else if (WifiStatus.Instance.Status == WifiPlanStatus.DeviceUnavailable)
                {
                    LogHelper.WriteLine("SetWifiPlan 508 Target drive is unavailable!");
                    code = ErrorCode.DalvetiaDeviceUnavailable;
                    WifiStatus.Instance.Status = WifiPlanStatus.NotStart;
                } 
                else if (WifiStatus.Instance.Status == WifiPlanStatus.Error || WifiStatus.Instance.IsDeviceConnected)
                {
                    LogHelper.WriteLine("SetWifiPlan  400 BadRequest");
                    code = ErrorCode.BadRequest;
                    WifiStatus.Instance.Status = WifiPlanStatus.NotStart;
                }
                else
                {
                    // A single Read of at most Constant.MaxMessageSize characters decoded as
                    // UTF‑8; characters beyond that limit are not part of the plan id.
                    StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                    char[] buffer = new char[NBWcfRestLib.Constant.MaxMessageSize];
                    int number = reader.Read(buffer, 0, Constant.MaxMessageSize);
                    string requestContent = new string(buffer, 0, number);
                    LogHelper.WriteLine("SetWifiPlan requestContent:" + requestContent);
                    // Both conditions are needed: the id must differ from the stored
                    // CurrentRequestPlanID and no plan may already be in Progress, otherwise a
                    // repeated or overlapping request would raise the plan event again.
                    if (requestContent != WifiStatus.Instance.CurrentRequestPlanID && WifiStatus.Instance.Status != WifiPlanStatus.Progress)
                    {
                        WifiStatus.Instance.Status = WifiPlanStatus.Progress;
                        RaiseWifiPlanEvent(requestContent);
                        code = ErrorCode.Busy;
                        LogHelper.WriteLine("new planid,  go ");
                    }
                    else
                    {
                        // For a repeated id in a state that is neither Progress nor Ready, such as
                        // NotStart, the code stays OK and the status is left unchanged.
                        if (WifiStatus.Instance.Status == WifiPlanStatus.Progress)
                        {
                            code = ErrorCode.Busy;
                            LogHelper.WriteLine("same plan id , progress");
                        }
                        else if (WifiStatus.Instance.Status == WifiPlanStatus.Ready)
                        {
                            code = ErrorCode.OK;
                            WifiStatus.Instance.Status = WifiPlanStatus.Progress;
                            LogHelper.WriteLine("target path is not null, ok ");
                        }
                    }
                }
                // Exactly one status is written per call; if anything above throws, the exception
                // is only logged and no status is written.
                WriteWebReponseStatus(code);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("SetWifiPlan occurs {0}", ex);
            }
        }

        /// <summary>
        /// Accepts a restore only when no device is connected and the account in the request
        /// matches CurrentRunningAccount. The device folder is found from the last segment of
        /// BasePath: if it equals the account (culture-aware, ignoring case) the device folder sits
        /// under BasePath, otherwise it sits beside BasePath under its parent. Example: base
        /// C:\r\acct with account acct and device phone gives C:\r\acct\phone, while base
        /// C:\r\acct\old gives the same C:\r\acct\phone. An existing folder becomes the target
        /// through FileTransferService.SetTargetPath; anything else answers NotFound.
        /// </summary>
        public void SetRestorePlan(Stream stream)
        {
            try
            {
                LogHelper.WriteLine("SetRestorePlan");
                ErrorCode code = ErrorCode.OK;
                LogHelper.WriteLine("IsDeviceConnected:{0}", WifiStatus.Instance.IsDeviceConnected);
                // The parameter object is built before the checks, so it reads the query and body
                // even for requests that are then rejected.
                RestoreOpParams restoreParams = new RestoreOpParams(FileServiceInfo.BasePath, QueryParameters, stream);
                string runningAccount = WifiStatus.Instance.CurrentRunningAccount;
                if (WifiStatus.Instance.IsDeviceConnected)
                {
                    LogHelper.WriteLine("SetRestorePlan 400 BadRequest IsDeviceConnected");
                    code = ErrorCode.BadRequest;
                }
                else if (string.IsNullOrEmpty(runningAccount) || runningAccount != restoreParams.DalvetiaAccount)
                {
                    LogHelper.WriteLine("SetRestorePlan 400 BadRequest: CurrentRunningAccount{0} DalvetiaAccount:{1}", runningAccount, restoreParams.DalvetiaAccount);
                    code = ErrorCode.BadRequest;
                }
                else
                {
                    LogHelper.WriteLine("SetRestorePlan  FileServiceInfo.BasePath:{0}", FileServiceInfo.BasePath);
                    DirectoryInfo directoryInfo = new DirectoryInfo(FileServiceInfo.BasePath);
                    string path = string.Empty;
                    if (string.Equals(directoryInfo.Name, restoreParams.DalvetiaAccount, StringComparison.CurrentCultureIgnoreCase))
                    {
                        path = Path.Combine(new string[] { directoryInfo.FullName, restoreParams.DeviceName });
                        // A device name that leads outside the base folder clears the path;
                        // Directory.Exists of an empty string is false, so such a request ends in
                        // NotFound.
                        if (!IsPathUnderBase(directoryInfo.FullName, path))
                        {
                            path = string.Empty;
                        }
                    }
                    else
                    {
                        path = Path.Combine(directoryInfo.Parent.FullName, restoreParams.DeviceName);
                        // Here the parent folder, not BasePath, is the boundary the device path
                        // must stay under.
                        if (!IsPathUnderBase(directoryInfo.Parent.FullName, path))
                        {
                            path = string.Empty;
                        }
                    }
                    LogHelper.WriteLine("SetRestorePlan  path:{0}", path);
                    if (Directory.Exists(path))
                    {
                        code = ErrorCode.OK;
                        FileTransferService.SetTargetPath(path);
                    }
                    else
                    {
                        code = ErrorCode.NotFound;
                    }
                }
                WriteWebReponseStatus(code);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("SetRestorePlan occurs error! {0}", ex);
            }
        }

        /// <summary>
        /// Parses the JSON body into a WifiDeviceInformation and dispatches on the state the phone
        /// reports. Connected ends any backup, restore or removal recorded for that id and model,
        /// then records the device as running, resets the plan status and raises the connected
        /// event. Disconnected clears the running device id and the plan id, so the next
        /// SetWifiPlan with a previous id counts as new. The three busy states only raise their
        /// started events and leave the plan status alone. An unknown state answers InvalidParams
        /// but still returns the parsed information; an exception returns null with no status
        /// written.
        /// </summary>
        public WifiDeviceInformation SetConnectionState(Stream stream)
        {
            LogHelper.WriteLine("SetConnectionState API");
            try
            {
                // Null is passed for the query parameters, so only the request body supplies the
                // device fields.
                JsonData parsedContent = FileOpParams.ParseParameters(null, stream);
                WifiDeviceInformation information = new WifiDeviceInformation(parsedContent);
                ErrorCode code = ErrorCode.OK;
                switch (information.DeviceState)
                {
                    case WifiDeviceState.StateIsConnnected:
                        LogHelper.WriteLine("SetConnectionState StateIsConnnected");
                        // A phone that reports itself connected again has ended the operation it ran.
                        switch (WifiStatus.Instance.GetDeviceState(information.Id, information.ModelName))
                        {
                            case WifiDeviceState.StateIsBackingUp:
                                WifiStatus.Instance.OnBackupEnded(information.Id, information.ModelName);
                                break;
                            case WifiDeviceState.StateIsRestoring:
                                WifiStatus.Instance.OnRestoreEnded(information.Id, information.ModelName);
                                break;
                            case WifiDeviceState.StateIsRemoving:
                                WifiStatus.Instance.OnRemoveBackupEnded(information.Id, information.ModelName);
                                break;
                        }
                        // This id is what DownloadApi, UploadApi and CommitChunkedUploadApi
                        // compare the caller's device id against.
                        WifiStatus.Instance.CurrentRunningDeviceID = information.Id;
                        WifiStatus.Instance.Status = WifiPlanStatus.NotStart;
                        WifiStatus.Instance.OnDeviceConnected(information.Id, information.ModelName);
                        break;
                    case WifiDeviceState.StateIsDisconnected:
                        LogHelper.WriteLine("SetConnectionState StateIsDisconnected");
                        WifiStatus.Instance.CurrentRunningDeviceID = string.Empty;
                        WifiStatus.Instance.OnDeviceDisconnected(information.Id, information.ModelName);
                        WifiStatus.Instance.Status = WifiPlanStatus.NotStart;
                        WifiStatus.Instance.CurrentRequestPlanID = string.Empty;
                        break;
                    case WifiDeviceState.StateIsBackingUp:
                        WifiStatus.Instance.OnBackupStarted(information.Id, information.ModelName);
                        break;
                    case WifiDeviceState.StateIsRestoring:
                        WifiStatus.Instance.OnRestoreStarted(information.Id, information.ModelName);
                        break;
                    case WifiDeviceState.StateIsRemoving:
                        WifiStatus.Instance.OnRemoveBackupStarted(information.Id, information.ModelName);
                        break;
                    default:
                        code = ErrorCode.InvalidParams;
                        break;
                }
                WriteWebReponseStatus(code);
                LogHelper.WriteLine("SetConnectionState API complete");
                return information;
            }
            catch (Exception)
            {
                LogHelper.WriteLine("SetConnectionState API exception");
                return null;
            }
        }

        /// <summary>
        /// Lists device folders once the stored storage serial matches the one requested; until
        /// then it runs a polling handshake. A different serial while not in Error clears the
        /// stored serial, sets Progress, remembers the requested serial, raises OnTargetPathRequest
        /// and answers Busy; repeating it keeps answering Busy until another component stores a
        /// matching serial. Error answers NotFound once and resets the handshake. Only the matching
        /// case returns data; every other path returns null after writing its status.
        /// </summary>
        public DeviceInfo[] GetDevicesApi(Stream stream)
        {
            LogHelper.WriteLine("GetDevicesApi");
            GetDeviceOpParams getDeviceParams = new GetDeviceOpParams(FileServiceInfo.BasePath, QueryParameters, stream);
            bool isServiceAvailable = this.IsServiceAvailable();
            LogHelper.WriteLine("GetDevicesApi isServiceAvailable:{0} serialnumber:{1} device_id:{2}", isServiceAvailable, getDeviceParams.DasSerialNum, getDeviceParams.DeviceId);
            if (!isServiceAvailable)
            {
                WriteWebReponseStatus(ErrorCode.Forbidden);
                return null;
            }
            
            // Trimming first makes a whitespace-only serial fall into the InvalidParams branch
            // below.
            string reqSerial = getDeviceParams.DasSerialNum.Trim();
            if (string.IsNullOrEmpty(reqSerial))
            {
                WriteWebReponseStatus(ErrorCode.InvalidParams);
                return null;
            }

            string runningAccount = WifiStatus.Instance.CurrentRunningAccount;

            try
            {
                // An empty running account rejects every request, and a non-empty one must match
                // the request's account exactly, including case.
                if (string.IsNullOrEmpty(runningAccount) || runningAccount != getDeviceParams.DalvetiaAccount)
                {
                    LogHelper.WriteLine("GetDevicesApi 400 BadRequest: CurrentRunningAccount{0} DalvetiaAccount:{1}", runningAccount, getDeviceParams.DalvetiaAccount);
                    WriteWebReponseStatus(ErrorCode.BadRequest);                    
                }
                else
                {
                    string currentDasSerial = ServiceInfo.GetDasSerialNum();
                    // The stored serial is compared culture-aware and ignoring case, after
                    // trimming of the requested one only.
                    if (string.Equals(currentDasSerial, reqSerial, StringComparison.CurrentCultureIgnoreCase))
                    {
                        LogHelper.WriteLine("find right DAS");
                        DeviceInfo[] devices = getFolderNames();
                        if (devices != null)
                        {
                            WriteWebReponseStatus(ErrorCode.OK);
                            return devices;                            
                        }
                        else
                        {
                            WriteWebReponseStatus(ErrorCode.NotFound);
                            return null;
                        }                        
                    }
                    else
                    {
                        // Resetting the remembered serial as well as the status means the next
                        // request for any serial, including this one, starts a new target-path
                        // request.
                        if (WifiStatus.Instance.Status == WifiPlanStatus.Error)
                        {
                            LogHelper.WriteLine("find DAS error");
                            WriteWebReponseStatus(ErrorCode.NotFound);
                            WifiStatus.Instance.Status = WifiPlanStatus.NotStart;
                            WifiStatus.Instance.CurrentRequestSerialNumber = string.Empty;
                        }
                        else
                        {
                            if (WifiStatus.Instance.CurrentRequestSerialNumber != reqSerial)
                            {
                                LogHelper.WriteLine("a new DAS request");
                                // The stored serial is cleared before the event is raised, so no
                                // request can match an earlier serial while the new lookup is
                                // pending.
                                ServiceInfo.SetDasSerialNum(string.Empty);
                                WifiStatus.Instance.Status = WifiPlanStatus.Progress;
                                WifiStatus.Instance.CurrentRequestSerialNumber = reqSerial;
                                WifiStatus.Instance.OnTargetPathRequest(reqSerial);
                                WriteWebReponseStatus(ErrorCode.Busy);
                            }
                            else
                            {
                                LogHelper.WriteLine("same DAS request, busy");
                                WriteWebReponseStatus(ErrorCode.Busy);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                
                LogHelper.WriteLine("GetDevicesApi exception");
                return null;
            }
            LogHelper.WriteLine("GetDevicesApi complete");
            return null;
        }

        /// <summary>
        /// Locates the dashboard root by checking BasePath, then its parent, then its grandparent
        /// for the exact folder-name literal, and gives up with null if none of the three match. It
        /// then points at root\account, stores that folder as the static target path and returns
        /// its subfolders, leaving out TempFolderName. Example: base C:\x\root\acct\dev fails at
        /// dev and acct and matches at root, giving C:\x\root\acct. No subfolders yields null,
        /// which the caller answers with NotFound; a folder holding only the temp folder yields an
        /// empty array instead.
        /// </summary>
        private DeviceInfo[] getFolderNames()
        {
            DeviceInfo[] deviceInfos = null;
            try
            {
                LogHelper.WriteLine("GetDevicesApi FileServiceInfo.BasePath: {0}", FileServiceInfo.BasePath);
                DirectoryInfo basePath = new DirectoryInfo(FileServiceInfo.BasePath);
                DirectoryInfo temp = null;
                if (basePath.Name == "Dalvetia Dashboard")
                {
                    temp = basePath;
                }
                else
                {
                    temp = basePath.Parent;
                    if (temp.Name != "Dalvetia Dashboard")
                    {
                        temp = temp.Parent;
                    }
                    if (temp.Name != "Dalvetia Dashboard")
                    {
                        LogHelper.WriteLine("GetDevicesApi can\'t get folder name  {0}", temp.FullName);
                        return null;
                    }
                }
                
                string currentAccount = WifiStatus.Instance.CurrentRunningAccount;
                // The running account is read again here rather than taken from the request;
                // GetDevicesApi has already required the two to be equal.
                string currentRunPath = Path.Combine(new string[] { temp.FullName, currentAccount });
                temp = new DirectoryInfo(currentRunPath);
                LogHelper.WriteLine("GetDevicesApi current service path: {0}", temp.FullName);
                
                // The target path is stored before listing, so even when listing finds nothing
                // IsServiceAvailable starts passing for later requests.
                ServiceInfo.SetTargetPath(currentRunPath);
                DirectoryInfo[] directoryInfos = temp.GetDirectories();
                if (directoryInfos != null && directoryInfos.Length > 0)
                {
                    // Each subfolder becomes a DeviceInfo carrying only its name; the temp folder
                    // is excluded by an exact, case-sensitive name comparison.
                    deviceInfos = (from item in (from item in directoryInfos select new DeviceInfo { Name = item.Name })
                                   where item.Name != FileServiceInfo.TempFolderName
                                   select item).ToArray<DeviceInfo>();
                }
            }
            catch(Exception e)
            {
                // Any failure, including a missing account folder, is reduced to null, which the
                // caller reports as NotFound.
                LogHelper.WriteLine("GetDevicesApi Failed", e.Message);
                deviceInfos = null;
            }
            return deviceInfos;
        }

        /// <summary>
        /// Answers AlreadyExists when the device path is already present, otherwise returns a
        /// DeviceInfo named after the requested device id; the path is checked only for existence
        /// here.
        /// </summary>
        public DeviceInfo CreateDeviceApi(Stream stream)
        {
            LogHelper.WriteLine("CreateDeviceApi  ");
            if (!this.IsServiceAvailable())
            {
                return null;
            }
            DeviceOpParams deviceParams = new DeviceOpParams(FileServiceInfo.BasePath, QueryParameters, stream);

            string path = deviceParams.DevicePath.LocalPath;
            if (UtilityFunctions.PathExists(path))
            {
                WriteWebReponseStatus(ErrorCode.AlreadyExists);
                return null;
            }
            try
            {
                DeviceInfo deviceInfo = new DeviceInfo() { Name = deviceParams.DeviceID };
                LogHelper.WriteLine("GetDevicesApi complete");
                return deviceInfo;
            }
            catch (IOException)
            {
                WriteWebReponseStatus(ErrorCode.Unknown);
                LogHelper.WriteLine("GetDevicesApi io exception");
                return null;
            }
        }

        /// <summary>
        /// Validates the parameters, confines the device path to the base folder and removes it
        /// with all its contents. A device that does not exist still gets a DeviceInfo back, so
        /// repeating the call gives the same answer. An IOException during removal answers Unknown.
        /// </summary>
        public DeviceInfo DeleteDeviceApi(Stream stream)
        {
            LogHelper.WriteLine("GetDevicesApi");
            if (!this.IsServiceAvailable())
            {
                return null;
            }
            DeviceOpParams deviceParams = new DeviceOpParams(FileServiceInfo.BasePath, QueryParameters, stream);
            ErrorCode code = deviceParams.CheckValid();
            if (code != ErrorCode.OK)
            {
                WriteWebReponseStatus(code);
                return null;
            }

            string path = deviceParams.DevicePath.LocalPath;            
            // IsPathUnderBase demands a path strictly below the base, so a device path that
            // resolves to the base folder itself is refused rather than wiping the whole base.
            if (!IsPathUnderBase(deviceParams.BasePath.LocalPath, path))
            {
                WriteWebReponseStatus(ErrorCode.InvalidParams);
                return null;
            }
            try
            {
                if (UtilityFunctions.PathExists(path))
                {
                    Directory.Delete(path, true);
                }
                DeviceInfo deviceInfo = new DeviceInfo() { Name = deviceParams.DeviceID };
                LogHelper.WriteLine("GetDevicesApi complete");
                return deviceInfo;
            }
            catch (IOException)
            {
                WriteWebReponseStatus(ErrorCode.Unknown);
                LogHelper.WriteLine("GetDevicesApi IOException");
                return null;
            }           
        }

        /// <summary>
        /// Streams one file below BasePath back to the caller. The opened FileStream is returned
        /// still open and becomes the response body; on failure the status is written and null is
        /// returned.
        /// </summary>
        public Stream DownloadApi(Stream stream)
        {
            LogHelper.WriteLine("DownloadApi");
            if (!this.IsServiceAvailable())
            {
                return null;
            }
            OnePathOpParams downloadParams = new OnePathOpParams(FileServiceInfo.BasePath, QueryParameters, stream);
            // The device check applies only while a running device is recorded; with an empty
            // CurrentRunningDeviceID any device id may download.
            if (!string.IsNullOrEmpty(WifiStatus.Instance.CurrentRunningDeviceID)
                && !string.Equals(downloadParams.DeviceID, WifiStatus.Instance.CurrentRunningDeviceID, StringComparison.CurrentCultureIgnoreCase))
            {
                LogHelper.WriteLine("DownloadApi current running DeviceID:{0} your DeviceID:{1}",
                        WifiStatus.Instance.CurrentRunningDeviceID,
                        downloadParams.DeviceID);
                WriteWebReponseStatus(ErrorCode.BadRequest);
                return null;
            }
            try
            {
                if (string.IsNullOrEmpty(downloadParams.WorkingPath))
                {
                    WriteWebReponseStatus(ErrorCode.BadRequest);
                    return null;
                }
                // Path.Combine returns WorkingPath as it is when WorkingPath is rooted, so the
                // check below is what keeps an absolute path outside the base from being opened.
                string filePath = Path.Combine(new string[] { FileServiceInfo.BasePath, downloadParams.WorkingPath});
                if (!IsPathUnderBase(FileServiceInfo.BasePath, filePath))
                {
                    WriteWebReponseStatus(ErrorCode.BadRequest);
                    return null;
                }
                // The description carries the full request URL so the client sees which resource
                // was missing.
                if (!File.Exists(filePath))
                {
                    string url = this.IncomingRequest.Url.AbsoluteUri;
                    string description = string.Format("Request {0} not found!", url);
                    WriteWebReponseStatus(ErrorCode.NotFound, description);
                    return null;
                }
                // FileShare.Read lets other readers open the same file while this download is in
                // progress.
                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                //Set the content type as ".*"
                this.OutgoingResponse.ContentType = ".*";
                LogHelper.WriteLine("DownloadApi complete");
                return fs;
            }
            catch (Exception e)
            {
                // Every failure after the checks, including failure to open the file, is reported
                // as read access denied.
                WriteWebReponseStatus(ErrorCode.ReadAccessDeny);
                LogHelper.WriteLine("DownloadApi exception: {0}", e.Message);
            }
            return null;
        }

        /// <summary>
        /// Writes the request body as one whole file at the path named in the query. The device id
        /// must equal the running device id ignoring case, so with no running device only an empty
        /// id passes. The free-space and path checks run before any folder or file is created, and
        /// an existing file is overwritten because of FileMode.Create. Any failure after the device
        /// check answers WriteAccessDeny.
        /// </summary>
        public void UploadApi(Stream stream, string device_id, string path)
        {
            LogHelper.WriteLine("UploadApi  DeviceID:{0} Path:{1}", device_id, path);
            if (!this.IsServiceAvailable())
            {
                return;
            }

            if (!string.Equals(device_id, WifiStatus.Instance.CurrentRunningDeviceID, StringComparison.CurrentCultureIgnoreCase))
            {
                LogHelper.WriteLine("UploadApi current running DeviceID:{0} your DeviceID:{1}",
                        WifiStatus.Instance.CurrentRunningDeviceID,
                        device_id);
                WriteWebReponseStatus(ErrorCode.BadRequest);
                return;
            }

            try
            {
                LogHelper.WriteLine("UploadApi  FileServiceInfo.BasePat:{0}", FileServiceInfo.BasePath);
                // Null is passed for the stream so building the parameters reads only the query
                // string and leaves the body to be copied into the file below.
                OnePathOpParams uploadParams = new OnePathOpParams(FileServiceInfo.BasePath, QueryParameters, null);
                LogHelper.WriteLine("UploadApi  OnePathOpParams ok");
                ErrorCode code = uploadParams.CheckValid();
                if (code != ErrorCode.OK)
                {
                    WriteWebReponseStatus(code);
                    return;
                }
                //Check free space
                if (!this.IsTargetSpaceEnough())
                {
                    WriteWebReponseStatus(ErrorCode.TargetNoEnoughFreeSpace);
                    return;
                }
                LogHelper.WriteLine("UploadApi uploadParams check valid ok");
                string file_path = Path.Combine(FileServiceInfo.BasePath, uploadParams.WorkingPath);
                LogHelper.WriteLine("UploadApi file path: {0}", file_path);
                if (!IsPathUnderBase(FileServiceInfo.BasePath, file_path))
                {
                    WriteWebReponseStatus(ErrorCode.BadRequest);
                    return;
                }
                FileStream fs = null;
                // Parent folders are created first so uploads into nested paths that do not exist
                // yet succeed.
                UtilityFunctions.CreateDirectory(Path.GetDirectoryName(file_path));
                LogHelper.WriteLine("UploadApi create path ok");
                using (fs = new FileStream(file_path, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    LogHelper.WriteLine("targetStream start");
                    // The whole request body is copied in one call; on failure a partly written
                    // file may remain at file_path.
                    stream.CopyTo(fs);
                    LogHelper.WriteLine("targetStream end");
                    fs.Close();
                }                
                LogHelper.WriteLine("UploadApi complete");
            }
            catch (Exception e)
            {
                WriteWebReponseStatus(ErrorCode.WriteAccessDeny);
                LogHelper.WriteLine("UploadApi exception:{0}", e.Message);
            }
        }

        /// <summary>
        /// Appends one chunk to an upload identified by uploadId, starting at offset.
        /// ChunkUploader.Init validates the id and offset and reports the offset and expiry it
        /// holds. A wrong offset answers Forbidden yet still returns the correct offset and expiry
        /// in the body, so the client can resume from there: sending 0 when 4096 bytes are held
        /// returns Offset 4096. Other Init errors answer their own code with null. Space is checked
        /// only after Init succeeds, then UploadChunk writes the chunk and describes the upload
        /// state.
        /// </summary>
        public ChunkUploadInfo ChunkedUploadApi(Stream stream, string uploadId, int offset)
        {
            LogHelper.WriteLine("ChunkedUploadApi  {0} {1}", uploadId, offset);
            if (!this.IsServiceAvailable())
            {
                LogHelper.WriteLine("ChunkedUploadApi Service not Available");
                return null;
            }
            try
            {
                ChunkUploader uploader = new ChunkUploader(FileServiceInfo);
                long correctOffset = 0;
                string expireTime = string.Empty;
                ErrorCode code = uploader.Init(uploadId, offset, ref correctOffset, ref expireTime);
                if (code != ErrorCode.OK)
                {
                    if (ErrorCode.InvalidOffest == code)
                    {
                        LogHelper.WriteLine("Invalid offset: {0}, correct should be : {1}", offset.ToString(), correctOffset.ToString());
                        WriteWebReponseStatus(ErrorCode.Forbidden);
                        return new ChunkUploadInfo()
                        {
                            Offset = correctOffset,
                            UploadID = uploadId,
                            ExpireTime = expireTime
                        };
                    }
                    WriteWebReponseStatus(code);
                    return null;
                }
                //Check free space
                if (!this.IsTargetSpaceEnough())
                {
                    WriteWebReponseStatus(ErrorCode.TargetNoEnoughFreeSpace);
                    return null;
                }
                ChunkUploadInfo info = uploader.UploadChunk(stream);
                LogHelper.WriteLine("ChunkedUploadApi complete!");
                return info;                
            }
            catch (Exception)
            {
                WriteWebReponseStatus(ErrorCode.WriteAccessDeny);
                return null;
            }
        }

        /// <summary>
        /// Finishes a chunked upload: the device id must match the running device ignoring case,
        /// the parameters must be valid, and ChunkUploader.Init must accept them before Commit
        /// builds the final file and returns its metadata. Exceptions are logged in full and
        /// answered with WriteAccessDeny.
        /// </summary>
        public MetadataInfo CommitChunkedUploadApi(Stream requestStream)
        {
            LogHelper.WriteLine("CommitChunkedUploadApi");
            if (!this.IsServiceAvailable())
            {
                return null;
            }
            try
            {
                CommitChunkUploadParams uploadParams = new CommitChunkUploadParams(FileServiceInfo.BasePath, QueryParameters, requestStream);
                LogHelper.WriteLine("CommitChunkedUploadApi deviceID:{0} Path:{1}", uploadParams.DeviceID, uploadParams.WorkingPath);
                if (!string.Equals(uploadParams.DeviceID, WifiStatus.Instance.CurrentRunningDeviceID, StringComparison.CurrentCultureIgnoreCase))
                {
                    LogHelper.WriteLine("CommitChunkedUploadApi current running DeviceID:{0} your DeviceID:{1}",
                        WifiStatus.Instance.CurrentRunningDeviceID,
                        uploadParams.DeviceID);
                    WriteWebReponseStatus(ErrorCode.BadRequest);
                    return null;
                }

                ErrorCode code = uploadParams.CheckValid();
                if (code != ErrorCode.OK)
                {
                    WriteWebReponseStatus(code);
                    return null;
                }
                ChunkUploader uploader = new ChunkUploader(FileServiceInfo);
                code = uploader.Init(uploadParams);
                if (code != ErrorCode.OK)
                {
                    WriteWebReponseStatus(code);
                    return null;
                }
                MetadataInfo info = uploader.Commit();
                LogHelper.WriteLine("CommitChunkedUploadApi complete");
                return info;
            }
            catch (Exception e)
            {
                LogHelper.WriteLine("CommitChunkedUploadApi Error:{0}", e);
                WriteWebReponseStatus(ErrorCode.WriteAccessDeny);
                return null;
            }
        }

        /// <summary>
        /// Delegates to GetMetadata with the request's list flag; a path that does not exist yields
        /// null without writing a status, while an exception answers ReadAccessDeny.
        /// </summary>
        public MetadataInfo GetMetadataApi(Stream requestStream)
        {
            LogHelper.WriteLine("GetMetadataApi");
            if (!this.IsServiceAvailable())
            {
                return null;
            }
            try
            {
                LogHelper.WriteLine("GetMetadataApi current TargetPath: {0}", ServiceInfo.GetTargetPath());
                MetaDataOpParams metadataParams = new MetaDataOpParams(FileServiceInfo.BasePath, QueryParameters, requestStream);
                MetadataInfo metaData = GetMetadata(metadataParams.DeviceID, metadataParams.WorkingPath, metadataParams.IsList);
                LogHelper.WriteLine("GetMetadataApi complete");
                return metaData;
            }
            catch (Exception)
            {
                WriteWebReponseStatus(ErrorCode.ReadAccessDeny);
                return null;
            }
        }

        /// <summary>
        /// Checks run in a fixed order: valid parameters, source present (NotFound otherwise),
        /// target absent (AlreadyExists otherwise), then the copy. On success the metadata of the
        /// new target is returned without listing its contents; a false result from the copy
        /// answers WriteAccessDeny.
        /// </summary>
        public MetadataInfo CopyFileApi(Stream requestStream)
        {
            LogHelper.WriteLine("CopyFileApi");
            if (!this.IsServiceAvailable())
            {
                return null;
            }
            try
            {
                TwoPathOpParams twoPathParams = new TwoPathOpParams(FileServiceInfo.BasePath, QueryParameters, requestStream);
                ErrorCode code = twoPathParams.CheckValid();
                if (code != ErrorCode.OK)
                {
                    WriteWebReponseStatus(code);
                    return null;
                }
                CopyFileOperator copier = new CopyFileOperator(twoPathParams);
                if (!copier.IsSourceExist)
                {
                    WriteWebReponseStatus(ErrorCode.NotFound);
                    return null;
                }
                if (copier.IsTargetExist)
                {
                    WriteWebReponseStatus(ErrorCode.AlreadyExists);
                    return null;
                }
                MetadataInfo metaData = null;
                if (copier.PerformOperation())
                {
                    metaData = GetMetadata(twoPathParams.DeviceID, twoPathParams.ToPath, false);
                    LogHelper.WriteLine("CopyFileApi complete");
                    return metaData;
                }
                else
                {
                    LogHelper.WriteLine("CopyFileApi failed");
                    WriteWebReponseStatus(ErrorCode.WriteAccessDeny);
                }
                return null;
            }
            catch (Exception)
            {
                WriteWebReponseStatus(ErrorCode.WriteAccessDeny);
                return null;
            }
        }

        /// <summary>
        /// Mirrors CopyFileApi with MoveFileOperator: the same checks in the same order, then
        /// metadata of the destination, which is the only place the item remains after a successful
        /// move.
        /// </summary>
        public MetadataInfo MoveFileApi(Stream requestStream)
        {
            LogHelper.WriteLine("MoveFileApi");
            if (!this.IsServiceAvailable())
            {
                return null;
            }
            try
            {
                TwoPathOpParams twoPathParams = new TwoPathOpParams(FileServiceInfo.BasePath, QueryParameters, requestStream);
                ErrorCode code = twoPathParams.CheckValid();
                if (code != ErrorCode.OK)
                {
                    WriteWebReponseStatus(code);
                    return null;
                }
                MoveFileOperator mover = new MoveFileOperator(twoPathParams);
                if (!mover.IsSourceExist)
                {
                    WriteWebReponseStatus(ErrorCode.NotFound);
                    return null;
                }
                if (mover.IsTargetExist)
                {
                    WriteWebReponseStatus(ErrorCode.AlreadyExists);
                    return null;
                }
                MetadataInfo metaData = null;
                if (mover.PerformOperation())
                {
                    metaData = GetMetadata(twoPathParams.DeviceID, twoPathParams.ToPath, false);
                    LogHelper.WriteLine("MoveFileApi complete");
                    return metaData;
                }
                else
                {
                    LogHelper.WriteLine("MoveFileApi failed");
                    WriteWebReponseStatus(ErrorCode.WriteAccessDeny);
                }
                return null;
            }
            catch (Exception)
            {
                WriteWebReponseStatus(ErrorCode.WriteAccessDeny);
                return null;
            }
        }

        /// <summary>
        /// Metadata is read before the delete because GetMetadata returns null once the item is
        /// gone, so the response describes what was removed. CanPerform false answers
        /// InvalidParams. After an exception the status is WriteAccessDeny, and the metadata is
        /// still returned if it had been read before the failure.
        /// </summary>
        public MetadataInfo DeleteFileApi(Stream requestStream)
        {
            LogHelper.WriteLine("DeleteFileApi");
            if (!this.IsServiceAvailable())
            {
                return null;
            }
            MetadataInfo metaData = null;
            try
            {
                OnePathOpParams deleteParams = new OnePathOpParams(FileServiceInfo.BasePath, QueryParameters, requestStream);
                ErrorCode code = deleteParams.CheckValid();
                if (code != ErrorCode.OK)
                {
                    WriteWebReponseStatus(code);
                    return null;
                }
                DeleteFileOperator deleter = new DeleteFileOperator(deleteParams);
                // Path.Combine with a single element returns it unchanged; the value is only
                // logged.
                LogHelper.WriteLine("DeleteFileApi file path: {0}", Path.Combine(new string[] { deleter.DeletingFullPath }));
                if (deleter.CanPerform)
                {
                    LogHelper.WriteLine("CanPerform");
                    metaData = GetMetadata(deleteParams.DeviceID, deleteParams.WorkingPath, false);
                    deleter.PerformOperation();
                }
                else
                {
                    WriteWebReponseStatus(ErrorCode.InvalidParams);
                }
            }
            catch (Exception)
            {
                WriteWebReponseStatus(ErrorCode.WriteAccessDeny);
            }
            LogHelper.WriteLine("DeleteFileApi complete");
            return metaData;
        }

        /// <summary>
        /// Creates one folder and returns its metadata. CanPerform false answers InvalidParams; a
        /// false result from PerformOperation returns null without writing any status.
        /// </summary>
        public MetadataInfo CreateFolderApi(Stream requestStream)
        {
            LogHelper.WriteLine("CreateFolderApi  ");
            if (!this.IsServiceAvailable())
            {
                return null;
            }
            try
            {
                OnePathOpParams createFolderParams = new OnePathOpParams(FileServiceInfo.BasePath, QueryParameters, requestStream);
                ErrorCode code = createFolderParams.CheckValid();
                if (code != ErrorCode.OK)
                {
                    WriteWebReponseStatus(code);
                    return null;
                }
                CreateFolderOperator creator = new CreateFolderOperator(createFolderParams);
                if (creator.CanPerform)
                {
                    if (creator.PerformOperation())
                    {
                        MetadataInfo metaData = GetMetadata(createFolderParams.DeviceID, createFolderParams.WorkingPath, false);
                        LogHelper.WriteLine("CreateFolderApi complete");
                        return metaData;
                    }
                    else
                    {
                        LogHelper.WriteLine("CreateFolderApi failed");
                    }
                    return null;
                }
                else
                {
                    WriteWebReponseStatus(ErrorCode.InvalidParams);
                    return null;
                }
            }
            catch (Exception)
            {
                WriteWebReponseStatus(ErrorCode.WriteAccessDeny);
                return null;
            }
        }

        /// <summary>
        /// Both paths go through Path.GetFullPath, which resolves ".." segments and makes relative
        /// paths absolute against the current directory; an empty base means the current directory.
        /// The root gets exactly one trailing separator, so the base itself and sibling prefixes
        /// fail. Example with base C:\data: C:\data\a passes, C:\data\a\..\..\x becomes C:\x and
        /// fails, C:\database\f fails, and C:\data fails. The comparison is ordinal and ignores
        /// case.
        /// </summary>
        internal static bool IsPathUnderBase(string basePath, string filePath)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(filePath);
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Failures while writing the status are swallowed so a handler never aborts because the
        /// response could not be updated; only DownloadApi passes a description.
        /// </summary>
        private void WriteWebReponseStatus(ErrorCode code, string description = null)
        {
            try
            {
                LogHelper.WriteLine("WriteWebReponseStatus {0}  ", code);
                ErrorCodeHelper.Instance.WriteWebResponse(this.OutgoingResponse, code, description);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Turns a client path into metadata for a file or folder below BasePath. An empty path
        /// means BasePath itself. Otherwise the base is lower-cased, its last segment is taken as
        /// the device folder name, leading slashes are stripped, '/' becomes '\', the path is
        /// lower-cased and a leading device-folder segment is removed. Example: base C:\B\Phone1
        /// and "/Phone1/DCIM/a.jpg" give dcim\a.jpg and real path c:\b\phone1\dcim\a.jpg. The
        /// returned RelativePath and RealPath are therefore lower-cased. Missing items, paths
        /// outside the base and any exception all yield null.
        /// </summary>
        private MetadataInfo GetMetadata(string device_id, string relativePath, bool willListContent)
        {
            string realPath = string.Empty;
            try
            {
                LogHelper.WriteLine("GetMetadata device_id:{0} | relativePath:{1} | list:{2}",
                    device_id,
                    relativePath,
                    willListContent);
                if (string.IsNullOrEmpty(relativePath))
                {
                    realPath = FileServiceInfo.BasePath;
                }
                else
                {
                    string basePath = FileServiceInfo.BasePath.ToLower();
                    string deviceId = Path.GetFileName(basePath);
                    //Remove the slash prefix
                    relativePath = relativePath.TrimStart(new char[] { '/' });
                    //Convert the '/' to '\' and lowcase relative path
                    relativePath = relativePath.Replace("/", "\\").ToLower();
                    if (relativePath.StartsWith(deviceId, StringComparison.CurrentCultureIgnoreCase))
                    {
                        relativePath = relativePath.Replace(deviceId + "\\", string.Empty);                        
                    }
                    realPath = Path.Combine(new string[] { basePath, relativePath });
                    // The second comparison admits the base folder itself, which IsPathUnderBase
                    // alone would refuse.
                    if (!IsPathUnderBase(basePath, realPath)
                        && !string.Equals(Path.GetFullPath(realPath).TrimEnd(Path.DirectorySeparatorChar), Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
                    {
                        return null;
                    }
                }
                MetadataInfo metaData = new MetadataInfo()
                {
                    DeviceID = device_id,
                    RelativePath = relativePath,
                    RealPath = realPath
                };
                LogHelper.WriteLine("GetMetadata path:{0} ", realPath);
                // Folders carry only the modified time and, when asked, a one-level listing; files
                // also carry their length, stored in both FileSize and SizeNumber.
                if (Directory.Exists(realPath))
                {
                    metaData.IsDir = true;
                    DirectoryInfo info = new DirectoryInfo(realPath);
                    metaData.ModifiedTime = info.LastWriteTimeUtc.ToString(Constant.TimeStringFormat);
                    if (willListContent)
                    {
                        metaData.Contents = GetContent(metaData);
                    }
                    return metaData;
                }
                else if (File.Exists(realPath))
                {
                    metaData.IsDir = false;
                    FileInfo info = new FileInfo(realPath);
                    metaData.FileSize = info.Length;
                    metaData.SizeNumber = info.Length;
                    metaData.ModifiedTime = info.LastWriteTimeUtc.ToString(Constant.TimeStringFormat);
                    return metaData;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Lists a folder one level deep: subfolders first, then files, each described by
        /// GetMetadata with listing turned off, so the listing does not recurse. Child paths join
        /// the folder's RelativePath with the item name and are normalised again by GetMetadata. An
        /// item that GetMetadata cannot describe stays in the array as a null entry, and any
        /// exception returns null for the whole listing.
        /// </summary>
        private MetadataInfo[] GetContent(MetadataInfo folder)
        {
            try
            {
                if (!folder.IsDir)
                {
                    return null;
                }
                DirectoryInfo directoryInfo = new DirectoryInfo(folder.RealPath);
                string path = folder.RelativePath == null ? "" : folder.RelativePath;
                var directoryList = from item in directoryInfo.GetDirectories()
                                    select this.GetMetadata(folder.DeviceID, Path.Combine(path, item.Name), false);
                var fileList = from item in directoryInfo.GetFiles()
                               select this.GetMetadata(folder.DeviceID, Path.Combine(path, item.Name), false);
                var folderContents = directoryList.Concat(fileList);
                return folderContents.ToArray<MetadataInfo>();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Gate for the file handlers, which write their own status and return null when it fails.
        /// It requires a non-blank static target path first (BasePathNotSet otherwise) and then
        /// refuses with Busy while the PC is moving a backup; an exception answers Unknown.
        /// </summary>
        private bool IsServiceAvailable()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(ServiceInfo.GetTargetPath()))
                {
                    WriteWebReponseStatus(ErrorCode.BasePathNotSet);
                    return false;
                }
                if (WifiStatus.Instance.IsPCMovingBackup)
                {
                    WriteWebReponseStatus(ErrorCode.Busy);
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                WriteWebReponseStatus(ErrorCode.Unknown);
                return false;
            }
        }

        /// <summary>
        /// Free space on the target path's volume must be strictly greater than three chunk sizes;
        /// with a MaxChunkSize of 4 MiB that means more than 12 MiB. An exception while measuring
        /// counts as not enough space.
        /// </summary>
        private bool IsTargetSpaceEnough()
        {
            try
            {
                long freeSpace = TargetInfo.GetAvailableFreeSpace(ServiceInfo.GetTargetPath());
                if (freeSpace > FileServiceInfo.MaxChunkSize * 3)
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        #region IDisposable Implementation

        /// <summary>
        /// Same effect as Dispose.
        /// </summary>
        public void Close()
        {
            this.Dispose();
        }

        /// <summary>
        /// The finalizer is suppressed after explicit disposal because no cleanup remains to run.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Reaches Dispose(false) only when Dispose was never called.
        /// </summary>
        ~FileTransfer()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Only records that disposal happened; the class holds nothing else to release, and
        /// repeated calls do nothing further.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (!this.isDisposed)
            {
                this.isDisposed = true;
            }
        }

        #endregion
    }
}
