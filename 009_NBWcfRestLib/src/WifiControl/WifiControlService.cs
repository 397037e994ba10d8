/*
 * Serves one Wi-Fi control client per WCF session: the constructor captures that client's callback
 * channel and subscribes to the static WifiStatus events, and each handler relays an event to the
 * client while tracing and swallowing any exception. Calls from the client read or change state
 * shared by all sessions, through WifiStatus.Instance, ServiceInfo, TokenHelper, DeviceManager and
 * the firewall helper. The subscriptions are removed when the callback channel reports Closed, and
 * the finalizer repeats that removal.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using NBWcfRestLib.Common;


namespace NBWcfRestLib.WifiControl
{
    /// <summary>
    /// service for wifi connects: app-to-backup
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class WifiControlService : IWifiControlService
    {
        /// <summary>
        /// Callback channel of this session's client, taken once in the constructor; every On*
        /// handler sends through it.
        /// </summary>
        IWifiServiceCallback _wifiServiceCallback;
        WifiStatus _wifiStatus = WifiStatus.Instance;

        /// <summary>
        /// Constructor. Be sure to call it on the main UI thread.
        /// </summary>
        public WifiControlService()
        {
            // OperationContext.Current exists only while WCF is dispatching a call, so the
            // instance must be created by WCF for a duplex session; elsewhere Current is null and
            // this line throws.
            _wifiServiceCallback = OperationContext.Current.GetCallbackChannel<IWifiServiceCallback>();
            // The events are static, so each subscription keeps this instance reachable from
            // WifiStatus until StopCallback removes it.
            WifiStatus.WifiDeviceConnectedAction += OnWifiDeviceConnected;
            WifiStatus.WifiDeviceDisconnectedAction += OnWifiDeviceDisconnected;
            WifiStatus.WifiOperationStartedAction += OnWifiDeviceOperationStarted;
            WifiStatus.WifiOperationEndedAction += OnWifiDeviceOperationEnded;
            WifiStatus.WifiPlanOperatinAction +=WifiStatus_WifiPlanOperatinAction;
            WifiStatus.TargetPathOperatinAction += WifiStatus_TargetPathOperatinAction;
            WifiStatus.WifiConnectionInfoChangeAction += OnWifiConnectionInfoStringChanged;

            // The callback proxy is also an ICommunicationObject; its Closed event is what
            // triggers unsubscribing when the client goes away.
            ICommunicationObject comObj = (ICommunicationObject)_wifiServiceCallback;
            comObj.Closing += EventService_Closing;
            comObj.Closed += EventService_Closed;
        }

        void WifiStatus_TargetPathOperatinAction(object sender, TargetPathEventArgs ev)
        {
            OnTargetPathRequest(sender, ev);
        }

        void WifiStatus_WifiPlanOperatinAction(object sender, WifiPlanEventArgs ev)
        {
            OnWifiPlanArrived(sender, ev);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~WifiControlService()
        {
            StopCallback();
        }

        /// <summary>
        /// Removes event handerls.
        /// </summary>
        private void StopCallback()
        {
            try
            {
                // Removing a handler that is not attached does nothing, so running this from both
                // Closed and the finalizer is harmless.
                WifiStatus.WifiDeviceConnectedAction -= OnWifiDeviceConnected;
                WifiStatus.WifiDeviceDisconnectedAction -= OnWifiDeviceDisconnected;
                WifiStatus.WifiOperationStartedAction -= OnWifiDeviceOperationStarted;
                WifiStatus.WifiOperationEndedAction -= OnWifiDeviceOperationEnded;
                WifiStatus.WifiPlanOperatinAction -= WifiStatus_WifiPlanOperatinAction;
                WifiStatus.TargetPathOperatinAction -= WifiStatus_TargetPathOperatinAction;
                WifiStatus.WifiConnectionInfoChangeAction -= OnWifiConnectionInfoStringChanged;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventService_Closing(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Removes event handerls.
        /// </summary>
        private void EventService_Closed(object sender, EventArgs e)
        {
            StopCallback();
        }

        private void OnTargetPathRequest(object sender, TargetPathEventArgs e)
        {
            // Each handler catches everything: an exception here, such as from a closed or faulted
            // channel, would otherwise stop the remaining subscribers of the multicast event and
            // reach the code that raised it.
            try
            {
                _wifiServiceCallback.TargetPathRequested(e.DiskSerialNumber);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        private void OnWifiPlanArrived(object sender, WifiPlanEventArgs e)
        {
            try
            {
                _wifiServiceCallback.WifiPlanArrived(e.PlanContent);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        private void OnWifiDeviceConnected(object sender, WifiDeviceEventArgs e)
        {
            try
            {
                _wifiServiceCallback.WifiDeviceConnected(e.DeviceId, e.DeviceModelName);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        private void OnWifiDeviceDisconnected(object sender, WifiDeviceEventArgs e)
        {
            try
            {
                _wifiServiceCallback.WifiDeviceDisconnected(e.DeviceId, e.DeviceModelName);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        private void OnWifiDeviceOperationStarted(object sender, WifiDeviceEventArgs e)
        {
            try
            {
                _wifiServiceCallback.WifiDeviceOperationStarted(e.DeviceId, e.DeviceModelName, e.OperationType);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        private void OnWifiDeviceOperationEnded(object sender, WifiDeviceEventArgs e)
        {
            try
            {
                _wifiServiceCallback.WifiDeviceOperationEnded(e.DeviceId, e.DeviceModelName, e.OperationType);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        private void OnWifiConnectionInfoStringChanged(object sender, WifiConnectionInfoEventArgs e)
        {
            try
            {
                _wifiServiceCallback.WifiConnectionInfoStringModified(e.ConnectionInfoString);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        ///  Gets information about connection channel (ip: port) that any WiFi device should use.
        /// </summary>
        /// <returns>Return information to any WiFi device.</returns>
        public string GetConnnectionString()
        {
            // Reads the shared singleton, so every session gets the same string.
            return WifiStatus.Instance.ConnectionInfoString;
        }

        public void SetTargetPath(string targetPath)
        {
            LogHelper.WriteLine("SetTargetPath {0}", targetPath);
            ServiceInfo.SetTargetPath(targetPath);
        }

        public void SetTargetPathAndSerialNum(string targetPath, string dasSerialNum, int status)
        {
            LogHelper.WriteLine("SetTargetPathAndSerialNum {0} {1} {2}", targetPath, dasSerialNum, status);
            // Only status 1 stores the path with the serial and marks Ready; 0, 2 and 3 clear the
            // serial without touching the path and set Error, NotLogin or DeviceUnavailable, and
            // any other number changes nothing. For example, status 2 with any path sets the
            // serial to an empty string and the status to NotLogin.
            if (status == 1)
            {
                ServiceInfo.SetTargetPath(targetPath, dasSerialNum);
                WifiStatus.Instance.Status = WifiPlanStatus.Ready;
            }
            else if (status == 0)
            {
                ServiceInfo.SetDasSerialNum(String.Empty);
                WifiStatus.Instance.Status = WifiPlanStatus.Error;
            }
            else if (status == 2)
            {
                ServiceInfo.SetDasSerialNum(String.Empty);
                WifiStatus.Instance.Status = WifiPlanStatus.NotLogin;
            }
            else if (status == 3)
            {
                ServiceInfo.SetDasSerialNum(String.Empty);
                WifiStatus.Instance.Status = WifiPlanStatus.DeviceUnavailable;
            }
        }

        public string GetDasSerialNum()
        {
            return ServiceInfo.GetDasSerialNum();
        }

        public string GetTargetPath()
        {
            return ServiceInfo.GetTargetPath();
        }

        public void StartMovingBackups()
        {
            // The flag lives on the shared singleton, so a Start from one session is seen by all
            // sessions and is undone by a Stop from any of them.
            WifiStatus.Instance.IsPCMovingBackup = true;
        }

        public void StopMovingBackups()
        {
            WifiStatus.Instance.IsPCMovingBackup = false;
        }

        /// <summary>
        /// Gets the list of all devices connected to this service.
        /// </summary>
        /// <returns></returns>
        public List<WifiDeviceInformation> GetConnectedDevices()
        {
            return WifiStatus.Instance.GetConnectedDevices();
        }

        /// <summary>
        /// Gets the state (backup progress, restore progress, disconnected or connected without transfers) of the device.
        /// </summary>
        /// <param name="deviceId">Id of device</param>
        /// <param name="deviceModelName">Model name of device.</param>
        /// <returns>The state.</returns>
        public WifiDeviceState GetDeviceState(string deviceId, string deviceModelName)
        {
            // Both device queries read the shared WifiStatus singleton, so every session sees the
            // same devices.
            return WifiStatus.Instance.GetDeviceState(deviceId, deviceModelName);
        }

        public void AddServicePortToWinFireWall()
        {
            try
            {
                // IsPortAdded starts true, so nothing is attempted until a
                // WindowsFirewallHelper.AddPort call has failed and recorded its port; a PortToAdd
                // of 0 is also skipped.
                if (!NBWcfRestLib.WindowsFirewallHelper.IsPortAdded && NBWcfRestLib.WindowsFirewallHelper.PortToAdd != 0)
                {
                    // Retries with the port that failed last, under the fixed rule name BiuHTTP
                    // and TCP.
                    WindowsFirewallHelper.AddPort("BiuHTTP", WindowsFirewallHelper.PortToAdd, FirewallProtocol.tcp);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        public void SetDalvetiaToken(string token, string dalvetiaServiceAddress, string accountEmail, string timeout)
        {
            // The log line records the address and email but not the token or the timeout.
            LogHelper.WriteLine("token {0} {1}", dalvetiaServiceAddress, accountEmail);
            // A missing token, address or email makes the call return silently; timeout is not
            // checked and is passed through as given.
            if (String.IsNullOrEmpty(token) || String.IsNullOrEmpty(dalvetiaServiceAddress) || String.IsNullOrEmpty(accountEmail))
            {
                return;
            }
            Dalvetia.Dashboard.NordeRix.TokenHelper.WriteToken(token, dalvetiaServiceAddress, accountEmail, timeout);
            // AddAllInfo starts on a new thread only after the token is written, so the client's
            // call returns before that work finishes, and that work sees the token already stored.
            System.Threading.Thread th = new System.Threading.Thread(Files.DeviceManager.AddAllInfo);
            th.Start();
        }

        public void ClearDalvetiaToken()
        {
            LogHelper.WriteLine("token clear");
            // Runs synchronously, unlike the AddAllInfo thread in SetDalvetiaToken, so device info
            // is gone before the token is cleared and before the call returns.
            Files.DeviceManager.RemoveAllInfo();
            Dalvetia.Dashboard.NordeRix.TokenHelper.ClearToken();
        }

        public void SetDeviceXml(string deviceXMLpath)
        {
            LogHelper.WriteLine("SetDeviceInfo {0}", deviceXMLpath);
            Dalvetia.Dashboard.NordeRix.TokenHelper.WriteDeviceXml(deviceXMLpath);
        }

    }
}
