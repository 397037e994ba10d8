using System;
using Ellemex.BackItUp.Models;

namespace Dalvetia.Dashboard.DeviceSettings
{
    /// <summary>
    /// The manage panel of a cloud drive in the device settings: a cloud drive has no LEDs, power,
    /// drive test or thumbnails to manage, so it only shows its message.
    /// </summary>
    public class CloudMessageData : ModelBase, IManagePanelData
    {
        /// <summary>
        /// The IManagePanelData members below are not supported by this panel and throw.
        /// </summary>
        public void ClickTestFaildInfo()
        {
            throw new NotSupportedException();
        }

        public void DriveTest(bool bFromInit)
        {
            throw new NotSupportedException();
        }

        public void GetThumbnails(bool bFromInit)
        {
            throw new NotSupportedException();
        }

        public void ResetPowerState()
        {
            throw new NotSupportedException();
        }

        /// <summary>Whether the panel shows the device's information.</summary>
        public bool IsDisplayInfo { get; set; }
    }
}
