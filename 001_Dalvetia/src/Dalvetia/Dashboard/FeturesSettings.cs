/*
 * Holds the dashboard's feature settings and a shared restore-plan selection. RestorePlanHelper
 * keeps one static selected plan and raises an event when it changes. FeturesSettings is an
 * XML-serializable model whose setters do more than store a value: a language change asks the
 * user, switches the thread culture, saves and restarts the application; the backup index turns
 * the plans and the home-page tasks off or on; and the social index and the three social flags
 * keep each other in step. Slow work is queued to the dispatcher through BeginInvoke, and several
 * setters check SettingsViewModel.Instance.IsDeserializing so that reading saved settings triggers
 * no side effects.
 */
using System;
using System.Xml.Serialization;
using System.Globalization;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading;
using System.Diagnostics;
using System.Windows;
using BackItUp.Common;
using System.Windows.Threading;
using Ellemex.BackItUp.ViewModels;
using Utilities;
using Ellemex.BackItUp.Models;

namespace Dalvetia.Dashboard
{
    public static class RestorePlanHelper
    {
        /// <summary>
        /// Raises RestoreSelectPlanChanged only when guid differs from the last selected plan, so
        /// selecting the same plan twice notifies nobody. The stored plan is updated before the
        /// event is raised, so a handler that calls back with the same guid causes no second event.
        /// </summary>
        public static void SelectNewPlan(string guid)
        {
            if (guid != currentRestorePlan) {
                currentRestorePlan = guid;
                if (RestoreSelectPlanChanged != null) {
                    RestoreSelectPlanChanged(guid);
                }
            }
        }

        /// <summary>
        /// Last plan passed to SelectNewPlan; one value shared by every caller because the class is
        /// static.
        /// </summary>
        private static string currentRestorePlan = string.Empty;
        
        public static event RestoreSelectPlanChangedEventhandle RestoreSelectPlanChanged;
    }

    /// <summary>
    /// Serialized as XML elements, except SocialNetworkIndex, which is written as an attribute, and
    /// the XmlIgnore string lists, which are not written.
    /// </summary>
    [Serializable]
    public class FeturesSettings : ModelBase
    {
        /// <summary>
        /// Set when the user declines a language change. While it is set, the LanguageIndex setter
        /// skips the prompt and only stores what it gets, and it stays set until a value other than
        /// -1 arrives.
        /// </summary>
        private bool bRevert;
        /// <summary>
        /// Index held before the latest LanguageIndex assignment. The queued revert reads it when
        /// it runs, not when it is queued.
        /// </summary>
        private int oldvalue;
        private int _languageIndex;
        [XmlElement]
        public int LanguageIndex
        {
            get
            {
                return _languageIndex;
            }
            set
            {


                bool bSelect = false;
                oldvalue = _languageIndex;

                // Equal values are ignored and raise no notification, unless a revert is in
                // progress.
                if ((_languageIndex != value) || bRevert)
                {
                    // While settings are being read, nothing inside runs and bSelect stays false.
                    // The value is then stored and announced below without a prompt, culture
                    // switch or restart.
                    if (!SettingsViewModel.Instance.IsDeserializing)
                    {
                        // Second half of a revert: the value is stored without a prompt. The -1
                        // step keeps bRevert set, and the following real index clears it.
                        if (bRevert)
                        {
                            if (value != -1)
                                bRevert = false;
                            _languageIndex = value;
                            OnPropertyChanged("LanguageIndex");
                            return;
                        }
                        //change language, prompt msg
                        if (ConfirmLanguageChange())
                            bSelect = true;
                        if (bSelect)
                        {
                            _languageIndex = value;
                        }
                        else
                        {
                            // Declined: the field keeps the old index, but a bound control already
                            // shows the new choice. Assigning -1 and then the old index on the
                            // dispatcher makes two real changes with notifications, which moves
                            // the control back. Example: the index is 1 and the user picks 3.
                            // oldvalue becomes 1 and the prompt is declined. Later, 1 becomes -1
                            // and oldvalue is reset to 1, then -1 becomes 1 and bRevert is
                            // cleared.
                            bRevert = true;
                            BeginInvoke(new Action(() =>
                            {
                                SettingsViewModel.Instance.FeturesSettings.LanguageIndex = -1;
                                SettingsViewModel.Instance.FeturesSettings.LanguageIndex = oldvalue;
                            }));
                            return;
                        }
                        // Confirmed: the current thread's UI culture, and its formatting culture
                        // with it, switch to the chosen language at once. The analytics event then
                        // reports that culture's three-letter Windows name.
                        Thread.CurrentThread.CurrentUICulture = new CultureInfo(Utilities.UtilityFunctions.ConvertToLanguageCode(_languageIndex));
                        Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture;

                        //Track language setting
                        AnalyticsHelper.TrackEvent("Settings", 1,
                           "Features", Thread.CurrentThread.CurrentUICulture.ThreeLetterWindowsLanguageName, "0");
                    }
                }
                else
                {
                    //not change
                    return;
                }

                if (bSelect)
                {
                    // Stores the language code as text through WriteKeyValue, under the
                    // dashboard's general preferences key.
                    Utilities.UtilityFunctions.WriteKeyValue("Software\\Dalvetia\\Dalvetia DashBoard\\Dalvetia DashBoard 2.0\\Preferences\\General",
                        "Language",
                        Utilities.UtilityFunctions.ConvertToLanguageCode(LanguageIndex).ToString());
                    // Queued rather than run here, so the setter first stores and announces the
                    // new index; only then does Save write it and the application shut down.
                    BeginInvoke(new Action(() =>
                    {
                        SettingsViewModel.Instance.Save();
                        // Calls RestartNBAgentApp on the engine instance manager before the
                        // dashboard relaunches itself.
                        var hideWindowManager = BackItUp.App.NBInstanceManager as NBEngineLib.IHideWindowManager;
                        hideWindowManager.RestartNBAgentApp();
                        // Starts a hidden shell that pings the loopback address twice, which takes
                        // about a second, and then launches this executable again. The delay gives
                        // the Shutdown below time to finish before the new instance starts.
                        Process.Start(new ProcessStartInfo
                        {
                            Arguments = "/C ping 127.0.0.1 -n 2 && \"" + System.Windows.Forms.Application.ExecutablePath + "\"",
                            WindowStyle = ProcessWindowStyle.Hidden,
                            CreateNoWindow = true,
                            FileName = "cmd.exe"
                        });
                        System.Windows.Application.Current.Shutdown();
                    }));
                }

                // Reached on a confirmed change or while settings are being read. On a confirmed
                // change it stores the same value again and notifies.
                _languageIndex = value;
                OnPropertyChanged("LanguageIndex");
            }
        }

