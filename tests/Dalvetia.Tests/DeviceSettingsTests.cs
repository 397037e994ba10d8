using System.IO;
using System.Linq;
using Dalvetia.Dashboard.DASServiceWrapper;
using Dalvetia.Dashboard.DASServiceWrapper.DEVIFService;
using Dalvetia.Dashboard.DependencyInjection;
using Xunit;

namespace Dalvetia.Tests
{
    /// <summary>
    /// The DAS Manage panel's calls (DasManagePanelData), through the wrapper that it resolves
    /// from the container, against the DAS service. The panel itself holds WPF types, which Mono
    /// can't load, so the test makes its calls in its order.
    /// </summary>
    [Collection("DAS service")]
    public class DeviceSettingsTests : IClassFixture<DasServiceFixture>
    {
        [Fact]
        public void DasManagePanel_PowerReset_AppliesTheDevicesDefaultTimer()
        {
            IDEVIFServiceWrapper devif = Container.Instance.Resolve<IDEVIFServiceWrapper>();
            string deviceId = Directory.GetDirectories("/sys/block").Where(folder => Directory.Exists(Path.Combine(folder, "device"))).Select(folder => "/dev/" + Path.GetFileName(folder)).First();
            Assert.True(devif.SetSelected(deviceId));
            Assert.True(devif.SetPowerState(DiskPowerState.TwoHours));

            // ResetPowerState: the device's default, then the list's choice of it.
            Assert.True(devif.SetPowerState(devif.GetSelectedDevicePowerSettings(true)));

            Assert.Equal(DiskPowerState.ThirtyMinutes, devif.GetSelectedDevicePowerSettings(false));
            Assert.Equal(DiskPowerState.ThirtyMinutes, devif.GetPowerState(deviceId, false));
        }
    }
}
