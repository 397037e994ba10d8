/*
 * Drives the update-available warning on the dashboard. LoadData reads each saved UpdateData
 * entry, copies its version strings into change-notifying properties and sets or clears the shared
 * MainWindowViewModel.Instance.IsShowWarn flag. IgnoreCommand is enabled only while that flag is
 * set. It records the newest version as ignored in the application Settings, saves them and runs
 * each entry's cancel command. Only UpdateMsgs and DeviceFileUpdateData are marked for XML
 * serialization; the version and note properties are refilled by LoadData. LoadData should run
 * before the ignore command, since it guarantees the list has an entry for the [0] lookup.
 */
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.Models;
using Newtonsoft.Json;
using Dalvetia.Dashboard.Utils;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using System.Xml.Serialization;
using Utilities;
using Utilities.Log;

namespace Dalvetia.Dashboard
{
    [Serializable]
    public class UpdateSettings : ModelBase, ISettingsTabItemController
    {
        string _latestVersion;
        string _lastCheckedDate;
        /// <summary>
        /// Holds the entry's ignored version, copied from UpdateData.IgnoreVersion in LoadData; the
        /// warning checks compare against it.
        /// </summary>
        string _fVersion;
        string _currentVersion;
        string _checkVersion;
        string _releaseNotes;
        string _ignoreVersion;
        ICommand _ignoreCommand;
        bool _isInitialzed;
        ObservableCollection<UpdateData> _updateMsgs;
        DeviceFileUpdateData _deviceFileUpdateData;

        public bool LoadData()
        {
            // An empty or missing list is rebuilt with a single Dalvetia_Windows entry, so the loop
            // below always has at least one item.
            if (_updateMsgs == null || _updateMsgs.Count <= 0)
            {
                _updateMsgs = new ObservableCollection<UpdateData>();
                _updateMsgs.Add(new UpdateData { Type = UpdateData.UpdateType.Dalvetia_Windows });
                UpdateMsgs = _updateMsgs;
            }
            // Every pass overwrites the properties, so after the loop they hold the last entry's
            // values.
            foreach (UpdateData updateMsg in _updateMsgs)
            {
                updateMsg.LoadData();
                // IgnoreVersion takes the entry's LatestVersion here, while FVersion takes the
                // entry's IgnoreVersion.
                IgnoreVersion = updateMsg.LatestVersion;
                LatestVersion = updateMsg.LatestVersion;
                FVersion = updateMsg.IgnoreVersion;
                CurrentVersion = updateMsg.CurrentVersion;
                // A warning needs a known latest version that differs from the ignored one and a
                // negative CompareVersion(CurrentVersion, LatestVersion). For example,
                // LatestVersion "2.1" with FVersion "2.1" fails the second test. Because
                // LatestVersion is not null, the else-if is skipped too, so the flag is cleared.
                if (LatestVersion != null && LatestVersion != FVersion && UtilityFunctions.CompareVersion(CurrentVersion, LatestVersion) < 0)
                {
                    ReleaseNotes = UpdateRelatedLanguageHelper.GetLocalCurrentReleaseNote(LatestVersion);
                    Loger.WriteLine("LatestVersion:" + LatestVersion.ToString());
                    updateMsg.WarnMessageShow();
                }
                else if (LatestVersion == null && LastCheckedDate != null && CheckVersion != null
                    && CheckVersion != CurrentVersion && DateTime.Parse(LastCheckedDate) <= DateTime.Now)
                {
                    // Reached only when the entry has no latest version, CheckVersion is set and
                    // differs from CurrentVersion, and LastCheckedDate parses to a time not later
                    // than now. DateTime.Parse throws on text it cannot read, and that exception
                    // leaves LoadData.
                    updateMsg.LatestVersion = CheckVersion;
                    updateMsg.WarnMessageShow();
                }
                else
                {
                    MainWindowViewModel.Instance.IsShowWarn = false;
                }
            }
            return true;
        }

        public void WarnMessageShow()
        {
        }

        public MainWindowViewModel MainWindowViewModel
        {
            get
            {
                return MainWindowViewModel.Instance;
            }
        }