        private int _countryIndex;
        [XmlElement]
        public int CountryIndex
        {
            get
            {
                return _countryIndex;
            }
            set
            {


                _countryIndex = value;
                OnPropertyChanged("CountryIndex");
            }
        }

        private int _backupIndex;
        [XmlElement]
        public int BackupIndex
        {
            get
            {
                return _backupIndex;
            }
            set
            {
                // A value of 1 means protection is off and is tracked as Disable Protect; any
                // other value is tracked as Enable Protect. The analytics event is sent even while
                // settings are being read, but the plan changes below are skipped then.
                if (_backupIndex == value)
                    return;
                _backupIndex = value;

                string enable = "Enable Protect";
                if (_backupIndex == 1)
                {
                    enable = "Disable Protect";
                }
                AnalyticsHelper.TrackEvent("Settings", 2,
                    "Features", enable, "0");

                OnPropertyChanged("BackupIndex");
                if (SettingsViewModel.Instance.IsDeserializing)
                    return;

                // The queued action reads _backupIndex when it runs. If the index changes twice
                // before the dispatcher reaches it, both queued actions act on the latest value.
                BeginInvoke(new Action(() =>
                {
                    if (_backupIndex == 1)
                    {
                        // For each plan, a running enabled job is first marked canceled and
                        // stopped, then every enabled job is toggled. After the loop, the backup
                        // and restore tasks are removed from the home page.
                        for (int i = 0; i < BackupPageViewModel.Instance.PlanList.Count(); i++)
                        {
                            var p = BackupPageViewModel.Instance.PlanList.ElementAt(i);
                            if (CommandsManager.IsJobInAction(p.UIJobData) && p.UIJobData.JobEnableState == EnableState.Enabled)
                            {
                                p.UIJobData.JobExecutionStatus = NBEngineLib.JobStatus.eJobCanceled;
                                Utilities.DashboardUtilityFunctions.StopRunningJob(p.UIJobData.Name);
                            }
                            if (p.UIJobData.JobEnableState == EnableState.Enabled)
                            {
                                p.UIJobData.ToggleStatus();
                            }
                        }

                        HomePageViewModel.Instance.RemoveTask(BackupTask.Instance);
                        HomePageViewModel.Instance.RemoveTask(RestoreTask.Instance);
                    }
                    else
                    {
                        // Turning protection back on toggles only disabled plans and adds the home
                        // tasks again, and only when the protect feature is supported.
                        if (SettingsViewModel.Instance.FeturesSettings.IsSupportProtectFeature)
                        {
                            for(int i = 0; i < BackupPageViewModel.Instance.PlanList.Count();i++)
                            {
                                var p = BackupPageViewModel.Instance.PlanList.ElementAt(i);
                                if (p.UIJobData.JobEnableState == EnableState.Disabled)
                                {
                                    p.UIJobData.ToggleStatus();
                                }
                            }

                            HomePageViewModel.Instance.AddTask(BackupTask.Instance);
                            HomePageViewModel.Instance.AddTask(RestoreTask.Instance);
                        }
                    }
                }));
            }
        }

