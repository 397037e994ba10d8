using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using Dalvetia.Dashboard;
using Dalvetia.Dashboard.Properties;
using Microsoft.Win32;
using Xunit;

namespace Dalvetia.Tests
{
    [Collection("ApplicationData")]
    public class UpdateDataTests : IDisposable
    {
        private const string ProductKey = @"Software\Dalvetia\Dalvetia DashBoard\Dalvetia DashBoard 2.0";

        private readonly LocalHttpServer server = new LocalHttpServer();
        private readonly string setupName = Guid.NewGuid() + ".exe";
        private readonly object installedVersion;

        public UpdateDataTests()
        {
            Settings.Default.UpdatingProfileUrl = server.Address + "update/profile.xml";
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProductKey))
            {
                installedVersion = key.GetValue("Version");
            }
        }

        public void Dispose()
        {
            server.Dispose();
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProductKey))
            {
                if (installedVersion == null)
                {
                    key.DeleteValue("Version", false);
                }
                else
                {
                    key.SetValue("Version", installedVersion);
                }
            }
            // A debug build keeps the downloaded profile.
            foreach (string profile in Directory.GetFiles(Path.GetTempPath(), "*Dalvetia_Windows.ini"))
            {
                File.Delete(profile);
            }
        }

        /// <summary>
        /// The update of the dashboard as the settings keep it, with the installed version
        /// written where the installer writes it.
        /// </summary>
        private static UpdateData Installed(string version)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProductKey))
            {
                key.SetValue("Version", version);
            }
            return new UpdateData { Type = UpdateData.UpdateType.Dalvetia_Windows };
        }

        /// <summary>
        /// The update profile: version 1.0.0 is offered 1.2.0, whose setup has the MD5 0123.
        /// </summary>
        private string Profile()
        {
            return string.Join("\n",
                "[Dalvetia_Windows]",
                "SessionUpdateVersion=Versions",
                "[Versions]",
                "1.0.0=Windows_v1.2.0",
                "[Windows_v1.2.0]",
                "UpdateType=Patch",
                "URL=" + server.Address + "setup.exe",
                "Name=" + setupName,
                "MD5=0123",
                "ByteSize=13");
        }

        /// <summary>
        /// The steps that the update reports, in order.
        /// </summary>
        private static BlockingCollection<UpdateData.UpdateStep> Steps(UpdateData update)
        {
            BlockingCollection<UpdateData.UpdateStep> steps = new BlockingCollection<UpdateData.UpdateStep>();
            update.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "IsReady")
                {
                    steps.Add(update.CurrentStep);
                }
            };
            return steps;
        }

        /// <summary>
        /// Waits for the first of the given steps that the update reports.
        /// </summary>
        private static UpdateData.UpdateStep WaitFor(BlockingCollection<UpdateData.UpdateStep> steps, params UpdateData.UpdateStep[] awaited)
        {
            UpdateData.UpdateStep step;
            do
            {
                Assert.True(steps.TryTake(out step, TimeSpan.FromSeconds(30)), "the update did not go on");
            }
            while (Array.IndexOf(awaited, step) < 0);
            return step;
        }

        [Fact]
        public void Check_OffersTheNewerVersion_ThenRefusesASetupWhoseMd5IsWrong()
        {
            UpdateData update = Installed("1.0.0");
            BlockingCollection<UpdateData.UpdateStep> steps = Steps(update);

            Assert.True(update.LoadData());
            Assert.Equal("/update/profile.xml", server.Answer(200, Profile()).Item2);
            Assert.Equal(UpdateData.UpdateStep.ReadyDownload, WaitFor(steps, UpdateData.UpdateStep.ReadyDownload, UpdateData.UpdateStep.ReadySetup));
            Assert.Equal("1.2.0", update.LatestVersion);
            Assert.True(MainWindowViewModel.Instance.IsShowWarn);

            // A week on, the update goes on with the download of the setup.
            update.LastChecked = DateTime.Now.AddDays(-8);
            update.LoadData();
            WaitFor(steps, UpdateData.UpdateStep.Downloading);
            Assert.Equal("/setup.exe", server.Answer(200, "not the setup").Item2);
            WaitFor(steps, UpdateData.UpdateStep.ReadyDownload);
            Assert.Null(update.DownloadedFile);
            Assert.Null(update.MD5);
            Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), setupName)));
        }

        [Fact]
        public void Check_OffersNothing_WhenTheInstalledVersionIsTheLatest()
        {
            UpdateData update = Installed("1.2.0");
            BlockingCollection<UpdateData.UpdateStep> steps = Steps(update);

            update.LoadData();
            server.Answer(200, Profile());
            Assert.Equal(UpdateData.UpdateStep.ReadySetup, WaitFor(steps, UpdateData.UpdateStep.ReadyDownload, UpdateData.UpdateStep.ReadySetup));
            Assert.Equal("1.2.0", update.LatestVersion);
            // The check's end runs on a thread of its own here (on the UI thread in the dashboard),
            // so the step may be told before it takes the banner down again.
            Assert.True(SpinWait.SpinUntil(() => !MainWindowViewModel.Instance.IsShowWarn, TimeSpan.FromSeconds(10)));
        }
    }
}
