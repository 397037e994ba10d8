/*
 * Checks how FindTarget picks a phone's download folder on a drive that is a fresh temporary
 * folder, which Dispose deletes after each test. PhoneFolder builds a folder under a fixed app
 * folder, then the account, then the folder name. It puts a marker file named after the device
 * into that folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dalvetia.Dashboard.DateModel;
using Xunit;

namespace Dalvetia.Tests
{
    public class DownloadPathHelperTests : IDisposable
    {
        private readonly string drive = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public void Dispose()
        {
            Directory.Delete(drive, true);
        }

        private string PhoneFolder(string account, string folderName, string marker)
        {
            string folder = Path.Combine(drive, "Dalvetia Dashboard", account, folderName);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, marker), marker);
            return folder;
        }

        [Fact]
        public void FindTarget_PicksTheNumberedPhoneFolderThatHoldsTheDevicesMarker()
        {
            PhoneFolder("user@example.com", "Phone_X9", ".OTHERDEVICE");
            string target = PhoneFolder("user@example.com", "Phone2_X9", ".DEVICE1");
            PhoneFolder("other@example.com", "Phone_X9", ".DEVICE1");

            // Of the three candidates, only one sits under the right account and holds the right
            // marker. The account is matched without regard to case, and a numbered folder like
            // Phone2_X9 is accepted for Phone_X9.
            string found = DownloadPathHelper.FindTarget("DEVICE1", new List<string> { drive }, "USER@example.com", "Phone_X9");

            Assert.Equal(target, found);
        }
    }
}
