using System;

namespace NBWcfRestLib
{
    // NOTE: All the enumerators must be limited to Byte - 256 items max.

    /// <summary>
    /// Type of backup/restore/remove operation a device is carrying out.
    /// </summary>
    public enum WifiDeviceOperationType
    {
        OperationBackup,         // including initial backup
        OperationRestore,
        OperationRemoveBackup
    }

    /// <summary>
    /// Status of device as it see the service.
    /// </summary>
    public enum WifiDeviceState
    {
        StateIsBackingUp,        // including initial backup
        StateIsRestoring,
        StateIsMonitoring,
        StateIsConnnected,
        StateIsDisconnected,
        StateIsRemoving
    }
}

namespace NBWcfRestLib.WifiControl
{
    //backitup+
    public enum WifiPlanStatus{
        /// <summary>
        /// Numbering starts at 1, so the default value 0 is not a named status.
        /// </summary>
        NotStart = 1,
        Progress = 2,
		Error = 3,
		NotLogin = 4,
        Ready = 5, 
        DeviceUnavailable = 6,
    }
}