        private int _nasCreateDesktopShortcutIndex;
        [XmlElement]
        public int NasCreateDesktopShortcutIndex
        {
            get
            {
                return _nasCreateDesktopShortcutIndex;
            }
            set
            {
               
                 _nasCreateDesktopShortcutIndex = value;
                OnPropertyChanged("NasCreateDesktopShortcutIndex");
            }
        }

        private int _socialNetworkIndex;
        [XmlAttribute]
        public int SocialNetworkIndex
        {
            get
            {
                return _socialNetworkIndex;
            }
            // A value of 1 disables all three social features and 0 enables them; any other value
            // leaves them as they are and is tracked as Enable Social. The field is set before the
            // flags because each flag setter calls UpdateDisabledAllStatus. On the third disabled
            // flag that call assigns 1 here again, and because the field already holds 1, the
            // nested call returns at once.
            set
            {
                if (_socialNetworkIndex == value)
                    return;
                _socialNetworkIndex = value;

                string enable = "Enable Social";
                if (1 == _socialNetworkIndex)
                {
                    this.IsFacebookFeatureDisabled = true;
                    this.IsFlickrFeatureDisabled = true;
                    this.IsYouTubeFeatureDisabled = true;

                    enable = "Disable Social";
                }
                else if (_socialNetworkIndex == 0)
                {
                    this.IsFacebookFeatureDisabled = false;
                    this.IsFlickrFeatureDisabled = false;
                    this.IsYouTubeFeatureDisabled = false;
                }

                AnalyticsHelper.TrackEvent("Settings", 2,
                    "Features", enable, "0");

                OnPropertyChanged("SocialNetworkIndex");
            }
        }

        private bool _backupRated;
        [XmlElement]
        public bool BackupRated
        {
            get
            {
                return _backupRated;
            }
            set
            {


                // Stores the mark, and when it is true OfferRating may ask for a rating. The other
                // four Rated marks below work the same way.
                _backupRated = value;
                OfferRating(value);

            }
        }

        private bool _mobileRated;
        [XmlElement]
        public bool MobileRated
        {
            get
            {
                return _mobileRated;
            }
            set
            {


                _mobileRated = value;
                OfferRating(value);

            }
        }

        private bool _shareRated;
         [XmlElement]
        public bool ShareRated
        {
            get
            {
                return _shareRated;
            }
            set
            {


                _shareRated = value;
                OfferRating(value);

            }
        }

        private bool _saveRated;
        [XmlElement]
        public bool SaveRated
        {
            get
            {
                return _saveRated;
            }
            set
            {


                _saveRated = value;
                OfferRating(value);

            }
        }

        private bool _smartcopyRated;
        [XmlElement]
        public bool SmartcopyRated
        {
            get
            {
                return _smartcopyRated;
            }
            set
            {


                _smartcopyRated = value;
                OfferRating(value);

            }
        }

        /// <summary>
        /// Checked by OfferRating: once this is true, setting a Rated mark no longer offers a
        /// rating.
        /// </summary>
        private bool _isRated;
        [XmlElement]
        public bool IsRated
        {
            get
            {
                return _isRated;
            }
            set
            {


                _isRated = value;

            }
        }

        private bool _paragonWin;
        [XmlElement]
        public bool ParagonWin
        {
            get
            {
                return _paragonWin;
            }
            set
            {


                _paragonWin = value;

            }
        }

