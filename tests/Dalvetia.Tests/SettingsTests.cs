/*
 * Checks that the dashboard's settings and activity log survive a restart. XDG_CONFIG_HOME points
 * at a fresh temporary folder, so the files land there. Restart clears SettingsViewModel's private
 * static instance by reflection, so the next read of Instance loads everything from disk again. It
 * runs in the constructor, between the save and the read, and in Dispose, so no test sees another
 * test's instance. The log test reads through LogSettings, whose LoadData finishes when IsWaiting
 * turns false.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Threading;
using BackItUp.Sns.LogLayer;
using Dalvetia.Dashboard;
using Utilities;
using Xunit;

namespace Dalvetia.Tests
{
    [Collection("ApplicationData")]
    public class SettingsTests : IDisposable
    {
        private readonly string appData = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly string oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public SettingsTests()
        {
            // The settings and the log are under %APPDATA%, which is XDG_CONFIG_HOME under Mono.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
            // Cleared before first use, so the instance reads from this folder rather than being
            // one built by an earlier test.
            Restart();
        }

        public void Dispose()
        {
            // Cleared again before the folder goes, so no instance tied to the deleted files is
            // left behind.
            Restart();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfigHome);
            if (Directory.Exists(appData))
            {
                Directory.Delete(appData, true);
            }
        }

        /// <summary>
        /// As at the dashboard's next start: the settings are read again at their first use.
        /// </summary>
        private static void Restart()
        {
            // The field is found by its name, "instance"; if the name no longer matches, GetField
            // returns null and this line throws.
            typeof(SettingsViewModel).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        [Fact]
        public void Settings_AreSaved_AndReadBackAtTheNextStart()
        {
            SettingsViewModel settings = SettingsViewModel.Instance;
            // The default is true, so setting it false proves that the saved value, not the
            // default, is read back.
            Assert.True(settings.FeturesSettings.IsSupportSyncFeature);
            settings.FeturesSettings.IsSupportSyncFeature = false;
            settings.FeturesSettings.CountryIndex = 3;
            settings.FeturesSettings.IsFacebookFeatureDisabled = true;
            settings.FeturesSettings.IsRated = true;
            settings.SaveSettings.DownloadPath = Path.Combine(appData, "Saved");
            settings.SaveSettings.IsAutoDownloadFromFlickr = true;
            settings.UpdateSettings.UpdateMsgs = new ObservableCollection<UpdateData>
            {
                new UpdateData { Type = UpdateData.UpdateType.Dalvetia_Windows, LatestVersion = "1.2.0", IgnoreVersion = "1.1.0", LastChecked = new DateTime(2020, 1, 2) }
            };
            // Without Save the next instance would read only defaults.
            settings.Save();

            Restart();
            SettingsViewModel read = SettingsViewModel.Instance;
            // NotSame shows that Restart really forced a new instance.
            Assert.NotSame(settings, read);
            Assert.False(read.FeturesSettings.IsSupportSyncFeature);
            // Values that were never changed keep their defaults through the round trip: protect
            // stays on and Flickr stays enabled.
            Assert.True(read.FeturesSettings.IsSupportProtectFeature);
            Assert.Equal(3, read.FeturesSettings.CountryIndex);
            Assert.True(read.FeturesSettings.IsFacebookFeatureDisabled);
            Assert.False(read.FeturesSettings.IsFlickrFeatureDisabled);
            Assert.True(read.FeturesSettings.IsRated);
            Assert.Equal(Path.Combine(appData, "Saved"), read.SaveSettings.DownloadPath);
            Assert.True(read.SaveSettings.IsAutoDownloadFromFlickr);
            UpdateData update = Assert.Single(read.UpdateSettings.UpdateMsgs);
            Assert.Equal("1.2.0", update.LatestVersion);
            Assert.Equal("1.1.0", update.IgnoreVersion);
            Assert.Equal(new DateTime(2020, 1, 2), update.LastChecked);
            // The choices of the settings page are there again, the country among them.
            Assert.Equal(UtilityFunctions.GetLanguageNames(), read.FeturesSettings.LanguageStrings);
            Assert.Contains("Germany", read.FeturesSettings.CountryStrings);
        }

        [Fact]
        public void LogTab_ShowsTheActivityLog_WithSyncRunsUnderSmartCopy()
        {
            LogSettings log = SettingsViewModel.Instance.LogSettings;
            Func<string> read = () =>
            {
                // A new event and handler for each read, so the second read waits for its own
                // load.
                ManualResetEventSlim done = new ManualResetEventSlim();
                log.PropertyChanged += (sender, e) =>
                {
                    // Only the change of IsWaiting to false marks the end; other property changes
                    // are ignored.
                    if (e.PropertyName == "IsWaiting" && !log.IsWaiting)
                    {
                        done.Set();
                    }
                };
                Assert.True(log.LoadData());
                Assert.True(done.Wait(TimeSpan.FromSeconds(30)), "the log was not read");
                return log.LogContent;
            };
            // With no log written yet, the content is the no-log resource text.
            Assert.Equal(UtilityFunctions.LoadString("IDS_NO_LOG"), read());

            LogWrap writer = new LogWrap();
            writer.Init();
            writer.SetUserLog("10:00:00  " + UtilityFunctions.LoadString("IDS_SYNC_TITLE") + " Pictures", "SettingsTests", -1, false);
            // The writer is closed before the log is read again.
            writer.Uninit();

            // The entry was written under the sync title, but the tab shows it under the smart
            // copy title.
            Assert.Contains("10:00:00  " + UtilityFunctions.LoadString("IDS_SMART_COPY") + " Pictures", read());
        }
    }
}
