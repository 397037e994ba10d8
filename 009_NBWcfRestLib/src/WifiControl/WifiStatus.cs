/*
 * Keeps one shared record of Wi-Fi state: the connected devices with their activity state, the
 * requested plan id or serial number, and an overall plan status. Connect, disconnect and the
 * start/end notices for backup, restore and backup removal update a device list guarded by one
 * lock. They then raise static events outside that lock, and each handler receives the singleton
 * as sender. A plan or serial-number request resolves a target folder on a matching
 * DeviceManager.DasList entry. Every outcome sets Status; failures also clear the serial through
 * ServiceInfo, and success records the path and serial.
 */
using System;
using System.Collections.Generic;
using NBWcfRestLib.Common;
using Dalvetia.Dashboard.NordeRix;
using NBWcfRestLib.Files;
using System.IO;
using Dalvetia.Dashboard.DateModel;
using System.Threading;
using System.Linq;
using LogHelper = NBWcfRestLib.Common.LogHelper;

namespace NBWcfRestLib.WifiControl
{
    public class WifiStatus
    {
        /// <summary>
        /// Created once by the static initializer, and the private constructor prevents other
        /// instances. This is why writes to WifiStatus.Instance.Status in the lookups below reach
        /// this same object.
        /// </summary>
        private static readonly WifiStatus instance = new WifiStatus();

        //one instance 
        private WifiStatus()
        {
        }

        /// <summary>
        /// Gets instance of the current class
        /// </summary>
        public static WifiStatus Instance
        {
            get
            {
                return WifiStatus.instance;
            }
        }

        /// <summary>
        /// wifi connection info string
        /// </summary>
        public string ConnectionInfoString
        {
            get;
            set;
        }

        /// <summary>
        /// wifi transfer if it is a restoring process 
        /// </summary>
        public bool IsPCMovingBackup
        {
            get;
            set;
        }

        /// <summary>
        /// Set true by every connect call and false by every disconnect call, regardless of how
        /// many devices remain in the list.
        /// </summary>
        public bool IsDeviceConnected
        {
            get;
            set;
        }

        /// <summary>
        /// Guards every read and write of _connectedDevices in this class.
        /// </summary>
        private object _lockDevicesInfo = new object();

        /// <summary>
        /// Starts as NotStart. Within this class, only the two target-path lookups change it.
        /// </summary>
        private WifiPlanStatus _status = WifiPlanStatus.NotStart;

        /// <summary>
        /// get and set the wifi plan status
        /// </summary>
        public WifiPlanStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }

        /// <summary>
        /// Gets or sets current requested plan ID
        /// </summary>
        public string CurrentRequestPlanID { get; set; }

        /// <summary>
        /// Gets or sets current requested serial number
        /// </summary>
        public string CurrentRequestSerialNumber { get; set; }

        /// <summary>
        /// Gets or sets current running  deviceID
        /// </summary>
        public string CurrentRunningDeviceID { get; set; }

        /// <summary>
        /// Gets current running NBWhitelabel account
        /// </summary>
        public string CurrentRunningAccount
        {
            // Read from TokenHelper on every access rather than stored.
            get
            {
                return TokenHelper.GetAccountEmail();
            }
        }

        /// <summary>
        /// define wifi connection info changed
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="ev">event info</param>
        public delegate void WifiConnectionInfoChangeEventHandle(object sender, WifiConnectionInfoEventArgs ev);

        /// <summary>
        /// The events are static while the state lives on the instance, so a subscriber attaches
        /// once for the whole process.
        /// </summary>
        public static event WifiConnectionInfoChangeEventHandle WifiConnectionInfoChangeAction;

        public delegate void WifiDeviceConnectedEventHandler(object sender, WifiDeviceEventArgs ev);

        /// <summary>
        /// define action connected event
        /// </summary>
        public static event WifiDeviceConnectedEventHandler WifiDeviceConnectedAction;

        /// <summary>
        /// define device state changed
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="ev">event info</param>
        public delegate void WifiDeviceDisconnectedEventHandler(object sender, WifiDeviceEventArgs ev);

        /// <summary>
        /// define action disconnected event
        /// </summary>
        public static event WifiDeviceDisconnectedEventHandler WifiDeviceDisconnectedAction;

        /// <summary>
        /// define device state changed
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="ev">event info</param>
        public delegate void WifiOperationStartedEventHandler(object sender, WifiDeviceEventArgs ev);

        /// <summary>
        /// define action backup started event
        /// </summary>
        public static event WifiOperationStartedEventHandler WifiOperationStartedAction;

        /// <summary>
        /// define device state changed
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="ev">event info</param>
        public delegate void WifiOperationEndedEventHandler(object sender, WifiDeviceEventArgs ev);

