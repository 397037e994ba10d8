using System;
using System.IO;
using System.ServiceModel;
using Dalvetia.Dashboard.DalvetiaWifiService;
using Dalvetia.Dashboard.Resource;
using UserDataCollection.HttpHelper;
using Utilities;
using Utilities.Log;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// The dashboard's side of the Wi-Fi backup service: a client of its control channel
    /// (WifiControlService, duplex, the config's endpoint NetTcpBinding_IWifiControlService) that
    /// hands the service the cloud account and the device table, and the callback that the
    /// service calls when a phone's plan arrives and a phone's transfer starts and ends.
    /// A call that fails (the service is not running, say) is logged, and the next call connects
    /// again.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class MobileWifiService : IWifiControlServiceCallback
    {
        /// <summary>The name of the control channel's endpoint in the config.</summary>
        public const string EndpointName = "NetTcpBinding_IWifiControlService";

        private static MobileWifiService instance;
        private readonly object clientLock = new object();
        private WifiControlServiceClient client;
        private string currentPlanID;

        private MobileWifiService()
        {
        }

        /// <summary>
        /// Raised when a phone's transfer starts (isWorking true) or ends.
        /// </summary>
        public event WifiBackupWorkStateChangeEventhandler WorkStateChanged;

        /// <summary>
        /// The dashboard's client of the Wi-Fi backup service.
        /// </summary>
        public static MobileWifiService Instance
        {
            get { return instance ?? (instance = new MobileWifiService()); }
        }

        /// <summary>
        /// Hands the service the signed-in cloud account, with which it reads the phone's plans and
        /// posts the Wi-Fi and DAS information; the timeout is the dashboard's.
        /// </summary>
        public void SetDalvetiaToken(string token, string dalvetiaServiceAddress, string accountEmail)
        {
            Call(service => service.SetDalvetiaToken(token, dalvetiaServiceAddress, accountEmail, Properties.Settings.Default.MobileHttpTimeout));
        }

        /// <summary>
        /// Tells the service that nobody is signed in any more.
        /// </summary>
        public void ClearDalvetiaToken()
        {
            Call(service => service.ClearDalvetiaToken());
        }

        /// <summary>
        /// Hands the service the path of the device catalog (devices.xml in the device folder),
        /// from which it names the DAS drives that it reports.
        /// </summary>
        public void SetDeviceXml()
        {
            string path = Path.Combine(UtilityFunctions.DeviceFolderPath, StringConstant.DasDevicesInfoFileName);
            Call(service => service.SetDeviceXml(path));
        }

        /// <summary>
        /// Tells the service that the phone's plan has no target, and why: 0 an error, 2 not
        /// signed in, 3 the drive is not attached.
        /// </summary>
        public void ClearDownloadPath(int status)
        {
            Call(service => service.SetTargetPathAndSerialNum(string.Empty, string.Empty, status));
        }

        /// <summary>
        /// Runs a call on the control channel, connecting first when there is no open channel.
        /// </summary>
        private void Call(Action<WifiControlServiceClient> call)
        {
            lock (clientLock)
            {
                try
                {
                    if (client == null || client.State != CommunicationState.Opened)
                    {
                        if (client != null)
                        {
                            client.Abort();
                        }
                        client = new WifiControlServiceClient(new InstanceContext(this), EndpointName);
                        client.Open();
                    }
                    call(client);
                }
                catch (Exception ex)
                {
                    Loger.WriteLine("MobileWifiService call failed: {0}", ex.Message);
                    if (client != null)
                    {
                        client.Abort();
                        client = null;
                    }
                }
            }
        }

        #region IWifiControlServiceCallback

        /// <summary>A phone came onto the service.</summary>
        public void WifiDeviceConnected(string deviceId, string deviceModelName)
        {
            Loger.WriteLine("MobileWifiService: {0} {1} connected", deviceModelName, deviceId);
        }

        /// <summary>A phone left the service.</summary>
        public void WifiDeviceDisconnected(string deviceId, string deviceModelName)
        {
            Loger.WriteLine("MobileWifiService: {0} {1} disconnected", deviceModelName, deviceId);
        }

        /// <summary>A phone's transfer started.</summary>
        public void WifiDeviceOperationStarted(string deviceId, string deviceModelName, WifiDeviceOperationType operationType)
        {
            OnWorkStateChanged(deviceId, true);
        }

        /// <summary>A phone's transfer ended.</summary>
        public void WifiDeviceOperationEnded(string deviceId, string deviceModelName, WifiDeviceOperationType operationType)
        {
            OnWorkStateChanged(deviceId, false);
        }

        /// <summary>The address that phones reach the service at changed.</summary>
        public void WifiConnectionInfoStringModified(string newConnectionInfoString)
        {
            Loger.WriteLine("MobileWifiService: the service is at {0}", newConnectionInfoString);
        }

        /// <summary>
        /// A phone sent its plan ({"planID": ..., "device_id": ...}): the plan is read from the
        /// cloud account and backed up (GetPlanByIdTask).
        /// </summary>
        public void WifiPlanArrived(string newPlanInfo)
        {
            try
            {
                currentPlanID = JsonHelper.DeSerialize<PlanIDInfo>(newPlanInfo).planID;
            }
            catch (Exception ex)
            {
                Loger.WriteLine("MobileWifiService: the plan {0} can't be read: {1}", newPlanInfo, ex.Message);
            }
            TaskQueueTable.Instance.GetTaskQueue("GetOnePlan").AddTask(new GetPlanByIdTask(newPlanInfo, true));
        }

        /// <summary>
        /// The service asks where a phone's files go on the DAS of that serial number: the folder
        /// that the cloud drives' downloads use there, or status 3 when the DAS is not attached.
        /// </summary>
        public void TargetPathRequested(string diskSerialNumber)
        {
            System.Collections.Generic.List<string> roots = MobileBackupToDASHelper.GetDiskRootPathsBySerialNumber(diskSerialNumber);
            if (roots == null || roots.Count == 0)
            {
                ClearDownloadPath(3);
                return;
            }
            string targetPath = DateModel.DownloadPathHelper.FindTarget(roots);
            Call(service => service.SetTargetPathAndSerialNum(targetPath, diskSerialNumber, 1));
        }

        #endregion

        private void OnWorkStateChanged(string deviceId, bool isWorking)
        {
            WifiBackupWorkStateChangeEventhandler handler = WorkStateChanged;
            if (handler != null)
            {
                handler(deviceId, currentPlanID, isWorking);
            }
        }
    }
}
