/*
 * Declares the notifications the Wi-Fi service pushes to a connected client over the duplex
 * callback channel; WifiControlService forwards WifiStatus events to these calls.
 */
using System.ServiceModel;

namespace NBWcfRestLib.WifiControl
{
    /// <summary>
    /// Interface for communication between a WiFi service and an application.
    /// </summary>
    public interface IWifiServiceCallback
    {

        /// <summary>
        /// Every operation here is one-way, so the service does not wait for the client to handle
        /// it and gets no reply or fault back from the client's handler.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void WifiDeviceConnected(string deviceId, string deviceModelName);

        [OperationContract(IsOneWay = true)]
        void WifiDeviceDisconnected(string deviceId, string deviceModelName);

        [OperationContract(IsOneWay = true)]
        void WifiDeviceOperationStarted(string deviceId, string deviceModelName, WifiDeviceOperationType operationType);

        [OperationContract(IsOneWay = true)]
        void WifiDeviceOperationEnded(string deviceId, string deviceModelName, WifiDeviceOperationType operationType);

        [OperationContract(IsOneWay = true)]
        void WifiConnectionInfoStringModified(string newConnectionInfoString);

        [OperationContract(IsOneWay = true)]
        void WifiPlanArrived(string newPlanInfo);

        [OperationContract(IsOneWay = true)]
        void TargetPathRequested(string diskSerialNumber);
    }
}