        /// <summary>
        /// define action backup ended event
        /// </summary>
        public static event WifiOperationEndedEventHandler WifiOperationEndedAction;


        /// <summary>
        /// define Wifi plan changed
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="ev">event info</param>
        public delegate void WifiPlanOperationEventHandler(object sender, WifiPlanEventArgs ev);

        /// <summary>
        /// define action Wifi plan event
        /// </summary>
        public static event WifiPlanOperationEventHandler WifiPlanOperatinAction;

        /// <summary>
        /// define target path changed
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="ev">event info</param>
        public delegate void TargetPathOperationEventHandler(object sender, TargetPathEventArgs ev);

        /// <summary>
        /// define action target path event
        /// </summary>
        public static event TargetPathOperationEventHandler TargetPathOperatinAction;

        /// <summary>
        /// Runs DeviceManager.ReplaceAllWifiInfo on a new thread and returns without waiting.
        /// Nothing happens when TokenHelper reports no login.
        /// </summary>
        public void OnWifiConnectionInfoModified()
        {
            if (TokenHelper.IsLogin())
            {
                Thread syncThread = new Thread(new ThreadStart(DeviceManager.ReplaceAllWifiInfo));
                syncThread.Start();
            }
         }

        public void OnDeviceConnected(string deviceId, string deviceModelName)
        {
            bool isPCMDeviceConnect = false;
            // The existence check and the add share one lock, so two concurrent calls for the same
            // id and model add only one entry.
            lock (_lockDevicesInfo)
            {
                if (false == CheckDeviceConnected(deviceId, deviceModelName))
                {
                    isPCMDeviceConnect = true;
                    _connectedDevices.Add(new WifiDeviceInformation()
                    {
                        Id = deviceId,
                        ModelName = deviceModelName,
                        DeviceState = WifiDeviceState.StateIsConnnected,
                    });
                }
            }
            // Set even when the pair was already in the list.
            IsDeviceConnected = true;
            // Fires only for a newly added pair, and runs after the lock is released so handlers
            // do not hold up other callers of the device list.
            if (isPCMDeviceConnect && null != WifiDeviceConnectedAction)
            {
                // report event status
                WifiDeviceConnectedAction.Invoke(this, new WifiDeviceEventArgs(deviceId, deviceModelName));
            }
        }

        public void OnWiFiPlanArrived(string wifiPlan)
        {
            LogHelper.WriteLine("OnWiFiPlanArrived {0}", wifiPlan);
            LogHelper.WriteLine("WifiPlanOperatinAction !=null  {0}", WifiPlanOperatinAction != null);
            // The plan id is stored before resolution, so it stays set even when resolution fails.
            CurrentRequestPlanID = wifiPlan;
            findBackupTargetPath(wifiPlan);
        }

        public void OnTargetPathRequest(string serialNumber)
        {
            LogHelper.WriteLine("OnTargetPathArrived {0}", serialNumber);
            LogHelper.WriteLine("TargetPathOperatinAction !=null  {0}", TargetPathOperatinAction != null);
            // The serial is stored only after resolution, so during the lookup
            // CurrentRequestSerialNumber still holds the previous request.
            findRestoreTargetPath(serialNumber);
            CurrentRequestSerialNumber = serialNumber;           
        }

        public void OnDeviceDisconnected(string deviceId, string deviceModelName)
        {
            lock (_lockDevicesInfo)
            {
                // Removes only the first matching entry. When nothing matches the list is
                // unchanged, yet the flag below is still cleared and the event is still raised.
                for (int i = 0; i < _connectedDevices.Count; i++)
                {
                    if (deviceId == _connectedDevices[i].Id
                        && deviceModelName == _connectedDevices[i].ModelName)
                    {
                        _connectedDevices.RemoveAt(i);
                        break;
                    }
                }
            }
            IsDeviceConnected = false;
            if (null != WifiDeviceDisconnectedAction)
            {
                // report event status
                WifiDeviceDisconnectedAction.Invoke(this, new WifiDeviceEventArgs(deviceId, deviceModelName));
            }
        }

        public void OnBackupStarted(string deviceId, string deviceModelName)
        {
            // SetDeviceState registers an unknown pair first. A start notice for a device never
            // announced as connected therefore raises the connected event before the started
            // event.
            SetDeviceState(deviceId, deviceModelName, WifiDeviceState.StateIsBackingUp);
            if (null != WifiOperationStartedAction)
            {
                // report event status
                WifiOperationStartedAction.Invoke(this, new WifiDeviceEventArgs(deviceId, deviceModelName, WifiDeviceOperationType.OperationBackup));
            }
        }

