using System.Diagnostics;
using System.Linq;
using Dalvetia.Dashboard.Devices;
using Ellemex.BackItUp.Models;

namespace Dalvetia.Dashboard.DeviceSettings
{
    /// <summary>
    /// The Info panel of a DAS: the device of the device list that the page shows, which the
    /// page's register, hide and default commands act on.
    /// </summary>
    public class DasInfoPanelData : ModelBase, IInfoPanelData
    {
        /// <summary>
        /// The panel of the device dsi; a null dsi leaves the panel empty.
        /// </summary>
        public DasInfoPanelData(DeviceSettingInfo dsi)
        {
            if (dsi == null)
            {
                return;
            }

            DeviceData = dsi;
            SerialNum = dsi.SerialNumber;
        }

        /// <summary>The device that the panel shows.</summary>
        public IDeviceData DeviceData { get; private set; }

        /// <summary>The device's serial number, which registration sends.</summary>
        public string SerialNum { get; private set; }

        /// <summary>
        /// Opens the device's first partition in the file browser; does nothing while the device
        /// has none.
        /// </summary>
        public void ExecExplorer()
        {
            string rootPath = DeviceData == null || DeviceData.PartitionsRootPath == null ? null : DeviceData.PartitionsRootPath.FirstOrDefault(path => !string.IsNullOrEmpty(path));
            if (rootPath != null)
            {
                Process.Start(rootPath);
            }
        }
    }
}
