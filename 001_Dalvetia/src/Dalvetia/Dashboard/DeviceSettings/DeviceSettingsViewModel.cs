/*
 * View model behind a per-device settings page with info, manage and support panels. The
 * navigation framework calls LoadData, which passes the step's DeviceSettingInfo to Init. Init
 * builds the panel objects that match the device type. The bound commands then forward clicks to
 * those panels, which do the device work. SelectScreen compares the current tab and serial number
 * with the last ones it recorded to decide when to log an analytics page view, and the
 * TabSelectedIndex getter runs it on every read. Checkbox commands change the shared device list
 * in SettingsViewModel and ask the backup and sync page view models to refresh their plan lists.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BackItUp.Common;
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.Navigation;
using Ellemex.BackItUp.ViewModels;
using Dalvetia.Dashboard.Devices;
using Dalvetia.Dashboard.Utils;
using System.Management;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Utilities.Log;
using Utilities;

namespace Dalvetia.Dashboard.DeviceSettings
{
    /// <summary>
    /// Acts as a navigation step (load, save, leave, close), a navigation bar source (Title,
    /// ToolTipString) and a help context. The step callbacks other than LoadData return OK without
    /// doing any work.
    /// </summary>
    public class DeviceSettingsViewModel : ViewModelBase, INavigationStepController, INavigationBarController, IHelpContextController, IDisposable
    {
        /// <summary>
        /// 5 means no tab has been recorded yet. SelectScreen's first branch handles that case by
        /// logging the device's Info screen, then replaces 5 with the current tab index.
        /// </summary>
        private int _selectIndex = 5;
        /// <summary>
        /// Bound enable state of the reset-power button; OnResetPowerStateCmd clears it and sets it
        /// again around the reset call.
        /// </summary>
        private bool _enableResetPowerButton = true;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DeviceSettingsViewModel()
        {
        }

        /// <summary>
        /// The device this page shows. The lazy panel getters below return null until it is set,
        /// and the SettingInfo setter also copies its product label into Title.
        /// </summary>
        private DeviceSettingInfo _settingInfo = null;

        private ImageSource _bottomImage;

        /// <summary>
        /// Set by Init through the InfoPanel setter, or built lazily by its getter; the DAS, NAS
        /// and Cloud commands cast it to their concrete types.
        /// </summary>
        private IInfoPanelData _infoPanel;
        /// <summary>
        /// Get the Info panel.
        /// </summary>
        public IInfoPanelData InfoPanel
        {
            get
            {
                // On the first read with nothing assigned, the getter builds the panel from
                // _settingInfo. With no setting info, or for eOtherDevice, it stays null and the
                // same check runs again on every later read. A panel built here raises no
                // property-changed event, unlike one assigned through the setter.
                if (_infoPanel == null)
                {
                    if (_settingInfo == null)
                    {
                        return _infoPanel;
                    }
                    // eOtherDevice has no info panel, so its case breaks and leaves the field
                    // null.
                    switch (_settingInfo.DeviceType)
                    {
                        case DeviceType.eOtherDevice:
                            break;
                        case DeviceType.eDalvetiaDas:
                            _infoPanel = new DasInfoPanelData(_settingInfo);
                            break;
                        case DeviceType.eDalvetiaNas:
                            _infoPanel = new NasInfoPanelData(_settingInfo);
                            break;
                        case DeviceType.eDalvetiaCloud:
                            _infoPanel = new CloudInfoPanelData(_settingInfo);
                            break;
                    }
                }

                return _infoPanel;
            }
            set
            {
                _infoPanel = value;
                OnPropertyChanged("InfoPanel");
            }
        }


        /// <summary>
        /// Holds the manage panel for the current device; several commands below call into it
        /// without a null check, so they require a device type other than eOtherDevice.
        /// </summary>
        private IManagePanelData _managePanel;
        /// <summary>
        /// Get the Manage panel.
        /// </summary>
        public IManagePanelData ManagePanel
        {
            get
            {
                // Follows the same lazy rule as InfoPanel. The NAS case depends on InfoPanel, so
                // reading ManagePanel first also creates the info panel.
                if (_managePanel == null)
                {
                    if (_settingInfo == null)
                    {
                        return _managePanel;
                    }
                    switch (_settingInfo.DeviceType)
                    {
                        case DeviceType.eOtherDevice:
                            break;
                        case DeviceType.eDalvetiaDas:
                            _managePanel = new DasManagePanelData(_settingInfo);
                            break;
                        case DeviceType.eDalvetiaNas:
                            // Reading InfoPanel here makes sure the NAS info panel exists before
                            // it is passed in. The cast throws if something other than a
                            // NasInfoPanelData was assigned to InfoPanel.
                            _managePanel = new NasManagePanelData(_settingInfo, (NasInfoPanelData)this.InfoPanel);
                            break;
                        case DeviceType.eDalvetiaCloud:
                            // The Cloud manage panel is built without the setting info, unlike the
                            // DAS and NAS panels.
                            _managePanel = new CloudMessageData();
                            break;
                    }
                }

                return _managePanel;
            }
            set
            {
                _managePanel = value;
                OnPropertyChanged("ManagePanel");
            }
        }

        /// <summary>
        /// The two URL commands call into this panel directly, so it must be assigned before either
        /// of them runs.
        /// </summary>
        private ISupportPanelData _supportPanel;

        /// <summary>
        /// Get the Support panel.
        /// </summary>
        public ISupportPanelData SupportPanel
        {
            get
            {
                return _supportPanel;
            }
            set
            {
                _supportPanel = value;
                OnPropertyChanged("SupportPanel");
            }
        }

        /// <summary>
        /// Bound open state and text of an error popup; each setter raises its own change
        /// notification.
        /// </summary>
        private bool _errorContentIsOpen;
        public bool ErrorContentIsOpen
        {
            get
            {
                return _errorContentIsOpen;
            }
            set
            {
                _errorContentIsOpen = value;
                OnPropertyChanged("ErrorContentIsOpen");
            }
        }

        private string _errorContent;
        public string ErrorContent
        {
            get
            {
                return _errorContent;
            }
            set
            {
                _errorContent = value;
                OnPropertyChanged("ErrorContent");
            }
        }

        public ICommand _productInfoAreaURLClickCmd;
        public ICommand ProductInfoAreaURLClickCmd
        {
            get
            {
                // Each command is created on its first read and cached, so bindings always get the
                // same instance. All of them use the CanExcute predicate.
                if (_productInfoAreaURLClickCmd == null)
                {
                    _productInfoAreaURLClickCmd = new DelegateCommand<object>(this.OnProductInfoAreaURLClickCmd, this.CanExcute);
                }
                return _productInfoAreaURLClickCmd;
            }
        }
        private void OnProductInfoAreaURLClickCmd(object parameter)
        {
            // The command parameter must be a string or null; the hard cast throws
            // InvalidCastException for any other type.
            string url = (string)parameter;
            this.SupportPanel.ProductInfoAreaURLClick(url);
        }

        public ICommand _regionInfoAreaURLClickCmd;
        public ICommand RegionInfoAreaURLClickCmd
        {
            get
            {
                if (_regionInfoAreaURLClickCmd == null)
                {
                    _regionInfoAreaURLClickCmd = new DelegateCommand<object>(this.OnRegionInfoAreaURLClickCmd, this.CanExcute);
                }
                return _regionInfoAreaURLClickCmd;
            }
        }
        private void OnRegionInfoAreaURLClickCmd(object parameter)
        {
            // Uses the same string rule as the product URL command, forwarding to the support
            // panel's region handler.
            string url = (string)parameter;
            this.SupportPanel.RegionInfoAreaURLClick(url);
        }

        public ICommand _clickTestFaildInfoCmd;
        public ICommand ClickTestFaildInfoCmd
        {
            get
            {
                if (_clickTestFaildInfoCmd == null)
                {
                    _clickTestFaildInfoCmd = new DelegateCommand<object>(this.OnClickTestFaildInfo, this.CanExcute);
                }
                return _clickTestFaildInfoCmd;
            }
        }
        private void OnClickTestFaildInfo(object parameter)
        {
            // Needs a manage panel; for eOtherDevice ManagePanel is null and this call throws.
            ManagePanel.ClickTestFaildInfo();
        }

        /// <summary>
        /// The tab the view currently shows. SelectScreen compares it with SelectIndex, the tab it
        /// last recorded.
        /// </summary>
        private int _tabSelectedIndex = 0;

        /// <summary>
        /// Index of Tab Selected
        /// </summary>
        public int TabSelectedIndex
        {
            // Every read runs SelectScreen before returning, including each binding refresh, and
            // may log a page view and update SelectIndex and SelectDeviceType. A read right after
            // the tab changes is therefore what reports the new screen.
            get
            {
                SelectScreen();
                return _tabSelectedIndex;
            }
            set
            {
                _tabSelectedIndex = value;
                OnPropertyChanged("TabSelectedIndex");
            }
        }

        /// <summary>
        /// The last tab index SelectScreen recorded, or 5 before its first run.
        /// </summary>
        public int SelectIndex
        {
            get
            {
                return _selectIndex;
            }
            set
            {
                _selectIndex = value;
                OnPropertyChanged("SelectIndex");
            }
        }

        /// <summary>
        /// Holds the serial number of the device SelectScreen last recorded, not a type name. A
        /// mismatch with SettingInfo.SerialNumber tells SelectScreen that the device has changed.
        /// </summary>
        private string _selectDeviceType;
        public string SelectDeviceType
        {
            get
            {
                return _selectDeviceType;
            }
            set
            {
                _selectDeviceType = value;
                OnPropertyChanged("SelectDeviceType");
            }
        }

        /// <summary>
        /// Gets or sets the setting info.
        /// </summary>
        public DeviceSettingInfo SettingInfo
        {
            get
            {
                return _settingInfo;
            }
            // Also sets Title from ProductLabel, so assigning null throws here before any
            // notification is raised.
            set
            {
                _settingInfo = value;
                Title = _settingInfo.ProductLabel;
                OnPropertyChanged("SettingInfo");
            }
        }

        public ImageSource BottomImage
        {
            get
            {
                return _bottomImage;
            }
            set
            {
                _bottomImage = value;
                OnPropertyChanged("BottomImage");
            }
        }
        /// <summary>
        /// Both the explorer and help commands depend on the current device: explorer goes through
        /// InfoPanel, and help uses _settingInfo.ProductName.
        /// </summary>
        private ICommand _explorerCommand;

        /// <summary>
        /// Explorer the device files.
        /// </summary>
        public ICommand ExplorerCommand
        {
            get
            {
                if (_explorerCommand == null)
                {
                    _explorerCommand = new DelegateCommand<object>(this.OnExecExplorerCmd, this.CanExcute);
                }
                return _explorerCommand;
            }
        }
        private ICommand _helpCommand;

        public ICommand HelpCommand
        {
            get
            {
                if (_helpCommand == null)
                {
                    _helpCommand = new DelegateCommand<object>(this.OnHelpCmd, this.CanExcute);
                }
                return _helpCommand;
            }
        }
        private void OnExecExplorerCmd(object parameter)
        {
            // Logs the analytics event first, then lets the info panel open the device files;
            // InfoPanel is null for eOtherDevice.
            AnalyticsHelper.TrackEvent("Device DAS", 3, "Info", "View Files", "0");
            InfoPanel.ExecExplorer();
        }
        private void OnHelpCmd(object parameter)
        {
            try
            {
                // Looks first for the product's own file under the device path, using the fixed
                // en-US culture, for example path\ProductName\en-US\ProductInfo.xml.
                string path = UtilityFunctions.getDevicePath();
                string strPath = string.Format("{0}\\{1}\\{2}\\ProductInfo.xml", path, _settingInfo.ProductName, "en-US");
                // If that file is missing, it falls back to the shared Others folder, which has
                // the same culture layout.
                if (!File.Exists(strPath))
                    strPath = string.Format("{0}\\Others\\{1}\\ProductInfo.xml", path, "en-US");
                ProductInfo productInfo = null;
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(ProductInfo));
                Loger.WriteLine(strPath);
                // DTD processing is prohibited and no resolver is set, so a file that contains a
                // DTD makes Deserialize throw. The empty catch below absorbs that exception, along
                // with any missing-file or parse error.
                using (TextReader reader = new StreamReader(strPath))
                using (System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(reader, new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    productInfo = (ProductInfo)serializer.Deserialize(xmlReader);
                }
                // A Deserialize call that returns normally yields an object here, so this check
                // guards only against a null result.
                if (productInfo != null)
                {
                    string document = string.Empty;
                    // Takes the first link whose Name is exactly "Support Information". If no link
                    // matches, document stays string.Empty and is still passed to Process.Start.
                    foreach (SupportLink link in productInfo.Link)
                    {
                        if (link.Name == "Support Information")
                        {
                            document = link.Url;
                            break;
                        }
                    }
                    // Process.Start gives the link to the shell, so a web address opens in the
                    // default browser.
                    Process.Start(document);
                }
            }
            catch (Exception)
            {
            }
        }
        private ICommand _getThumbnailsCmd;

        /// <summary>
        /// get thumbnails from device.
        /// </summary>
        public ICommand GetThumbnailsCmd
        {
            get
            {
                if (_getThumbnailsCmd == null)
                {
                    _getThumbnailsCmd = new DelegateCommand<object>(this.OnGetThumbnailsCmd, this.CanExcute);
                }
                return _getThumbnailsCmd;
            }
        }
        private void OnGetThumbnailsCmd(object parameter)
        {
            // Passes true to the manage panel's GetThumbnails; like the other manage commands, it
            // needs a non-null ManagePanel.
            ManagePanel.GetThumbnails(true);
        }
        private ICommand _drvieTestCmd;

        public ICommand DrvieTestCmd
        {
            get
            {
                if (_drvieTestCmd == null)
                {
                    _drvieTestCmd = new DelegateCommand<object>(this.OnExecDriveTestCmd, this.CanExcute);
                }
                return _drvieTestCmd;
            }
        }

        private void OnExecDriveTestCmd(object parameter)
        {
            // Passes false to the manage panel's DriveTest.
            ManagePanel.DriveTest(false);
        }

        private ICommand _resetPowerStateCmd;

        public ICommand ResetPowerStateCmd
        {
            get
            {
                if (_resetPowerStateCmd == null)
                {
                    _resetPowerStateCmd = new DelegateCommand<object>(this.OnResetPowerStateCmd, this.CanExcute);
                }
                return _resetPowerStateCmd;
            }
        }
        public bool EnableResetPowerButton
        {
            get
            {
                return _enableResetPowerButton;
            }
            set
            {
                _enableResetPowerButton = value;
                OnPropertyChanged("EnableResetPowerButton");
            }
        }

        /// <summary>
        /// Disables the button, runs the reset on the calling thread, then enables it again. If
        /// ResetPowerState throws, EnableResetPowerButton stays false.
        /// </summary>
        private void OnResetPowerStateCmd(object parameter)
        {
            EnableResetPowerButton = false;
            ManagePanel.ResetPowerState();
            EnableResetPowerButton = true;
        }

        private ICommand _registerCommand;

        public ICommand RegisterCommand
        {
            get
            {
                if (_registerCommand == null)
                {
                    _registerCommand = new DelegateCommand<Object>(this.OnRegisterCommand, this.CanExcute);
                }
                return _registerCommand;
            }
        }

        /// <summary>
        /// DeviceRegister_process returns at once while this is false, and DeviceRegister_Completed
        /// sets it back to false.
        /// </summary>
        private bool isDeviceRegistering = false;
        private void OnRegisterCommand(object parameter)
        {
            try
            {
                // The parameter must be the clicked Button whose DataContext is a view model with
                // a DAS info panel. A null anywhere along that chain throws, and the outer catch
                // logs it.
                Button button = parameter as Button;
                DeviceSettingsViewModel vm = button.DataContext as DeviceSettingsViewModel;
                DasInfoPanelData panel = vm.InfoPanel as DasInfoPanelData;
                string RegURI = @"https://myportal.vendor.example/consumer-identity/product-reg/product-reg-base.jsp?sn=";
                // Appends the device serial number as the value of the sn query parameter on a
                // fixed registration address.
                string url = RegURI + panel.SerialNum;

                try
                {
                    // The inner catch logs a failed browser launch on its own, apart from setup
                    // errors, which reach the outer catch.
                    Process.Start(url);
                }
                catch (Exception ex)
                {
                    Loger.WriteLine(ex.ToString());
                }
            }
            catch (Exception ep)
            {
                Loger.WriteLine(ep.ToString());
            }
        }

        /// <summary>
        /// Select the screen.
        /// </summary>
        public void SelectScreen()
        {
            // First visit: SelectIndex still holds the initial 5, so the device's Info screen is
            // logged no matter which tab is current. The current tab and the serial number are
            // then recorded.
            if (SelectIndex == 5 && SettingInfo != null)
            {
                switch (SettingInfo.DeviceType)
                {
                    case DeviceType.eDalvetiaDas:
                        AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.DASInfo);
                        break;
                    case DeviceType.eDalvetiaNas:
                        AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.NASInfo);
                        break;
                    case DeviceType.eDalvetiaCloud:
                        AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.CloudInfo);
                        break;
                    case DeviceType.eOtherDevice:
                        break;
                }
                // Recording the tab and serial number here moves later calls out of this branch
                // and into the comparisons below.
                SelectIndex = _tabSelectedIndex;
                SelectDeviceType = SettingInfo.SerialNumber;
            }
            else if (SettingInfo != null && SelectDeviceType == SettingInfo.SerialNumber)
            {
                // Same device as last time: a page view is logged only when the tab differs from
                // the last one recorded, so repeated getter reads on one tab log nothing more.
                if (SelectIndex != _tabSelectedIndex && (SelectIndex != 5))
                {
                    switch (SettingInfo.DeviceType)
                    {
                        case DeviceType.eDalvetiaDas:
                            // Tabs 0, 1 and 2 map to the Info, Manage and Support screens. Any
                            // other index logs nothing but is still recorded below.
                            if (_tabSelectedIndex == 0)
                                AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.DASInfo);
                            else if (_tabSelectedIndex == 1)
                                AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.DASManage);
                            else if (_tabSelectedIndex == 2)
                                AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.DASSupport);
                            break;
                        case DeviceType.eDalvetiaNas:
                            if (_tabSelectedIndex == 0)
                                AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.NASInfo);
                            else if (_tabSelectedIndex == 1)
                                AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.NASManage);
                            else if (_tabSelectedIndex == 2)
                                AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.NASSupport);
                            break;
                        case DeviceType.eDalvetiaCloud:
                            if (_tabSelectedIndex == 0)
                                AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.CloudInfo);
                            else if (_tabSelectedIndex == 1)
                                AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.CloudManage);
                            else if (_tabSelectedIndex == 2)
                                AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.CloudSupport);
                            break;
                        case DeviceType.eOtherDevice:
                            break;
                    }
                    SelectIndex = _tabSelectedIndex;
                    SelectDeviceType = SettingInfo.SerialNumber;
                }
            }
            else if (SettingInfo != null && SelectDeviceType != SettingInfo.SerialNumber && SelectIndex != 5)
            {
                // The serial number changed after the first visit, so the current tab is logged
                // even when its index matches the previous device's tab. For example, leaving
                // device A on tab 1 and opening device B on tab 1 still logs B's Manage screen.
                switch (SettingInfo.DeviceType)
                {
                    case DeviceType.eDalvetiaDas:
                        if (_tabSelectedIndex == 0)
                            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.DASInfo);
                        else if (_tabSelectedIndex == 1)
                            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.DASManage);
                        else if (_tabSelectedIndex == 2)
                            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.DASSupport);
                        break;
                    case DeviceType.eDalvetiaNas:
                        if (_tabSelectedIndex == 0)
                            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.NASInfo);
                        else if (_tabSelectedIndex == 1)
                            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.NASManage);
                        else if (_tabSelectedIndex == 2)
                            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.NASSupport);
                        break;
                    case DeviceType.eDalvetiaCloud:
                        if (_tabSelectedIndex == 0)
                            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.CloudInfo);
                        else if (_tabSelectedIndex == 1)
                            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.CloudManage);
                        else if (_tabSelectedIndex == 2)
                            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.CloudSupport);
                        break;
                    case DeviceType.eOtherDevice:
                        break;
                }
                SelectIndex = _tabSelectedIndex;
                SelectDeviceType = SettingInfo.SerialNumber;
            }
        }

        /// <summary>
        /// BackgroundWorker DoWork handler. e.Argument must be a DeviceSettingsViewModel with a DAS
        /// info panel. It runs DalvetiaRegister.exe from the assembly's directory and blocks the
        /// worker thread until the tool exits. Every exception is swallowed.
        /// </summary>
        private void DeviceRegister_process(object sender, DoWorkEventArgs e)
        {
            try
            {
                DeviceSettingsViewModel viewModel = (DeviceSettingsViewModel)e.Argument;
                // Returns at once unless the passed view model has isDeviceRegistering set.
                if (!viewModel.isDeviceRegistering) return;
                String fileApplication = System.Reflection.Assembly.GetExecutingAssembly().Location;
                DirectoryInfo directoryCurrent = System.IO.Directory.GetParent(fileApplication);
                // Format template: {0} takes the serial number and {1} the country code. For
                // example, serial ABC123 with Canada gives "/SRNM=ABC123 /CTRY=CA".
                String arguments =
                    @"/SRNM={0}" +
                    @" /CTRY={1}"
                    ;
                string fileFullName = Path.Combine(directoryCurrent.FullName, "DalvetiaRegister.exe");

                // US is used when the settings lookup throws, when the display name is empty, or
                // when GetCountryCodeByString finds no match.
                string countryCode = "US";
                string countryDisplayName;
                try
                {
                    // Reads the display name at CountryIndex in the feature settings'
                    // CountryStrings. An out-of-range index throws, and the empty catch leaves US
                    // in place.
                    countryDisplayName = SettingsViewModel.Instance.FeturesSettings.CountryStrings[SettingsViewModel.Instance.FeturesSettings.CountryIndex];
                    if (!string.IsNullOrEmpty(countryDisplayName) && !string.IsNullOrEmpty(this.GetCountryCodeByString(countryDisplayName)))
                    {
                        countryCode = this.GetCountryCodeByString(countryDisplayName);
                    }
                }
                catch
                { }

                DasInfoPanelData infoData = viewModel.InfoPanel as DasInfoPanelData;

                string cmd = string.Format(arguments, infoData.SerialNum, countryCode);
                // Process.Start gets the executable path and the formatted argument string. The
                // using block disposes the process handle once WaitForExit returns.
                using (Process p = Process.Start(fileFullName, cmd))
                {
                    p.WaitForExit();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs when the background work ends and clears the flag, so DeviceRegister_process
        /// returns early until the flag is set again.
        /// </summary>
        private void DeviceRegister_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            this.isDeviceRegistering = false;
        }
        /// <summary>
        /// Maps a country display name to a two-letter ISO 3166 code by substring tests in the
        /// order written. The first listed name found wins, so "Korea, Republic of" gives KR. Null
        /// or empty input, and any name not listed, return null.
        /// </summary>
        private string GetCountryCodeByString(string countryStr)
        {
            if (string.IsNullOrEmpty(countryStr))
            {
                return null;
            }

            if (countryStr.Contains("Brazil"))
                return "BR";
            if (countryStr.Contains("Canada"))
                return "CA";
            if (countryStr.Contains("China"))
                return "CN";
            if (countryStr.Contains("Czech"))
                return "CZ";
            if (countryStr.Contains("Denmark"))
                return "DK";
            if (countryStr.Contains("Finland"))
                return "FI";
            if (countryStr.Contains("France"))
                return "FR";
            if (countryStr.Contains("Germany"))
                return "DE";
            if (countryStr.Contains("Greece"))
                return "GR";
            if (countryStr.Contains("Hong Kong"))
                return "HK";
            if (countryStr.Contains("Hungary"))
                return "HU";
            if (countryStr.Contains("Italy"))
                return "IT";
            if (countryStr.Contains("Japan"))
                return "JP";
            if (countryStr.Contains("Korea"))
                return "KR";
            if (countryStr.Contains("Netherlands"))
                return "NL";
            if (countryStr.Contains("Norway"))
                return "NO";
            if (countryStr.Contains("Poland"))
                return "PL";
            if (countryStr.Contains("Portugal"))
                return "PT";
            if (countryStr.Contains("Russia"))
                return "RU";
            if (countryStr.Contains("Singapore"))
                return "SG";
            if (countryStr.Contains("Spain"))
                return "ES";
            if (countryStr.Contains("Sweden"))
                return "SE";
            if (countryStr.Contains("Taiwan"))
                return "TW";
            if (countryStr.Contains("Thailand"))
                return "TH";
            if (countryStr.Contains("Turkey"))
                return "TR";
            if (countryStr.Contains("United Kingdom"))
                return "GB";
            // Contains is ordinal and case-sensitive, so "united states" matches nothing and the
            // method returns null.
            if (countryStr.Contains("United States"))
                return "US";
            if (countryStr.Contains("Vietnam"))
                return "VN";
            return null;
        }

        private ICommand _radioButtonClickedCommand;
        public ICommand RadioButtonClickedCommand
        {
            get
            {
                if (_radioButtonClickedCommand == null)
                {
                    _radioButtonClickedCommand = new DelegateCommand<Object>(this.OnRadioButtonClickedCommand, this.CanExcute);
                }
                return _radioButtonClickedCommand;
            }
        }

        /// <summary>
        /// The parameter must be a CheckBox whose DataContext is this view model type. If the
        /// DataContext, the DAS info panel or its device is missing, the method returns without
        /// changes.
        /// </summary>
        private void OnRadioButtonClickedCommand(object parameter)
        {
            CheckBox checkBox = parameter as CheckBox;
            DeviceSettingsViewModel settings = checkBox.DataContext as DeviceSettingsViewModel;
            if (settings == null)
                return;

            // Only DAS devices have a DeviceData to mark as default; NAS and Cloud info panels
            // fail this cast and return.
            DasInfoPanelData dataInfo = settings.InfoPanel as DasInfoPanelData;
            if (dataInfo == null)
                return;

            IDeviceData device = dataInfo.DeviceData;
            if (device == null)
                return;

            // This loops over a snapshot (ToList) of the descriptions. Every entry except a
            // connecting match gets IsDefault cleared, so at most one drive is default afterwards.
            // If device is not connecting, no drive is default.
            SettingsViewModel.Instance.DeviceDescriptions.ToList<IDeviceData>().ForEach(other =>
             {
                 // The current device counts only if IsConnecting is true; otherwise every entry,
                 // including this one, takes the else branch and loses default status.
                 if (device.Equals(other) && device.IsConnecting)
                 {
                     // Making a drive default also unhides it, so a default drive is never hidden.
                     device.IsHidden = false;
                     device.IsDefault = true;

                     // Keeps the manage panel's hide flag in step with device.IsHidden.
                     if (settings.ManagePanel is DasManagePanelData)
                     {
                         (settings.ManagePanel as DasManagePanelData).IsHide = false;
                     }

                     // Only the backup page's plan list is refreshed for a new default, once per
                     // matching entry.
                     BackupPageViewModel.Instance.RefreshPlanListCollectionManually(device);
                 }
                 else
                 {
                     other.IsDefault = false;
                 }
             });
        }

        private ICommand _hideCheckBoxClickCommand;
        public ICommand HideCheckBoxClickCommand
        {
            get
            {
                if (_hideCheckBoxClickCommand == null)
                {
                    _hideCheckBoxClickCommand = new DelegateCommand<Object>(this.OnHideCheckBoxClickCommand, this.CanExcute);
                }
                return _hideCheckBoxClickCommand;
            }
        }

        /// <summary>
        /// Takes the same CheckBox parameter and DataContext chain as the default command, with the
        /// same early returns.
        /// </summary>
        private void OnHideCheckBoxClickCommand(object parameter)
        {
            CheckBox checkBox = parameter as CheckBox;
            DeviceSettingsViewModel settings = checkBox.DataContext as DeviceSettingsViewModel;
            if (settings == null)
                return;

            DasInfoPanelData dataInfo = settings.InfoPanel as DasInfoPanelData;
            if (dataInfo == null)
                return;

            IDeviceData device = dataInfo.DeviceData;
            if (device == null)
                return;

            // IsChecked.Value throws if the checkbox is in its indeterminate null state.
            device.IsHidden = checkBox.IsChecked.Value;

            // Hiding a drive also clears its default status on the device and on the DAS manage
            // panel. Unhiding leaves IsDefault as it was.
            if (device.IsHidden)
            {
                device.IsDefault = false;
                if (settings.ManagePanel is DasManagePanelData)
                {
                    (settings.ManagePanel as DasManagePanelData).IsDefault = false;
                }
            }

            // Both the backup and sync plan lists are refreshed, whether the drive was hidden or
            // shown.
            BackupPageViewModel.Instance.RefreshPlanListCollectionManually(device);
            SyncPageViewModel.Instance.RefreshPlanListCollectionManually(device);
        }

        /// <summary>
        /// Resets to tab 0, then builds the panels through their setters so bindings are notified.
        /// For NAS, InfoPanel must be set first because NasManagePanelData takes it, and the page
        /// opens on Manage when IsDisplayInfo is false. SelectScreen runs last so analytics sees
        /// the final tab.
        /// </summary>
        private void Init(DeviceSettingInfo deviceInfo)
        {
            // Going through the property raises notifications, so the view moves back to the first
            // tab before the new device is applied.
            TabSelectedIndex = 0;
            // Setting the device here makes the lazy getters use the new info, and it also updates
            // Title.
            SettingInfo = deviceInfo;
            switch (deviceInfo.DeviceType)
            {
                case DeviceType.eDalvetiaDas:
                    // For DAS the manage panel is created before the info panel; neither one takes
                    // the other.
                    ManagePanel = new DasManagePanelData(deviceInfo);
                    InfoPanel = new DasInfoPanelData(deviceInfo);
                    break;
                case DeviceType.eDalvetiaNas:
                    InfoPanel = new NasInfoPanelData(deviceInfo);
                    var manage = new NasManagePanelData(deviceInfo, (NasInfoPanelData)InfoPanel);
                    ManagePanel = manage;
                    TabSelectedIndex = ManagePanel.IsDisplayInfo ? 0 : 1;
                    break;
                case DeviceType.eDalvetiaCloud:
                    ManagePanel = new CloudMessageData();
                    InfoPanel = new CloudInfoPanelData(deviceInfo);
                    break;
                // Other devices clear both panels, so bindings drop the previous device's panels.
                // With no panel set, the lazy getters also return null.
                case DeviceType.eOtherDevice:
                    ManagePanel = null;
                    InfoPanel = null;
                    break;
            }
            SelectScreen();
        }

        #region INavigationStepController Members

        public ResultCode Preprocessor(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }

        public ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom)
        {
            // The step's UserData must be a DeviceSettingInfo. Any other type makes the cast
            // throw, and null fails inside Init when SettingInfo reads ProductLabel.
            Init((DeviceSettingInfo)stepMyself.UserData);
            return ResultCode.OK;
        }

        public ResultCode SaveData(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }

        /// <summary>
        /// Confirm whether can leave current step.
        /// This method should be called when the back/next button is pressed by user at operation out of the exeternal navigation bar, 
        /// Jump has been rejected if the result is false.
        /// </summary>
        /// <returns>
        /// return True to allow leave current step.
        /// return False if user presses "Cancel" button at some transaction case requirement.
        /// </returns>
        public ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo)
        {
            // Always allows leaving, because this page keeps no pending changes of its own.
            return ResultCode.OK;
        }

        /// <summary>
        /// Close current step and its controller.
        /// </summary>
        /// <param name="stepMyself">Step of myself.</param>
        /// <returns>continue close next steps or not.</returns>
        public ResultCode Close(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }
        #endregion

        #region INavigationBarController Members

        /// <summary>
        /// Written only by the SettingInfo setter, which copies the device's product label here for
        /// the navigation bar.
        /// </summary>
        private string _title;
        public string Title
        {
            get { return _title; }

            private set
            {
                _title = value;
                this.OnPropertyChanged("Title");
            }
        }

        public string _toolTipString;
        public string ToolTipString
        {
            get { return _toolTipString; }

            private set
            {
                _toolTipString = value;
                this.OnPropertyChanged("ToolTipString");
            }
        }

        public bool IsValidData
        {
            get { return true; }
        }

        #endregion

        #region IHelpContextController Members

        public string UserManualName
        {
            get { return "toc.html"; }
        }

        #endregion

        #region IDisposable Members


        private bool isDisposed = false;

        /// <summary>
        /// Follows the usual dispose pattern. The virtual overload only sets isDisposed and
        /// releases nothing, so calling it more than once does no harm.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Implement IDisposable.
        /// </summary>
        protected virtual void Dispose(bool bdisposing)
        {
            isDisposed = true;
        }
        #endregion

        /// <summary>
        /// Imports the WinINet function that reports whether the machine has an internet connection
        /// and returns connection flags through lpdwFlags.
        /// </summary>
        [DllImport("wininet.dll")]
        public extern static bool InternetGetConnectedState(out long lpdwFlags, long dwReserved);
    }
}