        public void OnBackupEnded(string deviceId, string deviceModelName)
        {
            // Ending any operation returns the device to StateIsConnnected rather than removing it
            // from the list.
            SetDeviceState(deviceId, deviceModelName, WifiDeviceState.StateIsConnnected);
            if (null != WifiOperationEndedAction)
            {
                // report event status
                WifiOperationEndedAction.Invoke(this, new WifiDeviceEventArgs(deviceId, deviceModelName, WifiDeviceOperationType.OperationBackup));
            }
        }

        public void OnRestoreStarted(string deviceId, string deviceModelName)
        {
            SetDeviceState(deviceId, deviceModelName, WifiDeviceState.StateIsRestoring);
            if (null != WifiOperationStartedAction)
            {
                // report event status
                WifiOperationStartedAction.Invoke(this, new WifiDeviceEventArgs(deviceId, deviceModelName, WifiDeviceOperationType.OperationRestore));
            }
        }

        public void OnRestoreEnded(string deviceId, string deviceModelName)
        {
            SetDeviceState(deviceId, deviceModelName, WifiDeviceState.StateIsConnnected);
            if (null != WifiOperationEndedAction)
            {
                // report event status
                WifiOperationEndedAction.Invoke(this, new WifiDeviceEventArgs(deviceId, deviceModelName, WifiDeviceOperationType.OperationRestore));
            }
        }

        public void OnRemoveBackupStarted(string deviceId, string deviceModelName)
        {
            // Backup removal reuses the shared started and ended events. Handlers tell it apart
            // from backup and restore only by the operation type in the event args.
            SetDeviceState(deviceId, deviceModelName, WifiDeviceState.StateIsRemoving);
            if (null != WifiOperationStartedAction)
            {
                // report event status
                WifiOperationStartedAction.Invoke(this, new WifiDeviceEventArgs(deviceId, deviceModelName, WifiDeviceOperationType.OperationRemoveBackup));
            }
        }

        public void OnRemoveBackupEnded(string deviceId, string deviceModelName)
        {
            SetDeviceState(deviceId, deviceModelName, WifiDeviceState.StateIsConnnected);
            if (null != WifiOperationEndedAction)
            {
                // report event status
                WifiOperationEndedAction.Invoke(this, new WifiDeviceEventArgs(deviceId, deviceModelName, WifiDeviceOperationType.OperationRemoveBackup));
            }
        }

        public List<WifiDeviceInformation> GetConnectedDevices()
        {
            List<WifiDeviceInformation> currentList = null;
            lock (_lockDevicesInfo)
            {
                currentList = _connectedDevices;
            }
            return currentList;
        }

        public WifiDeviceState GetDeviceState(string deviceId, string deviceModelName)
        {
            lock (_lockDevicesInfo)
            {
                for (int i = 0; i < _connectedDevices.Count; i++)
                {
                    if (deviceId == _connectedDevices[i].Id
                        && deviceModelName == _connectedDevices[i].ModelName)
                    {
                        return _connectedDevices[i].DeviceState;
                    }
                }
            }
            // A pair not in the list reports StateIsDisconnected, so removed devices and
            // never-seen devices look the same.
            return WifiDeviceState.StateIsDisconnected;
        }

