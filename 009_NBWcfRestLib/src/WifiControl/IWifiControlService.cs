using System.ServiceModel;
using System.Collections.Generic;

namespace NBWcfRestLib.WifiControl
{
    /// <summary>
    /// Interface for communication between a application and a WiFi service.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IWifiServiceCallback))]
    public interface IWifiControlService
    {
        #region Common Operations

        /// <summary>
        /// Gets information about connection channel (ip: port) that any app should use.
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        string GetConnnectionString();

        [OperationContract]
        void SetTargetPath(string targetPath);

        /// <summary>
        /// set target path and das device sn
        /// </summary>
        /// <param name="targetPath">target path</param>
        /// <param name="dasSerialNum">das device sn</param>
        /// <param name="status">0: error 1:ready 2:not login 3:device unavailable</param>
        [OperationContract]
        void SetTargetPathAndSerialNum(string targetPath, string dasSerialNum, int status);
        
        [OperationContract]
        string GetTargetPath();

        [OperationContract]
        string GetDasSerialNum();

        /// <summary>
        /// Sets a shared flag on the singleton status that every session sees.
        /// </summary>
        [OperationContract]
        void StartMovingBackups();

        [OperationContract]
        void StopMovingBackups();

        #endregion


        #region Device-related operations

        /// <summary>
        /// Gets the list of all known devices.
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        List<WifiDeviceInformation> GetConnectedDevices();

        /// <summary>
        /// Gets the state (backup progress, restore progress, disconnected or connected without backups) of the device.
        /// </summary>
        /// <param name="deviceId">Id of device</param>
        /// <param name="deviceModelName">Model name of device.</param>
        /// <returns>The state.</returns>
        [OperationContract]
        WifiDeviceState GetDeviceState(string deviceId, string deviceModelName);
        #endregion


        /// <summary>
        /// Add port to  windows fire 
        /// </summary>
        [OperationContract]
        void AddServicePortToWinFireWall();

        //Dalvetia device authentication
        [OperationContract]
        void SetDalvetiaToken(string token, string dalvetiaServiceAddress, string accountEmail, string timeout);

        [OperationContract]
        void ClearDalvetiaToken();

        [OperationContract]
        void SetDeviceXml(string deviceXMLpath);
    }
}