        private bool _isFacebookFeatureDisabled;
        [XmlElement]
        public bool IsFacebookFeatureDisabled
        {
            get
            {
                return _isFacebookFeatureDisabled;
            }
            set
            {


                // There is no equality check, so every assignment, even of the same value, sends
                // an analytics event and re-checks the combined social state.
                _isFacebookFeatureDisabled = value;

                string enable = "Enable Facebook";
                if (_isFacebookFeatureDisabled)
                {
                    enable = "Disable Facebook";
                }
                AnalyticsHelper.TrackEvent("Settings", 2,
                    "Features", enable, "0");

                // May set SocialNetworkIndex to 1 once all three flags are disabled. Re-enabling a
                // flag never moves the index back to 0.
                UpdateDisabledAllStatus();
                
                OnPropertyChanged("IsFacebookFeatureDisabled");

            }
        }

        private bool _isFlickrFeatureDisabled;
        [XmlElement]
        public bool IsFlickrFeatureDisabled
        {
            get
            {
                return _isFlickrFeatureDisabled;
            }
            set
            {


                _isFlickrFeatureDisabled = value;

                string enable = "Enable Flickr";
                if (_isFlickrFeatureDisabled)
                {
                    enable = "Disable Flickr";
                }
                AnalyticsHelper.TrackEvent("Settings", 2,
                    "Features", enable, "0");

                // Same combined check as for the first social flag.
                UpdateDisabledAllStatus();

                OnPropertyChanged("IsFlickrFeatureDisabled");

            }
        }
        private bool _isYouTubeFeatureDisabled;
        [XmlElement]
        public bool IsYouTubeFeatureDisabled
        {
            get
            {
                return _isYouTubeFeatureDisabled;
            }
            set
            {


                _isYouTubeFeatureDisabled = value;

                string enable = "Enable YouTube";
                if (_isYouTubeFeatureDisabled)
                {
                    enable = "Disable YouTube";
                }
                AnalyticsHelper.TrackEvent("Settings", 2,
                    "Features", enable, "0");

                // Same combined check as for the first social flag.
                UpdateDisabledAllStatus();

                OnPropertyChanged("IsYouTubeFeatureDisabled");

            }
        }
        /// <summary>
        /// Read by the BackupIndex setter's queued action: while this is false, turning protection
        /// back on changes nothing.
        /// </summary>
        private bool _isSupportProtectFeature;
        [XmlElement]
        public bool IsSupportProtectFeature
        {
            get
            {
                return _isSupportProtectFeature;
            }
            set
            {


                _isSupportProtectFeature = value;

                OnPropertyChanged("IsSupportProtectFeature");

            }
        }
        private bool _isSupportSyncFeature;
        [XmlElement]
        public bool IsSupportSyncFeature
        {
            get
            {
                return _isSupportSyncFeature;
            }
            set
            {


                _isSupportSyncFeature = value;

                OnPropertyChanged("IsSupportSyncFeature");

            }
        }
        private bool _isSupportSocialFeature;
        [XmlElement]
        public bool IsSupportSocialFeature
        {
            get
            {
                return _isSupportSocialFeature;
            }
            set
            {


                _isSupportSocialFeature = value;

                OnPropertyChanged("IsSupportSocialFeature");

            }
        }
        private bool _isSupportCloudFeature;
        [XmlElement]
        public bool IsSupportCloudFeature
        {
            get
            {
                return _isSupportCloudFeature;
            }
            set
            {


                _isSupportCloudFeature = value;

                OnPropertyChanged("IsSupportCloudFeature");

            }
        }

        private bool _isSupportMobileBackupFeature;
        [XmlElement]
        public bool IsSupportMobileBackupFeature
        {
            get
            {
                return _isSupportMobileBackupFeature;
            }
            set
            {


                _isSupportMobileBackupFeature = value;

                OnPropertyChanged("IsSupportMobileBackupFeature");

            }
        }

        /// <summary>
        /// Not serialized. The list is created empty on first read, and a null assigned through the
        /// setter is replaced by a new empty list on the next read. The four string lists below
        /// work the same way.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<string> LanguageStrings
        {
            get
            {
                if (_languageStrings == null)
                    _languageStrings = new ObservableCollection<string>();
                return _languageStrings;
            }
            set
            {
                _languageStrings = value;
                OnPropertyChanged("LanguageStrings");
            }
        }

