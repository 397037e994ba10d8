/*
 * Runs the disk service in process and checks it through the client wrappers that the container
 * hands out. A fixture starts one service for DasServiceTests by invoking its non-public OnStart
 * through reflection, and stops it with OnStop. The start/stop tests start a service of their own
 * instead, because they inspect its hosts or swap its disk folder. Both test classes share one
 * xUnit collection, so they never run at the same time, and two services never hold the same ports
 * at once. The expected disks are read from /sys/block.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using Dalvetia.Dashboard.CapacityLedService;
using Dalvetia.Dashboard.DASServiceWrapper;
using Dalvetia.Dashboard.DASServiceWrapper.DEVIFService;
using Dalvetia.Dashboard.DASWindowsService;
using Dalvetia.Dashboard.DependencyInjection;
using Dalvetia.Dashboard.DevMngService;
using Xunit;

namespace Dalvetia.Tests
{
    /// <summary>
    /// Starts the DAS service as mono-service does, through its own OnStart, and stops it after the
    /// tests; callers reach it through 005's wrappers from the container, as the programs do.
    /// </summary>
    public sealed class DasServiceFixture : IDisposable
    {
        public DasServiceFixture()
        {
            Service = Start();
            // xUnit builds this fixture before any DasServiceTests instance, so the container is
            // loaded by the time that class's field initializer resolves its wrapper.
            new AssemblyLoader().AutoLoad();
        }

        public DASWindowsService Service { get; private set; }

        public static DASWindowsService Start()
        {
            var service = new DASWindowsService();
            // OnStart takes a string array; it is wrapped as the single element of the argument
            // array so that Invoke passes it as one parameter.
            Call(service, "OnStart", new object[] { new string[0] });
            return service;
        }

        public static void Call(DASWindowsService service, string method, params object[] args)
        {
            // Only non-public instance methods are searched. A name that isn't found gives a null
            // method and a NullReferenceException, and any exception thrown by the method arrives
            // wrapped in a TargetInvocationException.
            typeof(DASWindowsService).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, args);
        }

        public void Dispose()
        {
            Call(Service, "OnStop");
        }
    }

    /// <summary>
    /// The class only carries the collection's name; test classes that share the name run one after
    /// another.
    /// </summary>
    [CollectionDefinition("DAS service")]
    public class DasServiceCollection
    {
    }

    /// <summary>
    /// Each test runs a service of its own, so nothing that the container holds sees its hosts.
    /// </summary>
    [Collection("DAS service")]
    public class DasServiceStartStopTests
    {
        [Fact]
        public void OnStart_OpensBothHostsOnTheConfigsEndpoints_AndOnStopClosesThem()
        {
            DASWindowsService service = DasServiceFixture.Start();
            // The hosts are captured before OnStop, because OnStop clears the service's field, as
            // the null check at the end shows.
            ServiceHost diskHost = service.diskEnumerationServiceHost;
            ServiceHost devifHost = service.devifServiceHost;
            try
            {
                Assert.Equal(CommunicationState.Opened, diskHost.State);
                // Each host must have exactly one endpoint, which Single enforces. Both listen on
                // loopback: port 8731 for disk enumeration and 8732 for the device interface.
                Assert.Equal("net.tcp://127.0.0.1:8731/DiskEnumerationService", diskHost.Description.Endpoints.Single().Address.Uri.ToString());
                Assert.Equal(CommunicationState.Opened, devifHost.State);
                Assert.Equal("net.tcp://127.0.0.1:8732/DEVIFService", devifHost.Description.Endpoints.Single().Address.Uri.ToString());
            }
            finally
            {
                // OnStop runs in finally so that a failed assertion does not leave the ports open
                // for the next test.
                DasServiceFixture.Call(service, "OnStop");
            }

            Assert.Equal(CommunicationState.Closed, diskHost.State);
            Assert.Equal(CommunicationState.Closed, devifHost.State);
            Assert.Null(service.diskEnumerationServiceHost);
        }

        [Fact]
        public void DiskEnumeration_TellsTheClientOfADiskThatComes_AndOfOneThatGoes()
        {
            // A fresh temporary folder takes the place of the block-device folder, so the test
            // decides which disks exist.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            AddDisk(folder, "sdx");
            string blockFolder = Win32DiskDrive.BlockFolder;
            // BlockFolder is static and is set before Start, so the service sees the fake disks
            // from its first scan; the old value is put back in finally for the other tests.
            Win32DiskDrive.BlockFolder = folder;
            DASWindowsService service = DasServiceFixture.Start();
            try
            {
                var added = new BlockingCollection<string>();
                var removed = new BlockingCollection<string>();
                var wrapper = new DiskEnumerationServiceWrapper();
                wrapper.RemovableDiskAdded += (sender, e) => added.Add(e.DasBasicPart.DeviceID);
                wrapper.RemovableDiskRemoved += (sender, e) => removed.Add(e.DasBasicPart.DeviceID);
                // The folder sdx is listed as /dev/sdx: the device ID is /dev/ followed by the
                // folder name.
                Assert.Equal("/dev/sdx", wrapper.GetAllExternalDas().Single().DeviceID);

                AddDisk(folder, "sdy");
                // One disk is added and one removed after the handlers are attached, so each event
                // has exactly one expected device.
                Directory.Delete(Path.Combine(folder, "sdx"), true);

                string deviceId;
                // The events arrive on other threads; the blocking collections hand them to the
                // test, which allows up to 15 seconds for each change to be noticed.
                Assert.True(added.TryTake(out deviceId, 15000));
                Assert.Equal("/dev/sdy", deviceId);
                Assert.True(removed.TryTake(out deviceId, 15000));
                Assert.Equal("/dev/sdx", deviceId);
            }
            finally
            {
                DasServiceFixture.Call(service, "OnStop");
                Win32DiskDrive.BlockFolder = blockFolder;
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// A folder counts as a disk when it has a device subfolder, the same filter machineDisks
        /// applies; the size file holds 2048, a nonzero size.
        /// </summary>
        private static void AddDisk(string folder, string name)
        {
            Directory.CreateDirectory(Path.Combine(folder, name, "device"));
            File.WriteAllText(Path.Combine(folder, name, "size"), "2048\n");
        }
    }

    [Collection("DAS service")]
    public class DasServiceTests : IClassFixture<DasServiceFixture>
    {
        /// <summary>
        /// xUnit builds a new instance of this class for each test, so the wrapper is resolved per
        /// test while the service itself stays shared.
        /// </summary>
        private readonly IDEVIFServiceWrapper devif = Container.Instance.Resolve<IDEVIFServiceWrapper>();

        /// <summary>
        /// The disks of this machine: the block devices with a device behind them.
        /// </summary>
        private readonly string[] machineDisks = Directory.GetDirectories("/sys/block").Where(folder => Directory.Exists(Path.Combine(folder, "device"))).Select(folder => "/dev/" + Path.GetFileName(folder)).OrderBy(id => id, StringComparer.Ordinal).ToArray();

        [Fact]
        public void DiskEnumeration_ListsTheMachinesDisks()
        {
            var disks = Container.Instance.Resolve<IDiskEnumerationServiceWrapper>().GetAllExternalDas();

            // The IDs must equal machineDisks in ordinal order, and Index must run 0, 1, 2 in list
            // order, so the disks are expected to come back sorted.
            Assert.Equal(machineDisks, disks.Select(disk => disk.DeviceID));
            Assert.All(disks, disk => Assert.True(disk.Size > 0));
            Assert.Equal(Enumerable.Range(0, disks.Count), disks.Select(disk => disk.Index));
        }

        [Fact]
        public void DeviceControl_SetsAndReadsBackTheSelectedDevice()
        {
            string deviceId = machineDisks.First();
            // The later calls that take no device ID act on the device selected here.
            Assert.True(devif.SetSelected(deviceId));

            Assert.True(devif.SetLedStatus(LedStatus.Off));
            Assert.Equal(LedStatus.Off, devif.GetLedStatus());
            Assert.True(devif.SetLedStatus(LedStatus.On));
            Assert.Equal(LedStatus.On, devif.GetLedStatus());

            Assert.True(devif.SetPowerState(DiskPowerState.OneHour));
            // The power setting is read back two ways, for the selected device and by ID, and both
            // must agree.
            Assert.Equal(DiskPowerState.OneHour, devif.GetSelectedDevicePowerSettings(false));
            Assert.Equal(DiskPowerState.OneHour, devif.GetPowerState(deviceId, false));

            DeviceInfo info = devif.GetDeviceInfo(deviceId);
            Assert.True(info.CapacityLedSupported);
            Assert.False(string.IsNullOrEmpty(info.SerialNo));

            // The diagnostic's kind comes from the device info. The test then polls up to 50
            // times, 100 ms apart (about five seconds), until Percent reaches 100.
            var diagnostic = new DeviceDiagnostic { IsSAT = info.Sat, IsMini = info.Mini };
            Assert.True(devif.SendDiagnostic(diagnostic));
            DeviceDiagnosticStatus status = devif.PullDiagnosticStatus(diagnostic);
            for (int i = 0; i < 50 && status.Percent < 100; i++)
            {
                Thread.Sleep(100);
                status = devif.PullDiagnosticStatus(diagnostic);
            }
            Assert.Equal(100, status.Percent);

            // The capacity LED is set off at 40 percent and read back as Off; the refresh at 50 is
            // only checked for success.
            Assert.True(devif.SetCapacityLedStatus(new CapacityLedStatus { LedOn = false, PercentFilled = 40 }));
            Assert.Equal(LedStatus.Off, devif.GetCapacityLedStatus());
            Assert.True(devif.RefreshDeviceCapacityLedStatus(deviceId, 50));
        }

        [Fact]
        public void DeviceControl_RefusesUnknownValues_AndAnswersNullForADeviceThatIsNotThere()
        {
            Assert.True(devif.SetSelected(machineDisks.First()));
            Assert.True(devif.SetLedStatus(LedStatus.On));

            // Unknown is refused, and the On set just before stays in place.
            Assert.False(devif.SetLedStatus(LedStatus.Unknown));
            Assert.Equal(LedStatus.On, devif.GetLedStatus());
            Assert.False(devif.SetPowerState(DiskPowerState.Unknown));
            Assert.Equal(DiskPowerState.ThirtyMinutes, devif.GetSelectedDevicePowerSettings(true));

            // A device that is not there gives null info and Unknown power rather than an
            // exception, and it cannot be selected.
            Assert.Null(devif.GetDeviceInfo("/dev/none"));
            Assert.Equal(DiskPowerState.Unknown, devif.GetPowerState("/dev/none", false));
            Assert.False(devif.SetSelected("/dev/none"));
        }

        [Fact]
        public void DeviceManagement_ListsASummaryOfEachDas_NowAndWhenAsked()
        {
            var deviceManagement = Container.Instance.Resolve<IDeviceManagementService>();

            // Each summary must be a recognized device with a serial of at most 8 characters and
            // the firmware revision that GetDeviceInfo reports.
            var summaries = deviceManagement.GetDasSummaryList(true);
            Assert.Equal(machineDisks, summaries.Select(summary => summary.DeviceID));
            Assert.All(summaries, summary =>
            {
                Assert.True(summary.IsDalvetiaDevice);
                Assert.True(summary.SerialNumber.Length <= 8);
                Assert.Equal(devif.GetDeviceInfo(summary.DeviceID).Revision, summary.Firmwarevesion);
            });

            var completed = new ManualResetEventSlim();
            deviceManagement.GetDasListCompleted += (sender, e) => completed.Set();
            // After GetDasListCompleted fires, DasSummaryList must still be the same object that
            // the synchronous call returned.
            deviceManagement.GetDasSummaryListAsync(true);
            Assert.True(completed.Wait(10000));
            Assert.Same(summaries, deviceManagement.DasSummaryList);
            Assert.Equal(machineDisks, summaries.Select(summary => summary.DeviceID));
        }

        [Fact]
        public void CapacityLedUpdater_LightsTheCapacityLedOfEachDasFromItsUsedShare()
        {
            // The service runs, as mono-service tells with its lock file, unless one is there.
            string lockFile = "/tmp/Dalvetia_Dashboard_Services.lock";
            // The lock file is created only when it is absent and deleted only if this test
            // created it, so a file that already exists is left as it is.
            bool ownLock = !File.Exists(lockFile);
            if (ownLock)
            {
                File.WriteAllText(lockFile, System.Diagnostics.Process.GetCurrentProcess().Id + "\n");
            }

            try
            {
                // The disk used is the first whose drive letter is not UNKNOWN; First throws if
                // there is none.
                string deviceId = machineDisks.First(id => devif.GetDeviceInfo(id).DriveLetter != "UNKNOWN");
                devif.SetSelected(deviceId);
                // The LED starts off, so an On afterwards can only come from SetCapacityLed.
                Assert.True(devif.SetCapacityLedStatus(new CapacityLedStatus { LedOn = false }));

                new CapacityLedService().SetCapacityLed(null);

                // The device is selected again before the read, because SetCapacityLed works
                // through the same service and may leave another device selected.
                devif.SetSelected(deviceId);
                Assert.Equal(LedStatus.On, devif.GetCapacityLedStatus());
            }
            finally
            {
                if (ownLock)
                {
                    File.Delete(lockFile);
                }
            }
        }
    }
}
