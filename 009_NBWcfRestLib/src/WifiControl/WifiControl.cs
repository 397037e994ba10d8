/*
 * Event argument types for Wi-Fi notifications, each wrapping values fixed at construction behind
 * read-only properties. They carry a plan's content, a disk serial number, a device ID with model
 * name and operation type, or a connection-info string.
 */
using System;

namespace NBWcfRestLib.WifiControl
{
    /// <summary>
    /// The plan content is kept as given; a null value is not rejected.
    /// </summary>
    public class WifiPlanEventArgs : EventArgs
    {
        private readonly string _planContent;
        public WifiPlanEventArgs(string planContent)
        {
            _planContent = planContent;
        }
        public string PlanContent
        {
            get
            {
                return _planContent;
            }
        }
    }

    public class TargetPathEventArgs : EventArgs
    {
        /// <summary>
        /// Carries only a disk serial number; no path value is stored.
        /// </summary>
        private readonly string _diskSerialNumber;
        public TargetPathEventArgs(string serialNumber)
        {
            _diskSerialNumber = serialNumber;
        }

        public string DiskSerialNumber
        {
            get
            {
                return _diskSerialNumber;
            }
        }
    }
    public class WifiDeviceEventArgs : EventArgs
    {
        private readonly string _deviceId;
        private readonly string _deviceModelName;
        /// <summary>
        /// The readonly fields keep each instance unchanged once it is raised with an event.
        /// </summary>
        private readonly WifiDeviceOperationType _operationType;

        /// <summary>
        /// OperationType is not set here, so it keeps the default value of WifiDeviceOperationType.
        /// </summary>
        public WifiDeviceEventArgs(string deviceId, string deviceModelName)
        {
            _deviceId = deviceId;
            _deviceModelName = deviceModelName;
        }

        public WifiDeviceEventArgs(string deviceId, string deviceModelName, WifiDeviceOperationType operationType)
        {
            _deviceId = deviceId;
            _deviceModelName = deviceModelName;
            _operationType = operationType;
        }


        public string DeviceId
        {
            get
            {
                return _deviceId;
            }
        }

        public string DeviceModelName
        {
            get
            {
                return _deviceModelName;
            }
        }

        public WifiDeviceOperationType OperationType
        {
            get
            {
                return _operationType;
            }
        }
    }
    public class WifiConnectionInfoEventArgs : EventArgs
    {
        /// <summary>
        /// The string is passed through unchanged; its format is set by whoever raises the event.
        /// </summary>
        private readonly string _connectionInfoStr;

        public WifiConnectionInfoEventArgs(string connectionInfoStr)
        {
            _connectionInfoStr = connectionInfoStr;
        }

        public string ConnectionInfoString
        {
            get
            {
                return _connectionInfoStr;
            }
        }

    }
}