        [XmlIgnore]
        public ObservableCollection<string> CountryStrings
        {
            get
            {
                if (_countryStrings == null)
                    _countryStrings = new ObservableCollection<string>();
                return _countryStrings;
            }
            set
            {
                _countryStrings = value;
                OnPropertyChanged("CountryStrings");
            }
        }

        [XmlIgnore]
        public ObservableCollection<string> BackupCtrlStrings
        {
            get
            {
                if (_backupCtrlStrings == null)
                    _backupCtrlStrings = new ObservableCollection<string>();
                return _backupCtrlStrings;
            }
            set
            {
                _backupCtrlStrings = value;
                OnPropertyChanged("BackupCtrlStrings");
            }
        }

        [XmlIgnore]
        public ObservableCollection<string> SocialNetworkCtrlStrings
        {
            get
            {
                if (_socialNetworkCtrlStrings == null)
                    _socialNetworkCtrlStrings = new ObservableCollection<string>();
                return _socialNetworkCtrlStrings;
            }
            set
            {
                _socialNetworkCtrlStrings = value;
                OnPropertyChanged("SocialNetworkCtrlStrings");
            }
        }

        [XmlIgnore]
        public ObservableCollection<string> NasCreateDesktopShortcutCtrlStrings
        {
            get
            {
                if (_nasCreateDesktopShortcutCtrlStrings == null)
                    _nasCreateDesktopShortcutCtrlStrings = new ObservableCollection<string>();
                return _nasCreateDesktopShortcutCtrlStrings;
            }
            set
            { 
                _nasCreateDesktopShortcutCtrlStrings = value;
                OnPropertyChanged("NasCreateDesktopShortcutCtrlStrings");
            }
        }

        private ObservableCollection<string> _languageStrings;
        private ObservableCollection<string> _countryStrings;
        private ObservableCollection<string> _backupCtrlStrings;
        private ObservableCollection<string> _socialNetworkCtrlStrings;
        private ObservableCollection<string> _nasCreateDesktopShortcutCtrlStrings;

        /// <summary>
        /// Only ever sets the index to 1. When the index already holds 1, the SocialNetworkIndex
        /// setter returns at once, so the check cannot loop.
        /// </summary>
        private void UpdateDisabledAllStatus()
        {
            //update value
            if (IsFacebookFeatureDisabled && IsFlickrFeatureDisabled && IsYouTubeFeatureDisabled)
            {
                SocialNetworkIndex = 1;
            }
        }

        /// <summary>
        /// Asks the user whether to change the language, which restarts the dashboard.
        /// </summary>
        private static bool ConfirmLanguageChange()
        {
            // Any result other than Yes counts as declining.
            return BackItUp.Common.CustomMessageBox.Show(Utilities.UtilityFunctions.LoadString("IDS_CHANGE_LANGUAGE_WARNING"), BackItUp.App.AppTitle,
                                                       MessageBoxButton.YesNo,
                                                       MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Runs action later on the dashboard's thread. This and ConfirmLanguageChange hold the
        /// setters' calls into the WPF application, so that the settings can be read and written
        /// where WPF is missing (Mono fails a method that names a WPF type as a whole).
        /// </summary>
        private static void BeginInvoke(Action action)
        {
            // Returns at once, and the action runs later on the dispatcher's thread after the
            // calling setter has finished.
            Ellemex.Framework.Wpf.EllemexApplication.Current.Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// A kind of job has finished for the first time (its Rated mark is set): the user is
        /// asked to rate the dashboard, unless it is rated already or the settings are being read.
        /// </summary>
        private void OfferRating(bool offered)
        {
            // A false mark never prompts.
            if (offered && !IsRated && !SettingsViewModel.Instance.IsDeserializing)
            {
                MainWindowViewModel.Instance.OfferRating();
            }
        }

        /// <summary>
        /// Sets the index without the setter's prompt, culture switch, saving or restart, and
        /// leaves bRevert and oldvalue as they are; only the change notification is raised.
        /// </summary>
        public void SetLanguageIndex(int index)
        {
            _languageIndex = index;
            OnPropertyChanged("LanguageIndex");
        }
    }
    /// <summary>
    /// Adds no members of its own to ModelBase.
    /// </summary>
    [Serializable]
    public class DevicesSettings : ModelBase
    {
    }
}