        /// <summary>
        /// XmlIgnore keeps XmlSerializer from writing these display values; LoadData rebuilds them
        /// from the entries.
        /// </summary>
        [XmlIgnore]
        public string LatestVersion
        {
            get
            {
                return _latestVersion;
            }
            set
            {
                _latestVersion = value;
                OnPropertyChanged("LatestVersion");
            }
        }
        [XmlIgnore]
        public string LastCheckedDate
        {
            get
            {
                return _lastCheckedDate;
            }
            set
            {
                _lastCheckedDate = value;
                OnPropertyChanged("LastCheckedDate");
            }
        }
        [XmlIgnore]
        public string FVersion
        {
            get
            {
                return _fVersion;
            }
            set
            {
                _fVersion = value;
                OnPropertyChanged("FVersion");
            }
        }
        [XmlIgnore]
        public string CurrentVersion
        {
            get { return _currentVersion; }
            set
            {
                _currentVersion = value;
                OnPropertyChanged("CurrentVersion");
            }
        }
        [XmlIgnore]
        public string CheckVersion
        {
            get { return _checkVersion; }
            set
            {
                _checkVersion = value;
                OnPropertyChanged("CheckVersion");
            }
        }
        [XmlIgnore]
        public string ReleaseNotes
        {
            get { return _releaseNotes; }
            set
            {
                _releaseNotes = value;
                OnPropertyChanged("ReleaseNotes");
            }
        }
        [XmlIgnore]
        public string IgnoreVersion
        {
            get
            {
                return _ignoreVersion;
            }
            set
            {
                _ignoreVersion = value;
                OnPropertyChanged("IgnoreVersion");
            }
        }
        public ICommand IgnoreCommand
        {
            get
            {
                if (_ignoreCommand == null)
                {
                    // Created on first access and reused afterwards; CanIgnore ties its enabled
                    // state to the warning flag.
                    _ignoreCommand = new DelegateCommand(OnIgnore, CanIgnore);
                }
                return _ignoreCommand;
            }
        }
        /// <summary>
        /// With a warning showing, this hides it, persists the ignored version and reloads and
        /// cancels every entry. Otherwise it turns the warning back on.
        /// </summary>
        void OnIgnore()
        {
            if (MainWindowViewModel.Instance.IsShowWarn)
            {
                if (UpdateMsgs != null)
                {
                    // Indexing the first entry assumes the list is not empty, which LoadData
                    // ensures.
                    IgnoreVersion = UpdateMsgs[0].LatestVersion;
                }
                MainWindowViewModel.Instance.IsShowWarn = false;
                // Saving to Settings.Default keeps the ignored version across sessions. The loop
                // below reads it back from there into each entry.
                Dalvetia.Dashboard.Properties.Settings.Default.IgnoreVersion = IgnoreVersion;
                Dalvetia.Dashboard.Properties.Settings.Default.Save();
                string test = Dalvetia.Dashboard.Properties.Settings.Default.IgnoreVersion;
                foreach (UpdateData updateMsg in _updateMsgs)
                {
                    updateMsg.LoadData();
                    updateMsg.IgnoreVersion = Dalvetia.Dashboard.Properties.Settings.Default.IgnoreVersion;
                    // A failing cancel is logged and the loop moves on, so one entry cannot stop
                    // the others from being cancelled.
                    try
                    {
                        if (updateMsg.CancelCommand.CanExecute(null))
                        {
                            updateMsg.CancelCommand.Execute(null);
                        }
                    }
                    catch (Exception ex)
                    {
                        Loger.WriteLine("cancel error:" + ex.ToString());
                        continue;
                    }


                }
            }
            else
            {
                // Reached when the command runs while no warning is showing.
                MainWindowViewModel.Instance.IsShowWarn = true;
            }

        }

        bool CanIgnore()
        {
            return MainWindowViewModel.Instance.IsShowWarn;
        }
        /// <summary>
        /// Serialized as XML elements. The setter raises a change notification, so a list rebuilt
        /// by LoadData reaches bindings.
        /// </summary>
        [XmlElement]
        public ObservableCollection<UpdateData> UpdateMsgs
        {
            get
            {
                return _updateMsgs;
            }
            set
            {
                _updateMsgs = value;
                OnPropertyChanged("UpdateMsgs");
            }
        }
        [XmlElement()]
        public DeviceFileUpdateData DeviceFileUpdateData
        {
            get
            {
                return _deviceFileUpdateData;
            }
            set
            {
                _deviceFileUpdateData = value;
                OnPropertyChanged("DeviceFileUpdateData");
            }
        }
    }



}
