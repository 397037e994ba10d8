/*
 * Writes an update profile in INI form to a temporary file for each test and deletes it in
 * Dispose. The profile is read through the profile parser and through the update controller. In
 * this layout the product section names a version section for session updates and another for
 * device files. Each version section maps an installed version to a section holding the offered
 * update's details.
 */
using System;
using System.IO;
using Ellemex.BackItUp.Update;
using Xunit;

namespace Dalvetia.Tests
{
    public class UpdateControllerTests : IDisposable
    {
        private readonly string profilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");

        public UpdateControllerTests()
        {
            // The first test expects IsDebug to be true for this profile, which sets TestFlag=1.
            // Installed version 1.0.0 is offered Windows_v1.2.0 for the session and Windows_v1.1.0
            // for device files.
            File.WriteAllText(profilePath, string.Join("\n",
                "[Dalvetia_Windows]",
                "TestFlag=1",
                "SessionUpdateVersion=Versions",
                "DeviceFilesUpdateVersion=DeviceVersions",
                "[Versions]",
                "1.0.0=Windows_v1.2.0",
                "[Windows_v1.2.0]",
                "UpdateType=Patch",
                "URL=http://127.0.0.1/setup.exe",
                "Name=setup.exe",
                "MD5=0123",
                "ByteSize=2048",
                "[DeviceVersions]",
                "1.0.0=Windows_v1.1.0",
                "[Windows_v1.1.0]",
                "URL=http://127.0.0.1/devices.zip",
                "Name=devices.zip"));
        }

        public void Dispose()
        {
            File.Delete(profilePath);
        }

        [Fact]
        public void ParseSection_OffersTheNewerVersionToAnOlderOneOnly()
        {
            IProfileParser parser = UpdateController.CreateProfileParser(profilePath);

            // 1.0.0 is a key in [Versions], so the item comes from [Windows_v1.2.0]: version
            // 1.2.0, Patch, its URL, and ByteSize 2048 as TotalBytes.
            IUpdateItem older = parser.ParseSection("Dalvetia_Windows", "1.0.0");
            Assert.True(older.IsDebug);
            Assert.Equal("1.2.0", older.LatestVersion);
            Assert.Equal(UpdateType.Patch, older.UpdateType);
            Assert.Equal("http://127.0.0.1/setup.exe", older.Url);
            Assert.Equal(2048, older.TotalBytes);

            // 1.3.0 has no key in [Versions], so no version or URL is expected.
            IUpdateItem newer = parser.ParseSection("Dalvetia_Windows", "1.3.0");
            Assert.Null(newer.LatestVersion);
            Assert.Null(newer.Url);
        }

        [Fact]
        public void RunCheckForUpdates_ReadsTheDeviceFileSectionOfTheDownloadedProfile()
        {
            bool found;
            // The profile is given as a file URI. This path reads the DeviceFilesUpdateVersion
            // chain: 1.0.0 leads to [Windows_v1.1.0], giving 1.1.0 and devices.zip.
            IUpdateItem item = new UpdateController().RunCheckForUpdatesAsync(new Uri(profilePath), "1.0.0", out found);

            Assert.True(found);
            Assert.Equal("1.1.0", item.LatestVersion);
            Assert.Equal("devices.zip", item.FileName);

            // 1.1.0 has no key in [DeviceVersions], so found comes back false.
            new UpdateController().RunCheckForUpdatesAsync(new Uri(profilePath), "1.1.0", out found);
            Assert.False(found);
        }
    }
}