        private void SetDeviceState(string deviceId, string deviceModelName, WifiDeviceState state)
        {           
            // Called before taking the lock, because OnDeviceConnected takes the lock itself and
            // may raise the connected event. If a disconnect removes the pair in between, the loop
            // below finds nothing and no state is set.
            OnDeviceConnected(deviceId, deviceModelName);
            lock (_lockDevicesInfo)
            {
                for (int i = 0; i < _connectedDevices.Count; i++)
                {
                    if (deviceId == _connectedDevices[i].Id
                        && deviceModelName == _connectedDevices[i].ModelName)
                    {
                        _connectedDevices[i].DeviceState = state;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Entries are matched on the id and model-name pair together. Within this class only
        /// OnDeviceConnected adds entries, and it skips pairs already present, so each pair appears
        /// at most once.
        /// </summary>
        private List<WifiDeviceInformation> _connectedDevices = new List<WifiDeviceInformation>();

        /// <summary>
        /// Reads the list without locking, so callers must already hold _lockDevicesInfo, as
        /// OnDeviceConnected does.
        /// </summary>
        private bool CheckDeviceConnected(string deviceId, string deviceModelName)
        {
            bool isPCMDeviceConnect = false;
            for (int i = 0; i < _connectedDevices.Count; i++)
            {
                if (deviceId == _connectedDevices[i].Id
                    && deviceModelName == _connectedDevices[i].ModelName)
                {
                    isPCMDeviceConnect = true;
                    break;
                }
            }
            return isPCMDeviceConnect;
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure wins. No account email gives NotLogin,
        /// a null or empty DasList gives DeviceUnavailable, an expired token gives NotLogin, a
        /// missing plan or blank target gives Error, and no entry with the target serial gives
        /// DeviceUnavailable. Each failure first passes string.Empty to
        /// ServiceInfo.SetDasSerialNum.
        /// </summary>
        private void findBackupTargetPath(string planInfo)
        {
            string account = TokenHelper.GetAccountEmail();
            if (string.IsNullOrEmpty(account))
            {
                LogHelper.WriteLine("dalvetia account is null");
                ServiceInfo.SetDasSerialNum(string.Empty);
                WifiStatus.Instance.Status = WifiPlanStatus.NotLogin;
                return;
            }            

            if (null == DeviceManager.DasList || DeviceManager.DasList.Count == 0)
            {
                LogHelper.WriteLine("dalvetia Das is null");
                ServiceInfo.SetDasSerialNum(string.Empty);
                WifiStatus.Instance.Status = WifiPlanStatus.DeviceUnavailable;
                return;
            }

            bool tokenExpired = false;
            // Testing tokenExpired before plan means an expired token reports NotLogin whatever
            // plan holds.
            MobileBackupPlanWrapper plan = SessionHelper.Instance.GetPlanByPlanIDInfo(planInfo, out tokenExpired);
            if (tokenExpired)
            {
                LogHelper.WriteLine("dalvetia token expired");
                ServiceInfo.SetDasSerialNum(string.Empty);
                WifiStatus.Instance.Status = WifiPlanStatus.NotLogin;
                return;
            }            

            if (null == plan || string.IsNullOrEmpty(plan.target))
            {
                LogHelper.WriteLine("dalvetia plan is null ");
                ServiceInfo.SetDasSerialNum(string.Empty);
                WifiStatus.Instance.Status = WifiPlanStatus.Error;
                return;
            }

            string targetDASSerialNumber = plan.target;

            // The plan's target is matched to SerialNumber ignoring case under the current
            // culture, and the first match is used.
            DeviceDetail device = DeviceManager.DasList.FirstOrDefault(o => string.Equals(o.SerialNumber, targetDASSerialNumber, StringComparison.CurrentCultureIgnoreCase));
            if (null == device)
            {
                LogHelper.WriteLine("can't find correct DAS ");
                ServiceInfo.SetDasSerialNum(string.Empty);
                WifiStatus.Instance.Status = WifiPlanStatus.DeviceUnavailable;
                return;
            }
            
            // PartitionLetters is split on spaces with blank entries dropped, so "E  F " becomes
            // the list E, F. FindTarget receives the plan source, these letters, the account and
            // the plan's save folder name.
            string targetPath = DownloadPathHelper.FindTarget(plan.source, device.PartitionLetters.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList(), account, plan.planInfo.SaveFolderName);

            // A returned path counts only if that directory exists right now, and a null result
            // also fails this test. Success stores the path with the serial and sets Ready.
            if (Directory.Exists(targetPath))
            {
                LogHelper.WriteLine("find correct target path ");
                ServiceInfo.SetTargetPath(targetPath, targetDASSerialNumber);
                WifiStatus.Instance.Status = WifiPlanStatus.Ready;
            }
            else 
            {
                LogHelper.WriteLine("can't find correct target path ");
                ServiceInfo.SetDasSerialNum(string.Empty);
                WifiStatus.Instance.Status = WifiPlanStatus.DeviceUnavailable;
            }        
        }

        /// <summary>
        /// Restore resolution has no account, token or plan step. It matches serialNumber against
        /// DasList the same way, passes only the split partition letters to FindTarget, and ends in
        /// Ready or DeviceUnavailable.
        /// </summary>
        private void findRestoreTargetPath(string serialNumber)
        {
            DeviceDetail device = DeviceManager.DasList.FirstOrDefault(o => string.Equals(o.SerialNumber, serialNumber, StringComparison.CurrentCultureIgnoreCase));
            if (null == device)
            {
                LogHelper.WriteLine("can't find correct DAS for restore");
                ServiceInfo.SetDasSerialNum(string.Empty);
                WifiStatus.Instance.Status = WifiPlanStatus.DeviceUnavailable;
                return;
            }

            string targetPath = DownloadPathHelper.FindTarget(device.PartitionLetters.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList());

            if (Directory.Exists(targetPath))
            {
                LogHelper.WriteLine("find correct target path for restore"); 
                ServiceInfo.SetTargetPath(targetPath, serialNumber);
                WifiStatus.Instance.Status = WifiPlanStatus.Ready;
            }
            else 
            {
                LogHelper.WriteLine("can't find correct target path for restore");
                ServiceInfo.SetDasSerialNum(string.Empty);
                WifiStatus.Instance.Status = WifiPlanStatus.DeviceUnavailable;
            }        
        }
    }
}
