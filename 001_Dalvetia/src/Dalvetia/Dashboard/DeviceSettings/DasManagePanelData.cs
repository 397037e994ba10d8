/*
 * Backs a device settings panel with bindable state for four features: disk power timeout, LED
 * state, a drive diagnostic and video thumbnail generation. The constructor copies settings from a
 * DeviceSettingInfo, builds localized option lists from the power and LED enums, may start a
 * background registration lookup, and resumes a diagnostic or thumbnail run that is already under
 * way. Choosing an option in either list writes the new state to the device through the resolved
 * IDEVIFServiceWrapper. Long work runs on BackgroundWorker instances or background threads, which
 * push progress to the UI through Dispatcher.Invoke. Thumbnail progress, counts and the run flag
 * live on the shared device entry found by serial number, so another panel for the same device can
 * follow a run started here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.WindowsAPICodePack.Taskbar;
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.Models;
using Ellemex.Framework.Wpf;
using Dalvetia.Dashboard;
using Dalvetia.Dashboard.Controls;
using Dalvetia.Dashboard.DASServiceWrapper;
using Dalvetia.Dashboard.DASServiceWrapper.DEVIFService;
using Dalvetia.Dashboard.Devices;
using Dalvetia.Dashboard.DependencyInjection;
using Dalvetia.Dashboard.FileExplorer;
using Dalvetia.Dashboard.Properties;
using Utilities;
using Utilities.Log;
using BackItUp.Common;

namespace Dalvetia.Dashboard.DeviceSettings
{
    public class DasManagePanelData : ModelBase, IManagePanelData
    {
        /// <summary>
        /// Thread that scans the partitions and creates thumbnails through GetThumbnails_Progress;
        /// the cancel command aborts it.
        /// </summary>
        private Thread _m_thread;

        /// <summary>
        /// Thread that only follows a run already recorded on the shared device, through
        /// GetThumbnails_Already; the cancel command aborts it too.
        /// </summary>
        private Thread _update_thread;
        private string _powerTitle;
        private string _powerDesc;
        private string _LEDSTitle;
        private string _LEDSDesc;
        private string _thumbnailsTitle;
        private string _thumbnailsDesc;
        private string _driveTestTitle;
        private string _driveTestDesc;
        private string _driveTestResult;
        private string _deviceID;

        /// <summary>
        /// IsShowButton, IsShowProgress and IsShowDetail pick the thumbnail view. Every code path
        /// that changes them sets all three so that exactly one is true, and the initial values
        /// show the start button.
        /// </summary>
        public bool _isShowButton = true;
        private bool _isSupportPowerSetting;
        private bool _isSupportLedSetting;
        private bool _isDriveTesting;
        public bool _isShowProgress;
        public bool _isShowDetail;
        /// <summary>
        /// Estimated minutes left, kept as text and formatted into ThumbnailsDescription.
        /// </summary>
        private string _thumbnailsTime = "0";
        private string _thumbnailsDescription = string.Empty;
        private string _thumbnailsDetail = string.Empty;
        private int _driveTestPercent;
        private int _thumbnailsPercent;
        /// <summary>
        /// Failure-reason lines for the detail page, appended when a run finishes; nothing in this
        /// class clears it.
        /// </summary>
        private List<string> _thumbnailsFailedList = new List<string>();
        /// <summary>
        /// Request built by DriveTest from the device info and passed to every status poll of the
        /// same run.
        /// </summary>
        private DeviceDiagnostic deviceDiagnostic;
        private bool _driveTestResultIsTrue;
        private string productId;
        private string serialnumber;
        private Window owner;

        private ObservableCollection<string> _timeOptions;
        private ObservableCollection<string> _LEDsOptions;
        /// <summary>
        /// A value of -1 means no selection. The LED setter relies on its field still holding -1 to
        /// tell the constructor's first assignment apart from a user change.
        /// </summary>
        private int _timeSelectedIndex = -1;
        private int _LEDSelectedIndex = -1;
        private IDEVIFServiceWrapper _devifServiceWrapper;
        /// <summary>
        /// Maps each display string in TimeOptions back to its DiskPowerState, so a selected index
        /// can be turned into a state to write; lsDict does the same for LedStatus.
        /// </summary>
        private Dictionary<string, DiskPowerState> dpsDict;
        private Dictionary<string, LedStatus> lsDict;
        private DeviceSettingInfo _dsi;
        /// <summary>
        /// Worker that runs the registration lookup for this panel's serial number off the UI
        /// thread.
        /// </summary>
        private BackgroundWorker bwCheckRegistered;
        /// <summary>
        /// Video paths found by the scan. GetThumbnails_Progress clears it at the start of each run
        /// and then reads its Count for progress and the summary.
        /// </summary>
        public List<string> thumbnailsList = new List<string>();
        private bool _isHide;
        private bool _isDefault;
        #region ICommand members
        private ICommand _cancelThumbnailsCommand;
        private ICommand _seeDetailCommand;
        private ICommand _closeThumbnailsPageCmd;
        #endregion
        /// <summary>
        /// Order matters here: DevifServiceWrapper is assigned before the option lists and
        /// DriveTest, and those read the _devifServiceWrapper field directly.
        /// </summary>
        public DasManagePanelData(DeviceSettingInfo dsi)
        {
            // With a null info the object keeps all its defaults: empty option lists, no device
            // selected and no diagnostic.
            if (dsi == null)
                return;
            // Any exception below ends setup early and is swallowed, so later steps such as the
            // LED list or DriveTest may be left undone.
            try
            {
                _dsi = dsi;
                // Setting the flag before the lookup stops another panel built from the same info
                // object from starting a second check. The worker later overwrites it with the
                // lookup result.
                if (!dsi.IsRegister)
                {
                    dsi.IsRegister = true;
                    bwCheckRegistered = new BackgroundWorker();
                    try
                    {
                        //check registered
                        var req = DeviceManager.DeviceListView.Where(i => i.IsRegister == false && i.IsConnecting == true && i.IsDalvetiaDevice == true && i.DeviceType == DeviceType.eDalvetiaDas);
                        bwCheckRegistered.DoWork += CheckDevicesRegister_process;
                        bwCheckRegistered.RunWorkerCompleted += CheckDevicesRegister_Completed;
                        // The serial number reaches CheckDevicesRegister_process as e.Argument.
                        bwCheckRegistered.RunWorkerAsync(dsi.SerialNumber);
                    }
                    catch
                    {
                    }
                }
                IsHide = dsi.IsHidden;
                IsDefault = dsi.IsDefault;
                PowerTitle = UtilityFunctions.LoadString("IDS_MANAGE_POWER_TITLE");
                PowerDesc = UtilityFunctions.LoadString("IDS_MANAGE_POWER_DESC");
                LEDSTitle = UtilityFunctions.LoadString("IDS_MANAGE_LEDS_TITLE");
                LEDSDesc = UtilityFunctions.LoadString("IDS_MANAGE_LEDS_DESC");
                ThumbnailsTitle = UtilityFunctions.LoadString("IDS_THUMBNAILS_TITLE");
                ThumbnailsDesc = UtilityFunctions.LoadString("IDS_THUMBNAILS_DESC");
                DriveTestTitle = UtilityFunctions.LoadString("IDS_MANAGE_DRIVETEST_TITLE");
                DriveTestDesc = UtilityFunctions.LoadString("IDS_MANAGE_DRIVETEST_DESC");
                DeviceID = dsi.DeviceID;
                IsSupportLedSetting = dsi.IsSupportLedSetting;
                IsSupportPowerSetting = dsi.IsSupportPowerSetting;
                productId = dsi.ProductID;
                serialnumber = dsi.SerialNumber;
                // SetSelected makes the following wrapper calls, such as reading the power and LED
                // state, act on this device's ID.
                DevifServiceWrapper = DependencyInjection.Container.Instance.Resolve<IDEVIFServiceWrapper>();
                DevifServiceWrapper.SetSelected(dsi.DeviceID);

                // When a run is already going for this device it is followed rather than
                // restarted: passing false picks GetThumbnails_Already.
                if (dsi.IsGettingThumbmail)
                {
                    GetThumbnails(false);
                }

                dpsDict = new Dictionary<string, DiskPowerState>();
                if (IsSupportPowerSetting)
                {
                    // Each enum value with a non-empty display string becomes an option, in enum
                    // order; Unknown formats to empty and is left out. If two values format to the
                    // same text, the map keeps the later value while the list shows the text
                    // twice.
                    foreach (var dps in Enum.GetValues(typeof(DiskPowerState)))
                    {
                        string dpsString = GetPowerStateString((DiskPowerState)dps);
                        if (!String.IsNullOrEmpty(dpsString))
                        {
                            dpsDict[dpsString] = (DiskPowerState)dps;
                            TimeOptions.Add(dpsString);
                        }
                    }
                    // Selecting the device's current state finds nothing to write in the setter.
                    // If that state isn't listed, IndexOf gives -1, and replacing it with 0 makes
                    // the setter apply the first option to the device; an empty list makes that
                    // lookup throw into the catch below.
                    TimeSelectedIndex = TimeOptions.IndexOf(GetPowerStateString(DevifServiceWrapper.GetSelectedDevicePowerSettings(false)));
                    if (TimeSelectedIndex == -1)
                        TimeSelectedIndex = 0;
                }

                lsDict = new Dictionary<string, LedStatus>();
                if (IsSupportLedSetting)
                {
                    foreach (var ls in Enum.GetValues(typeof(LedStatus)))
                    {
                        string lsString = GetLedStateString((LedStatus)ls);
                        if (!String.IsNullOrEmpty(lsString))
                        {
                            lsDict[lsString] = (LedStatus)ls;
                            LEDsOptions.Add(lsString);
                        }
                    }
                    // No fallback here: when the current LED state isn't listed the index stays -1
                    // and the setter writes nothing.
                    LEDSelectedIndex = LEDsOptions.IndexOf(GetLedStateString(DevifServiceWrapper.GetLedStatus()));
                }
                // With true, a diagnostic is only resumed when the device reports one running; a
                // new one is never started from here.
                DriveTest(true);
            }
            catch (Exception)
            {
            }
        }

        #region Display
        public bool IsHide
        {
            get
            {
                return _isHide;
            }
            set
            {
                if (_isHide != value)
                {
                    _isHide = value;
                    OnPropertyChanged("IsHide");
                }
            }
        }

        public bool IsDefault
        {
            get
            {
                return _isDefault;
            }
            set
            {
                if (_isDefault != value)
                {
                    _isDefault = value;
                    OnPropertyChanged("IsDefault");
                }
            }
        }
        #endregion


        #region Drivetest
        /// <summary>
        /// Also raises DriveTestResultInfoColor, because that brush is derived from this value.
        /// </summary>
        public bool DriveTestResultIsTrue
        {
            get { return _driveTestResultIsTrue; }
            set
            {
                _driveTestResultIsTrue = value;
                OnPropertyChanged("DriveTestResultIsTrue");
                OnPropertyChanged("DriveTestResultInfoColor");
            }
        }

        /// <summary>
        /// Green after a pass, red in every other case, including before any test has finished.
        /// </summary>
        public SolidColorBrush DriveTestResultInfoColor
        {
            get
            {
                if (_driveTestResultIsTrue)
                    return Brushes.LawnGreen;
                return Brushes.Red;
            }
        }

        public int DriveTestPercent
        {
            get { return _driveTestPercent; }
            set
            {
                _driveTestPercent = value;
                OnPropertyChanged("DriveTestPercent");
            }
        }
        #endregion


        #region Thumbnails
        public int ThumbnailsPercent
        {
            get { return _thumbnailsPercent; }
            set
            {
                _thumbnailsPercent = value;
                OnPropertyChanged("ThumbnailsPercent");
            }
        }
        /// <summary>
        /// Also raises ThumbnailsDescription, because that text embeds this value.
        /// </summary>
        public string ThumbnailsTime
        {
            get { return _thumbnailsTime; }
            set
            {
                _thumbnailsTime = value;
                OnPropertyChanged("ThumbnailsTime");
                OnPropertyChanged("ThumbnailsDescription");
            }
        }
        public string ThumbnailsDescription
        {
            get
            {
                // Every read rebuilds the text from the localized format and ThumbnailsTime, so a
                // value given to the setter lasts only until the next read.
                _thumbnailsDescription = String.Format(UtilityFunctions.LoadString("IDS_VIDEOTHUMBNAILS_GENERATING_DESC"), ThumbnailsTime);
                return _thumbnailsDescription;
            }
            set
            {
                _thumbnailsDescription = value;
                OnPropertyChanged("ThumbnailsDescription");
            }
        }

        public bool IsDriveTesting
        {
            get
            {
                return _isDriveTesting;
            }
            set
            {
                _isDriveTesting = value;
                OnPropertyChanged("IsDriveTesting");
            }
        }

        public bool IsShowButton
        {
            get
            {
                return _isShowButton;
            }
            set
            {
                _isShowButton = value;
                OnPropertyChanged("IsShowButton");
            }
        }

        public bool IsShowProgress
        {
            get
            {
                return _isShowProgress;
            }
            set
            {
                _isShowProgress = value;
                OnPropertyChanged("IsShowProgress");
            }
        }

        public bool IsShowDetail
        {
            get
            {
                return _isShowDetail;
            }
            set
            {
                _isShowDetail = value;
                OnPropertyChanged("IsShowDetail");
            }
        }

        public string ThumbnailsDetail
        {
            get
            {
                return _thumbnailsDetail;
            }
            set
            {
                _thumbnailsDetail = value;
                OnPropertyChanged("ThumbnailsDetail");
            }
        }

        public List<string> ThumbnailsFailedList
        {
            get
            {
                return _thumbnailsFailedList;
            }
            set
            {
                _thumbnailsFailedList = value;
                OnPropertyChanged("ThumbnailsFailedList");
            }
        }

        public ICommand CancelThumbnailsCommand
        {
            get
            {
                // Each command is created once on first access and reused; CanExcute lets all
                // three run at any time.
                if (_cancelThumbnailsCommand == null)
                {
                    _cancelThumbnailsCommand = new DelegateCommand<object>(OnCancelThumbnailsCommand, CanExcute);
                }
                return _cancelThumbnailsCommand;
            }
        }

        public ICommand SeeDetailCommand
        {
            get
            {
                if (_seeDetailCommand == null)
                {
                    _seeDetailCommand = new DelegateCommand<object>(OnSeeDetailCommand, CanExcute);
                }
                return _seeDetailCommand;
            }
        }

        public ICommand CloseThumbnailsPageCmd
        {
            get
            {
                if (_closeThumbnailsPageCmd == null)
                {
                    _closeThumbnailsPageCmd = new DelegateCommand<object>(OnCloseThumbnailsPageCmd, CanExcute);
                }
                return _closeThumbnailsPageCmd;
            }
        }

        protected bool CanExcute(object parameter)
        {
            return true;
        }
        #endregion

        #region Properties
        public double PowerSettingPanelWidth
        {
            get
            {
                // A width of 236 shows the power panel and 0 collapses it; the
                // IsSupportPowerSetting setter raises a change for this property.
                return _isSupportPowerSetting == true ? 236 : 0;
            }
        }
        public double LedSettingPanelWidth
        {
            get
            {
                // Same rule for the LED panel, driven by IsSupportLedSetting.
                return _isSupportLedSetting == true ? 236 : 0;
            }
        }

        public bool IsSupportLedSetting
        {
            get
            {
                return _isSupportLedSetting;
            }
            set
            {
                _isSupportLedSetting = value;
                OnPropertyChanged("IsSupportLedSetting");
                OnPropertyChanged("LedSettingPanelWidth");
            }
        }

        public bool IsSupportPowerSetting
        {
            get
            {
                return _isSupportPowerSetting;
            }
            set
            {
                _isSupportPowerSetting = value;
                OnPropertyChanged("IsSupportPowerSetting");
                OnPropertyChanged("PowerSettingPanelWidth");
            }
        }

        public string DeviceID
        {
            get
            {
                return this._deviceID;
            }
            set
            {
                _deviceID = value;
                OnPropertyChanged("DeviceID");
            }
        }
        public IDEVIFServiceWrapper DevifServiceWrapper
        {
            get
            {
                // Resolved lazily when still null. Members that use the _devifServiceWrapper field
                // directly bypass this and rely on the constructor having assigned it.
                if (_devifServiceWrapper == null)
                    _devifServiceWrapper = DependencyInjection.Container.Instance.Resolve<IDEVIFServiceWrapper>();
                return _devifServiceWrapper;
            }
            set { _devifServiceWrapper = value; }
        }

        public string PowerTitle
        {
            get
            {
                return _powerTitle;
            }
            set
            {
                _powerTitle = value;
                OnPropertyChanged("PowerTitle");
            }
        }

        public string PowerDesc
        {
            get
            {
                return _powerDesc;
            }
            set
            {
                _powerDesc = value;
                OnPropertyChanged("PowerDesc");
            }
        }

        public string LEDSTitle
        {
            get
            {
                return _LEDSTitle;
            }
            set
            {
                _LEDSTitle = value;
                OnPropertyChanged("LEDSTitle");
            }
        }

        public string LEDSDesc
        {
            get
            {
                return _LEDSDesc;
            }
            set
            {
                _LEDSDesc = value;
                OnPropertyChanged("LEDSDesc");
            }
        }
        public string ThumbnailsTitle
        {
            get
            {
                return _thumbnailsTitle;
            }
            set
            {
                _thumbnailsTitle = value;
                OnPropertyChanged("ThumbnailsTitle");
            }
        }

        public bool IsCanDoThumbnail
        {
            get
            {
                OperatingSystem osInfo = Environment.OSVersion;
                // Returns false only when the OS reports Windows NT with version 5.1, and true for
                // every other platform or version.
                if (osInfo.Platform == PlatformID.Win32NT && osInfo.Version.Major == 5 && osInfo.Version.Minor == 1)
                    return false;
                return true;
            }
        }

        public string ThumbnailsDesc
        {
            get
            {
                return _thumbnailsDesc;
            }
            set
            {
                _thumbnailsDesc = value;
                OnPropertyChanged("ThumbnailsDesc");
            }
        }
        public string DriveTestTitle
        {
            get
            {
                return _driveTestTitle;
            }
            set
            {
                _driveTestTitle = value;
                OnPropertyChanged("DriveTestTitle");
            }
        }

        public string DriveTestResult
        {
            get
            {
                return _driveTestResult;
            }
            set
            {
                _driveTestResult = value;
                OnPropertyChanged("DriveTestResult");
            }
        }

        public string DriveTestDesc
        {
            get
            {
                return _driveTestDesc;
            }
            set
            {
                _driveTestDesc = value;
                OnPropertyChanged("DriveTestDesc");
            }
        }

        public ObservableCollection<string> TimeOptions
        {
            get
            {
                // Created on first access. The constructor fills it once, and nothing in this
                // class removes items, so indexes into it stay stable.
                if (_timeOptions == null)
                {
                    _timeOptions = new ObservableCollection<string>();
                }
                return _timeOptions;
            }
        }

        public ObservableCollection<string> LEDsOptions
        {
            get
            {
                if (_LEDsOptions == null)
                {
                    _LEDsOptions = new ObservableCollection<string>();
                }
                return _LEDsOptions;
            }
        }

        public int TimeSelectedIndex
        {
            get
            {
                return _timeSelectedIndex;
            }
            set
            {
                // The new index is stored first and then compared with the position of the
                // device's current state. Only a difference leads to a write, so syncing the UI to
                // the device or re-selecting the current state doesn't call SetPowerState.
                _timeSelectedIndex = value;
                string currentValue = GetPowerStateString(_devifServiceWrapper.GetSelectedDevicePowerSettings(false));
                if (_timeSelectedIndex != TimeOptions.IndexOf(currentValue))
                {
                    // Precondition: when the index differs from the current state's position it
                    // must be a valid position in TimeOptions, or this lookup throws.
                    DiskPowerState dps = dpsDict[TimeOptions[_timeSelectedIndex]];
                    if (_devifServiceWrapper.SetPowerState(dps))
                    {
                        // Reads the state back after a successful write, so the recorded value is
                        // what the device now reports rather than what was requested.
                        DiskPowerState currentDps = _devifServiceWrapper.GetSelectedDevicePowerSettings(false);
                        string power = "";
                        // The value is reported as whole minutes. For example, TwoHours becomes
                        // "120". Values not listed here are reported as an empty string.
                        switch (currentDps)
                        {
                                case DiskPowerState.Never:
                                    power = "never";
                                    break;
                                case DiskPowerState.ThreeMinutes:
                                    power = "3";
                                    break;
                                case DiskPowerState.FourMinutes:
                                    power = "4";
                                    break;
                                case DiskPowerState.FiveMinutes:
                                    power = "5";
                                    break;
                                case DiskPowerState.TenMinutes:
                                    power = "10";
                                    break;
                                case DiskPowerState.FifteenMinutes:
                                    power = "15";
                                    break;
                                case DiskPowerState.ThirtyMinutes:
                                    power = "30";
                                    break;
                                case DiskPowerState.OneHour:
                                    power = "60";
                                    break;
                                case DiskPowerState.TwoHours:
                                    power = "120";
                                    break;
                                case DiskPowerState.ThreeHours:
                                    power = "180";
                                    break;
                                case DiskPowerState.FourHours:
                                    power = "240";
                                    break;
                                case DiskPowerState.FiveHours:
                                    power = "300";
                                    break;
                        }
                        // Recorded only when SetPowerState reports success and the device was
                        // actually asked to change.
                        UserDataCollection.NewUserDataHelper.Instance.Power(this.serialnumber, power);
                    }
                }
                OnPropertyChanged("TimeSelectedIndex");

            }
        }

        public int LEDSelectedIndex
        {
            get
            {
                return _LEDSelectedIndex;
            }
            set
            {
                // Skipped on the first assignment, while the field still holds -1, so the
                // constructor's sync isn't tracked. Every later assignment is tracked, even one
                // matching the current state: index 0 is reported as off and any other index as
                // on.
                if (_LEDSelectedIndex != -1)
                {
                    var value_str = "LED On";
                    if(value == 0)
                    {
                        value_str = "LED Off";
                    }
                    AnalyticsHelper.TrackEvent("Device DAS", 2, "Manage", value_str, "0");
                    UserDataCollection.NewUserDataHelper.Instance.LED(this.serialnumber, value != 0);
                }
                _LEDSelectedIndex = value;
                // As with power, a write happens only when the new index differs from the position
                // of the device's current LED state in LEDsOptions.
                string currentValue = GetLedStateString(_devifServiceWrapper.GetLedStatus());
                if (_LEDSelectedIndex != LEDsOptions.IndexOf(currentValue))
                {
                    LedStatus ls = lsDict[LEDsOptions[_LEDSelectedIndex]];
                    _devifServiceWrapper.SetLedStatus(ls);
                }
                OnPropertyChanged("LEDSelectedIndex");
            }
        }

        public bool IsDisplayInfo
        {
            get
            {
                // Always true; assignments are ignored.
                return true;
            }
            set
            { }
        }
        #endregion

        #region Manage Panel Action
        public void ResetPowerState()
        {
            // Reads the setting with the flag set to true, applies it, then moves the selection to
            // it. The setter then finds the index already matches the device and doesn't write
            // again.
            if (DevifServiceWrapper.SetPowerState(_devifServiceWrapper.GetSelectedDevicePowerSettings(true)))
            {
                TimeSelectedIndex = TimeOptions.IndexOf(GetPowerStateString(_devifServiceWrapper.GetSelectedDevicePowerSettings(true)));
            }
        }

        public void ClickTestFaildInfo()
        {
            // Opens a support web page with the shell's default handler for the address.
            Process.Start("http://www.support.example/www/en-us/support/warranty_%26_returns_assistance");
        }

        /// <summary>
        /// Runs on the worker thread and polls every 500 ms. It ends when the status reaches 100
        /// percent or once bDiagnostic is false, so a run that SendDiagnostic failed to start
        /// returns at once.
        /// </summary>
        public void DeviceDiagnostic_Progress(object sender, DoWorkEventArgs e)
        {
            IsDriveTesting = true;
            while (bDiagnostic)
            {
                // If anything clears the flag while polling goes on, it is set again on the next
                // pass.
                if (IsDriveTesting == false)
                {
                    IsDriveTesting = true;
                }
                Thread.Sleep(500);
                // An exception from the poll ends DoWork. The stored status then holds the last
                // percent below 100, so the completion handler reports a failure.
                diagnosticStatu = _devifServiceWrapper.PullDiagnosticStatus(deviceDiagnostic);
                DriveTestPercent = diagnosticStatu.Percent;

                if (diagnosticStatu.Percent == 100)
                {
                    return;
                }
            }
        }

        private void DeviceDiagnostic_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            // A pass needs both a still-active run flag and a final status of exactly 100. For
            // example, if SendDiagnostic returned false the flag is false and the result is FAIL
            // whatever the status holds.
            DriveTestResultIsTrue = bDiagnostic && diagnosticStatu != null && diagnosticStatu.Percent == 100;
            DriveTestResult = DriveTestResultIsTrue ? UtilityFunctions.LoadString("IDS_PASS") : UtilityFunctions.LoadString("IDS_FAIL");
            // All diagnostic state goes back to idle, so a later DriveTest call starts from a
            // clean slate.
            DriveTestPercent = 0;
            IsDriveTesting = false;
            diagnosticStatu = null;
            bDiagnostic = false;

            UserDataCollection.NewUserDataHelper.Instance.DriveTest(this.serialnumber, DriveTestResultIsTrue);
        }

        /// <summary>
        /// Latest polled status and a flag marking a run as active; DriveTest, the poller and the
        /// completion handler all write them.
        /// </summary>
        private DeviceDiagnosticStatus diagnosticStatu;
        private bool bDiagnostic = false;

        /// <summary>
        /// Builds a request from the device info and pulls the current status. A percent strictly
        /// between 0 and 100 means a run is already going, and it is followed rather than
        /// restarted. With bFromInit true and nothing running it returns; otherwise SendDiagnostic
        /// starts a run, and a poll worker starts in both cases.
        /// </summary>
        public void DriveTest(bool bFromInit)
        {
            try
            {
                // Clears the previous PASS or FAIL text before checking again.
                DriveTestResult = "";
                deviceDiagnostic = new DeviceDiagnostic();
                DeviceInfo deviceInfo = _devifServiceWrapper.GetDeviceInfo(DeviceID);
                DevifServiceWrapper.SetSelected(DeviceID);
                deviceDiagnostic.IsMini = deviceInfo.Mini;
                deviceDiagnostic.IsRaid01Supported = deviceInfo.Raid01Supported;
                deviceDiagnostic.IsRaid0Supported = deviceInfo.Raid0Supported;
                deviceDiagnostic.IsSAT = deviceInfo.Sat;
                if (_devifServiceWrapper != null)
                    diagnosticStatu = _devifServiceWrapper.PullDiagnosticStatus(deviceDiagnostic);
                if (diagnosticStatu != null && diagnosticStatu.Percent != 0 && diagnosticStatu.Percent != 100)
                    bDiagnostic = true;
                if (bFromInit && !bDiagnostic)
                {
                    return;
                }

                if (!bDiagnostic)
                {
                    bDiagnostic = _devifServiceWrapper.SendDiagnostic(deviceDiagnostic);
                }

                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += DeviceDiagnostic_Progress;
                bw.RunWorkerCompleted += DeviceDiagnostic_Completed;
                // When started on the UI thread, RunWorkerCompleted is raised back on that thread,
                // so the result properties are set there.
                bw.RunWorkerAsync();
            }
            catch (Exception)
            {
                // On any exception the diagnostic state goes back to idle, and no result text is
                // set.
                DriveTestPercent = 0;
                IsDriveTesting = false;
                diagnosticStatu = null;
                bDiagnostic = false;
            }
        }

        #endregion

        /// <summary>
        /// true starts a new scan-and-create run on _m_thread; false starts _update_thread, which
        /// only follows a run recorded on the shared device. Both threads are background threads
        /// and don't keep the process alive.
        /// </summary>
        public void GetThumbnails(bool bFromInit)
        {
            try
            {
                // Switches to the progress view before any lookup. With no matching device or no
                // partition roots, the detail view is shown instead and no thread starts.
                IsShowButton = false;
                IsShowDetail = false;
                IsShowProgress = true;

                IDeviceData device = DeviceManager.DeviceListView.FirstOrDefault(o => o.SerialNumber == serialnumber);
                if (device == null || device.PartitionsRootPath == null)
                {
                    IsShowButton = false;
                    IsShowDetail = true;
                    IsShowProgress = false;
                    return;
                }
                if (bFromInit)
                {
                    _m_thread = new Thread(new ThreadStart(GetThumbnails_Progress));
                    _m_thread.IsBackground = true;
                    _m_thread.Start();
                }
                else
                {
                    _update_thread = new Thread(new ThreadStart(GetThumbnails_Already));
                    _update_thread.IsBackground = true;
                    _update_thread.Start();
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Recursively collects video files under path into thumbnailsList. A path that isn't a
        /// directory is treated as a single file and added when its extension matches. Each call
        /// looks the device up again and checks its run flag, so after a cancel every remaining
        /// subdirectory returns at once.
        /// </summary>
        public void GetThumbnailsList(string path, List<string> extensions)
        {
            try
            {
                IDeviceData device = DeviceManager.DeviceListView.FirstOrDefault(o => o.SerialNumber == serialnumber);
                if (device == null || device.IsGettingThumbmail == false)
                    return;

                if (Directory.Exists(path) == false)
                {
                    if (IsVedioFile(path, extensions))
                    {
                        thumbnailsList.Add(path);
                    }
                }
                else
                {
                    DirectoryInfo directory = new DirectoryInfo(path);

                    IEnumerable<FileInfo> csFiles = directory.EnumerateFiles();
                    if (csFiles != null)
                    {
                        foreach (FileInfo file in csFiles)
                        {
                            // A failure on one file is swallowed and the walk goes on; a failure
                            // while enumerating a directory drops the rest of that directory and
                            // its subtree.
                            try
                            {
                                // The run flag is checked before each file, so cancelling stops
                                // the walk at the next file and shows the start button.
                                if (device == null || device.IsGettingThumbmail == false)
                                {
                                    IsShowButton = true;
                                    IsShowDetail = false;
                                    IsShowProgress = false;
                                    return;
                                } if (IsVedioFile(file.FullName, extensions))
                                {
                                    thumbnailsList.Add(file.FullName);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }

                    // Subdirectories are kept or skipped by CommonProvider.CheckFileAttributes
                    // before recursing.
                    var directories = Directory.EnumerateDirectories(path).Where(o => CommonProvider.CheckFileAttributes(o));
                    foreach (var subdir in directories)
                    {
                        GetThumbnailsList(subdir, extensions);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Runs on _m_thread. Progress is staged: 1 percent while each root is scanned, 2 once
        /// scanning ends, then 2 to 100 as files are processed. Percent, counts and the run flag
        /// are written to the shared device so GetThumbnails_Already in another panel can follow.
        /// </summary>
        public void GetThumbnails_Progress()
        {
            thumbnailsList.Clear();
            IDeviceData device = DeviceManager.DeviceListView.FirstOrDefault(o => o.SerialNumber == serialnumber);
            if (device == null || device.PartitionsRootPath == null)
            {
                IsShowProgress = false;
                IsShowButton = false;
                IsShowDetail = true;
                return;
            }
            var paths = device.PartitionsRootPath;
            // Resets the shared progress and marks a run as active; the cancel command clears this
            // flag, and each loop below checks it.
            device.IsGettingThumbmail = true;
            device.ThumbmailPercent = 0;
            device.SucceedCount = 0;
            device.FailCount = 0;

            List<string> extensions = new List<string>();
            string s = "asf,avi,dat,divx,flv,ifo,iso,m2ts,mkv,mov,m4v,mp4,mpeg,mpg,mts,rm,rmvb,sami,smi,srt,sub,tp,trp,ts,vob,wmv,xvid,";
            s.TrimEnd(new char[] { ',' });
            // Splitting the comma list gives lowercase extensions without dots, and IsVedioFile
            // compares a lowercased file extension against them.
            string[] sArray = "asf,avi,dat,divx,flv,ifo,iso,m2ts,mkv,mov,m4v,mp4,mpeg,mpg,mts,rm,rmvb,sami,smi,srt,sub,tp,trp,ts,vob,wmv,xvid,".Split(',');
            foreach (string i in sArray)
            {
                extensions.Add(i);
            }
            foreach (string rootPath in paths)
            {
                // A cancel between roots stops the run here and shows the start button.
                if (device.IsGettingThumbmail == false)
                {
                    //cancel
                    IsShowButton = true;
                    IsShowDetail = false;
                    IsShowProgress = false;
                    return;
                }
                if (string.IsNullOrEmpty(rootPath))
                    continue;
                if (!Directory.Exists(rootPath))
                {
                    continue;
                }
                // Dispatcher.Invoke runs this on the UI thread and waits, so the bound percent and
                // estimate update before the root is walked.
                Invoke(() =>
                {
                    ThumbnailsPercent = device.ThumbmailPercent = 1;
                    ThumbnailsTime = "30";
                });
                GetThumbnailsList(rootPath, extensions);
            }
            Invoke(() =>
            {
                ThumbnailsPercent = device.ThumbmailPercent = 2;
                ThumbnailsTime = "30";
            });

            int completecount = 0;
            int successdcount = 0;
            int fail_unknowcount = 0;
            int fail_FileNotExistcount = 0;

            // With no videos found the run ends at once with a zero-of-zero summary and the detail
            // view, and no usage data is recorded.
            if (thumbnailsList.Count == 0)
            {
                IsShowButton = false;
                IsShowDetail = true;
                IsShowProgress = false;

                device.IsGettingThumbmail = false;
                ThumbnailsDetail = String.Format(UtilityFunctions.LoadString("IDS_THUMBNAILS_SUCCEED_COUNT"), successdcount.ToString(), thumbnailsList.Count.ToString());
                device.SucceedCount = successdcount;
                device.FailCount = thumbnailsList.Count - successdcount;

                if (fail_unknowcount != 0)
                {
                    string strUnknow = String.Format(UtilityFunctions.LoadString("IDS_THUMBNAILS_FAILEDREASON_UNKNOWN"), fail_unknowcount.ToString());
                    ThumbnailsFailedList.Add(strUnknow);
                }
                if (fail_FileNotExistcount != 0)
                {
                    string strNotExisit = String.Format(UtilityFunctions.LoadString("IDS_THUMBNAILS_FAILEDREASON_UNKNOWN"), fail_FileNotExistcount.ToString());
                    ThumbnailsFailedList.Add(strNotExisit);
                }
                return;
            }

            foreach (var video in thumbnailsList)
            {
                // Start time for this file, used below to turn the per-file duration into an
                // estimate for the rest.
                DateTime BeginTime = System.DateTime.Now;
                if (string.IsNullOrEmpty(video))
                    continue;

                if (device.IsGettingThumbmail == false)
                {
                    IsShowButton = true;
                    IsShowDetail = false;
                    IsShowProgress = false;
                    return;
                }
                // Each file counts as complete whatever the outcome, and the returned reason picks
                // which counter rises; any reason other than the three checked raises only the
                // complete count.
                ThumbnailFailedReason thumReason = DashboardUtilityFunctions.CreateVideoThumbnail(video, "");
                completecount++;
                if (thumReason == ThumbnailFailedReason.None)
                    successdcount++;
                else if (thumReason == ThumbnailFailedReason.Unknown)
                    fail_unknowcount++;
                else if (thumReason == ThumbnailFailedReason.FileNotExist)
                    fail_FileNotExistcount++;
                Invoke(() =>
                {
                    IsShowButton = false;
                    IsShowDetail = false;
                    IsShowProgress = true;
                    // Integer division spreads the 98 remaining points over the files. With 3
                    // files: 2 + 98 / 3 = 34, then 2 + 196 / 3 = 67, then 2 + 294 / 3 = 100.
                    ThumbnailsPercent = device.ThumbmailPercent = 2 + completecount * 98 / thumbnailsList.Count;
                    DateTime now_BeginTime = System.DateTime.Now;
                    double nMilliseconds = (now_BeginTime - BeginTime).TotalMilliseconds;
                    // Assumes every remaining file takes as long as this one. For example, 10
                    // files left at 4500 ms each gives 45000 ms, 0.75 minute, plus 0.5 is 1.25,
                    // converted to 1.
                    double nRemainder = (thumbnailsList.Count - completecount) * nMilliseconds;
                    double nMinute = nRemainder / 60000;

                    long nShowMinute = Convert.ToInt64((nMinute + 0.5));
                    // For a long the first test can't hold, so in effect only zero is raised to
                    // one minute. With no files left, 0.5 rounds to even as 0 and is shown as 1
                    // until the final step below sets it to 0.
                    nShowMinute = nShowMinute < 1 && nShowMinute > 0 || nShowMinute == 0 ? 1 : nShowMinute;
                    ThumbnailsTime = nShowMinute.ToString();

                    device.SucceedCount = successdcount;
                    // FailCount is the total found minus successes, so SucceedCount plus FailCount
                    // is the number of videos found, not the number processed so far.
                    device.FailCount = thumbnailsList.Count - successdcount;
                    // The percent reaches exactly 100 only when completecount equals the list
                    // count, so this summary is built once, after the last file.
                    if (ThumbnailsPercent == 100)
                    {
                        ThumbnailsTime = "0";
                        device.IsGettingThumbmail = false;
                        IsShowProgress = false;
                        IsShowButton = false;
                        IsShowDetail = true;
                        ThumbnailsDetail = String.Format(UtilityFunctions.LoadString("IDS_THUMBNAILS_SUCCEED_COUNT"), successdcount.ToString(), thumbnailsList.Count.ToString());
                        device.SucceedCount = successdcount;
                        device.FailCount = thumbnailsList.Count - successdcount;
                        if (fail_unknowcount != 0)
                        {
                            string strUnknow = String.Format(UtilityFunctions.LoadString("IDS_THUMBNAILS_FAILEDREASON_UNKNOWN"), fail_unknowcount.ToString());
                            ThumbnailsFailedList.Add(strUnknow);
                        }
                        if (fail_FileNotExistcount != 0)
                        {
                            string strNotExisit = String.Format(UtilityFunctions.LoadString("IDS_THUMBNAILS_FAILEDREASON_UNKNOWN"), fail_FileNotExistcount.ToString());
                            ThumbnailsFailedList.Add(strNotExisit);
                        }
                    }
                });
            }

            // Not reached when the run is cancelled or finds no videos, since those paths return
            // earlier.
            UserDataCollection.NewUserDataHelper.Instance.Thumbnail(serialnumber, successdcount);
        }

        /// <summary>
        /// Follows a run started elsewhere by polling the shared device every second until it
        /// reaches 100 percent. A stopped run with no successes ends the wait and shows the start
        /// button again; one cancelled after some successes shows the counts so far.
        /// </summary>
        public void GetThumbnails_Already()
        {
            // Runs on _update_thread. Without a device or partition roots the start button is
            // shown again.
            IDeviceData device = DeviceManager.DeviceListView.FirstOrDefault(o => o.SerialNumber == serialnumber);
            if (device == null || device.PartitionsRootPath == null)
            {
                IsShowButton = true;
                IsShowDetail = false;
                IsShowProgress = false;
                return;
            }
            while (true)
            {
                // This test comes first, so a stopped run with no successes shows the start button
                // even if it had failures.
                if (device.IsGettingThumbmail == false && device.SucceedCount == 0)
                {
                    IsShowButton = true;
                    IsShowDetail = false;
                    IsShowProgress = false;
                    break;
                }
                if (device.IsGettingThumbmail == false && device.ThumbmailPercent != 100)
                {
                    IsShowProgress = false;
                    IsShowButton = false;
                    IsShowDetail = true;
                    // The total shown is SucceedCount plus FailCount, which the scanning thread
                    // keeps equal to the number of videos found.
                    ThumbnailsDetail = String.Format(UtilityFunctions.LoadString("IDS_THUMBNAILS_SUCCEED_COUNT"), device.SucceedCount.ToString(), (device.SucceedCount + device.FailCount).ToString());
                    break;
                }
                // Set once off the UI thread and again inside Invoke, where reaching 100 also
                // switches to the detail view with the counts read from the device.
                ThumbnailsPercent = device.ThumbmailPercent;
                Invoke(() =>
                {
                    ThumbnailsPercent = device.ThumbmailPercent;
                    if (ThumbnailsPercent == 100)
                    {
                        device.IsGettingThumbmail = false;
                        IsShowProgress = false;
                        IsShowButton = false;
                        IsShowDetail = true;
                        ThumbnailsDetail = String.Format(UtilityFunctions.LoadString("IDS_THUMBNAILS_SUCCEED_COUNT"), device.SucceedCount.ToString(), (device.SucceedCount + device.FailCount).ToString());
                    }
                });
                // Checked after the Invoke so the finished summary is on screen before the thread
                // ends; otherwise the device is polled again in one second.
                if (device.ThumbmailPercent == 100)
                    return;
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Aborts both thumbnail threads, then clears the shared run flag and percent so any
        /// follower sees the run as stopped. The counts are kept, so the summary shows successes
        /// out of all videos found; any exception here is swallowed.
        /// </summary>
        private void OnCancelThumbnailsCommand(object parameter)
        {
            try
            {
                if (_m_thread != null)
                    _m_thread.Abort();
                if (_update_thread != null)
                    _update_thread.Abort();
                IDeviceData device = DeviceManager.DeviceListView.FirstOrDefault(o => o.SerialNumber == serialnumber);
                if (device != null)
                {
                    device.IsGettingThumbmail = false;
                    device.ThumbmailPercent = 0;
                    IsShowProgress = false;
                    IsShowButton = false;
                    IsShowDetail = true;
                    ThumbnailsDetail = String.Format(UtilityFunctions.LoadString("IDS_THUMBNAILS_SUCCEED_COUNT"), device.SucceedCount.ToString(), (device.SucceedCount + device.FailCount).ToString());
                }
            }
            catch (Exception)
            {
            }
        }

        private void OnSeeDetailCommand(object parameter)
        {
            // The page is constructed with this object and kept in owner so CloseThumbnailsPageCmd
            // can close it; ShowDialog blocks until the page closes.
            ThumbnailsDetailPage detailPage = new ThumbnailsDetailPage(this);
            detailPage.Owner = EllemexApplication.Current.MainWindow;
            owner = detailPage;
            detailPage.ShowDialog();
        }

        private void OnCloseThumbnailsPageCmd(object parameter)
        {
            // Precondition: SeeDetailCommand has opened a page first, since owner is null until
            // then.
            owner.Close();
        }

        private void Invoke(System.Action a)
        {
            // Runs the action synchronously on the application's UI dispatcher; the calling worker
            // thread waits until it has finished.
            System.Windows.Application.Current.Dispatcher.Invoke(a);
        }

        /// <summary>
        /// Takes the text after the last dot, lowercases it and compares it with each entry. For
        /// example, "D:\clips\Trip.MKV" gives "mkv", which matches.
        /// </summary>
        private bool IsVedioFile(string fileName, List<string> extensions)
        {
            int index = fileName.LastIndexOf('.');
            // A name with no dot, or whose only dot is its first character, has no extension and
            // is rejected.
            if (index <= 0) return false;
            string extension = fileName.Substring(index + 1);
            extension = extension.ToLower();

            foreach (var ext in extensions)
            {
                if (ext == extension)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Turns a power state into its display text. Names ending in Minute or Minutes are divided
        /// by 60 and names ending in Hour or Hours by 3600, so the values are taken as seconds: a
        /// value of 900 becomes 15 in the minutes format. Unknown becomes empty, Never gets its own
        /// string, and any other name is returned unchanged.
        /// </summary>
        private string GetPowerStateString(DiskPowerState dps)
        {
            string dpsString = dps.ToString();
            int num = 0;
            if (dpsString.EndsWith("Minutes") || dpsString.EndsWith("Minute"))
            {
                num = (int)dps / 60;
                dpsString = String.Format(UtilityFunctions.LoadString("IDS_MANAGE_POWER_TIME_MINUTES"), num);
            }
            if (dpsString.EndsWith("Hour"))
            {
                num = (int)dps / 3600;
                dpsString = String.Format(UtilityFunctions.LoadString("IDS_MANAGE_POWER_TIME_HOUR"), num);
            }
            // A name ending in Hours doesn't end in Hour, so the plural needs its own test and
            // format string.
            if (dpsString.EndsWith("Hours"))
            {
                num = (int)dps / 3600;
                dpsString = String.Format(UtilityFunctions.LoadString("IDS_MANAGE_POWER_TIME_HOURS"), num);
            }
            if (dpsString.Equals("Unknown"))
            {
                dpsString = "";
            }
            if (dpsString.Equals("Never"))
            {
                dpsString = UtilityFunctions.LoadString("IDS_MANAGE_POWER_TIME_NEVER");
            }
            return dpsString;
        }
        /// <summary>
        /// Same idea for LEDs: names ending in Unknown become empty so the constructor leaves them
        /// out, On and Off get localized strings, and other names are returned unchanged.
        /// </summary>
        private string GetLedStateString(LedStatus ls)
        {
            string lsString = ls.ToString();
            if (lsString.EndsWith("Unknown"))
            {
                lsString = "";
            }
            if (lsString.Equals("Off"))
            {
                lsString = UtilityFunctions.LoadString("IDS_MANAGE_LEDS_TURNOFF");
            }
            if (lsString.Equals("On"))
            {
                lsString = UtilityFunctions.LoadString("IDS_MANAGE_LEDS_TURNON");
            }
            return lsString;
        }

        /// <summary>
        /// Asks a web API whether the serial number is registered. The reply is searched for the
        /// literal text "registered":true rather than parsed, so any other spacing or form counts
        /// as not registered. An empty serial, a failed request or any exception gives false.
        /// </summary>
        private bool CheckRegisteredByHttpAPI(string serialNum)
        {
            try
            {
                Loger.WriteLine("Check device registered : " + serialNum);
                if (string.IsNullOrEmpty(serialNum))
                    return false;
                string url = "https://portal.vendor.example/consumer-identity/api/registered/";
                string verbose = "?verbose=1";
                string RequestServiceAPIUrl = url + serialNum + verbose;
                HttpClient http = new HttpClient();
                string responseContent = http.GetContent(RequestServiceAPIUrl);
                if (responseContent.IndexOf("\"registered\":true") >= 0)
                {
                    Loger.WriteLine("Registered : " + serialNum);
                    return true;
                }
                else
                {
                    Loger.WriteLine("Not registered : " + serialNum);
                }
                return false;
            }
            catch (Exception ex)
            {
                Loger.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Runs on the worker thread and replaces the true set by the constructor with the lookup
        /// result. A false result lets a later panel built from the same info start another check.
        /// </summary>
        public void CheckDevicesRegister_process(object sender, DoWorkEventArgs e)
        {
            try
            {
                string sn = (string)e.Argument;
                _dsi.IsRegister = CheckRegisteredByHttpAPI(sn);
            }
            catch { }

        }
        /// <summary>
        /// Nothing happens on completion; the worker has already stored the result on the shared
        /// info.
        /// </summary>
        void CheckDevicesRegister_Completed(object sender, RunWorkerCompletedEventArgs e)
        {

        }
    }
}
