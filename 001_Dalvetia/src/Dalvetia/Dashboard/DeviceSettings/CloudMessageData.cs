using System;
using Ellemex.BackItUp.Models;

namespace Dalvetia.Dashboard.DeviceSettings
{
    /// <summary>
    /// The Manage panel of a cloud storage. A cloud has no drive test, thumbnails nor power
    /// setting: those members throw, as the NAS panel's do.
    /// </summary>
    public class CloudMessageData : ModelBase, IManagePanelData
    {
        /// <summary>Whether the page opens on its Info tab.</summary>
        public bool IsDisplayInfo { get; set; }

        /// <summary>Not supported by a cloud.</summary>
        public void ClickTestFaildInfo()
        {
            throw new NotSupportedException();
        }

        /// <summary>Not supported by a cloud.</summary>
        public void DriveTest(bool bFromInit)
        {
            throw new NotSupportedException();
        }

        /// <summary>Not supported by a cloud.</summary>
        public void GetThumbnails(bool bFromInit)
        {
            throw new NotSupportedException();
        }

        /// <summary>Not supported by a cloud.</summary>
        public void ResetPowerState()
        {
            throw new NotSupportedException();
        }
    }
}
