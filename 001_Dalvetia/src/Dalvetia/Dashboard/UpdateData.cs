using BackItUp;
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.Models;
using Ellemex.BackItUp.Update;
using Ellemex.Framework.Wpf;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;
using Utilities;
using Utilities.Log;
using Common = BackItUp.Common;

namespace Dalvetia.Dashboard
{
	/// <summary>
	/// VM for updatedata
	/// </summary>
	[Serializable]
	public class UpdateData : ModelBase, System.IDisposable
	{
		private WebClient _webClient;
		private IProfileParser _profileParser;
        private IUpdateItem _updateItemParsed;
        private string _currentVersion;
		private string _latestVersion;
		private string _ignoreVersion;
		private UpdateStep _currentStep;
		private bool _isInstallOrNot = true;
        private bool bFirstStart = true;

        private DelegateCommand _methodExec;
		private DelegateCommand _cancelCommand;

		private double _progressValue;


		
		/// <summary>
		/// Error message of no internet
		/// </summary>
        [XmlIgnore]
		private string _errorMessage_Internet;
		/// <summary>
		/// If is no internet connection
		/// </summary>
        [XmlIgnore]
        private bool _isNoInternet;

        /// <summary>
        /// Update release notes
        /// </summary>
        private string _releaseNotes;

        /// <summary>
        /// UpdateType
        /// </summary>
        public enum UpdateType
		{
			Dalvetia_Windows,
		}

		/// <summary>
		/// UpdateStep
		/// </summary>
        public enum UpdateStep
		{
			None,
			CheckingVersion,
			ReadyDownload,
			Downloading,
			ReadySetup
		}

        /// <summary>
        /// Retrieves the connected state of the local system.
        /// </summary>
        /// <param name="lpdwFlags">bit field.</param>
        /// <param name="dwReserved">reserved parameter</param>
        /// <returns>TRUE if there is an internet connection.</returns>
        [DllImport("wininet.dll", CharSet = CharSet.Auto)]
        static extern bool InternetGetConnectedState(out uint lpdwFlags, uint dwReserved);


		/// <summary>
		/// Update type
		/// </summary>
		[XmlElement]
		public UpdateType Type { get; set; }

		/// <summary>
		/// Downloaded file path.
		/// </summary>
		[XmlElement]
		public string DownloadedFile { get; set; }

		/// <summary>
		/// File MD5.
		/// </summary>
		[XmlElement]
		public string MD5 { get; set; }

		/// <summary>
		/// Last checked time.
		/// </summary>
		[XmlElement]
		public DateTime LastChecked { get; set; }

		/// <summary>
		/// The section name of update item in profile.
		/// </summary>
		[XmlIgnore]
		public string ProfileSectionName { get { return Type.ToString(); } }

		/// <summary>
		/// Name of update type.
		/// </summary>
		[XmlIgnore]
		public string DisplayName
        {
            get
            {
                string result = null;
                switch (Type)
                {
                    case UpdateType.Dalvetia_Windows:
                        result = App.AppTitle;
                        break;
                }
                return result;
            }
		}

		/// <summary>
		/// Description of update type.
		/// </summary>
		[XmlIgnore]
        public string Description
        {
            get
            {
                return null;
            }
        }
		
		/// <summary>
		/// Current version.
		/// </summary>
		[XmlIgnore]
        public string CurrentVersion
        {
            get
            {
                if (Type == UpdateType.Dalvetia_Windows)
                {
                    if (_currentVersion == null)
                    {
                        _currentVersion = UtilityFunctions.GetCurrentVersionFromReg();
                        if (string.IsNullOrEmpty(_currentVersion))
                        {
                            _currentVersion = ApplicationVersion();
                        }
					}
                }
                if (string.IsNullOrEmpty(_currentVersion))
                {
                    _currentVersion = ApplicationVersion();
                }

                return _currentVersion;
            }
		}

		/// <summary>
		/// Latest version
		/// </summary>
		[XmlElement]
		public string LatestVersion
		{
			get { return _latestVersion; }
			set
			{
				_latestVersion = value;
				OnPropertyChanged("LatestVersion");
			}
		}

		/// <summary>
		/// Ignore version
		/// </summary>
		[XmlElement]
		public string IgnoreVersion
		{
			get { return _ignoreVersion; }
			set
			{
				_ignoreVersion = value;
				OnPropertyChanged("IgnoreVersion");
			}
		}


		/// <summary>
		/// Is ready for setup.exe.
		/// </summary>
		[XmlIgnore]
        public bool IsReady
        {
            get { return CurrentStep != UpdateStep.ReadySetup; }
        }

        /// <summary>
        /// Methods ToolTip
        /// </summary>
        [XmlIgnore]
		public string MethodsTooltip
        {
            get
            {
                string result = null;

                switch (CurrentStep)
                {
                    case UpdateStep.CheckingVersion:
                        result = Utilities.UtilityFunctions.LoadString("IDS_SETTING_UPDATE_CHECK_DESC");
                        break;

                    case UpdateStep.ReadyDownload:
                        result = Utilities.UtilityFunctions.LoadString("IDS_SETTING_UPDATE_DOWNLOAD_DESC");
                        break;

                    case UpdateStep.Downloading:
                        break;

                    case UpdateStep.ReadySetup:
                        result = Utilities.UtilityFunctions.LoadString("IDS_SETTING_UPDATE_UPTODATE_DESC");
                        break;

                    default:
                        result = Utilities.UtilityFunctions.LoadString("IDS_SETTING_UPDATE_CHECK_DESC");
                        break;
                }

                return result;
            }
        }

		/// <summary>
		/// Description of methods.
		/// </summary>
		[XmlIgnore]
		public string MethodsDesc
        {
            get
            {
                string result;

                switch (CurrentStep)
                {
                    case UpdateStep.CheckingVersion:
                        result = Utilities.UtilityFunctions.LoadString("IDS_SETTING_UPDATE_CHECKING");
                        break;

                    case UpdateStep.ReadyDownload:
                        result = Utilities.UtilityFunctions.LoadString("IDS_SETTING_UPDATE_DOWNLOAD");
                        break;

                    case UpdateStep.Downloading:
                        result = Utilities.UtilityFunctions.LoadString("IDS_SETTING_UPDATE_DOWNLOADING");
                        break;

                    case UpdateStep.ReadySetup:
                        result = Utilities.UtilityFunctions.LoadString("IDS_SETTING_UPDATE_UPTODATE");
                        break;

                    default:
                        result = Utilities.UtilityFunctions.LoadString("IDS_SETTING_UPDATE_CHECK");
                        break;
                }

                return result;
            }
		}

		/// <summary>
		/// Is install or not.
		/// </summary>
		[XmlIgnore]
		private bool IsInstallOrNot
		{
			get { return _isInstallOrNot; }
			set
			{
				_isInstallOrNot = value;
				OnPropertyChanged("IsInstallOrNot");
			}
		}


		/// <summary>
		/// Is in progress.
		/// </summary>
		[XmlIgnore]
		public bool IsInProgress
		{
			get { return CurrentStep == UpdateStep.CheckingVersion || CurrentStep == UpdateStep.Downloading; }
		}

		/// <summary>
		/// Description of current task.
		/// </summary>
		[XmlIgnore]
        public string ProgessDescription
        {
            get
            {
                string result;
                switch (CurrentStep)
                {
                    case UpdateStep.CheckingVersion:
                        result = Utilities.UtilityFunctions.LoadString("IDS_SETTING_UPDATE_CHECKING");
                        break;

                    case UpdateStep.Downloading:
                        result = Utilities.UtilityFunctions.LoadString("IDS_SETTING_UPDATE_DOWNLOADING");
                        break;

                    default:
                        result = "";
                        break;
                }
                return result;
            }
		}

		/// <summary>
		/// Current step.
		/// </summary>
		[XmlElement]
		public UpdateStep CurrentStep
		{
			get { return _currentStep; }
			set
			{
				_currentStep = value;
				OnPropertyChanged("IsInProgress");
                OnPropertyChanged("ProgessDescription");
                OnPropertyChanged("MethodsDesc");
                OnPropertyChanged("MethodsTooltip");
                OnPropertyChanged("IsReady");
				
				
				if (_methodExec != null)
				{
					_methodExec.RaiseCanExecuteChanged();
				}
			}
		}


		/// <summary>
		/// Exec check method.
		/// </summary>
		[XmlIgnore]
		public ICommand MethodExec
		{
			get
			{
				if (_methodExec == null)
				{
					_methodExec = new DelegateCommand(OnMethodExec, CanMethodExec);
				}

				return _methodExec;
			}
		}

		/// <summary>
		/// Cancel command.
		/// </summary>
		[XmlIgnore]
		public ICommand CancelCommand
		{
			get
			{
				if (_cancelCommand == null)
				{
					_cancelCommand = new DelegateCommand(OnCancelCommand, CanCancelCommand);
				}

				return _cancelCommand;
			}
		}

		/// <summary>
		/// Progress value.
		/// </summary>
		[XmlIgnore]
		public double ProgressValue
		{
			get { return _progressValue; }
			set
			{
				_progressValue = value;
				OnPropertyChanged("ProgressValue");
			}
		}

		/// <summary>
		/// Error message of no internet
		/// </summary>
		[XmlIgnore]
		public string ErrorMessage_Internet
		{
			get { return _errorMessage_Internet; }
			set
			{
				_errorMessage_Internet = value;
				OnPropertyChanged("ErrorMessage_Internet");
			}
		}

		/// <summary>
		/// If is no internet connection
		/// </summary>
		[XmlIgnore]
		public bool IsNoInternet
		{
			get { return _isNoInternet; }
			set
			{
				_isNoInternet = value;
				OnPropertyChanged("IsNoInternet");
			}
		}

        /// <summary>
        /// Update release notes
        /// </summary>
        [XmlElement]
        public string ReleaseNotes
        {
            get { return _releaseNotes; }
            set
            {
                _releaseNotes = value;
                OnPropertyChanged("ReleaseNotes");
            }
        }


        /// <summary>
        /// Exec method check.
        /// </summary>
        /// <returns>False for cancel/download/install processing.</returns>
        private bool CanMethodExec()
		{
			return !IsInProgress;
		}

		/// <summary>
		/// Exec download.
		/// </summary>
		private void OnMethodExec()
		{
			//Check internet
			ErrorMessage_Internet = null;
			IsNoInternet = false;

			UpdateStep originStep = this.CurrentStep;
			try
			{
				if (this.CurrentStep == UpdateStep.None)
				{
					uint connectionDescription = 0;
					string errorInternetMessage = Utilities.UtilityFunctions.LoadString("IDS_NO_INTERNET");

					bool isConnected = InternetGetConnectedState(out connectionDescription, 0);
					if (!isConnected)
					{
						ErrorMessage_Internet = errorInternetMessage;
						IsNoInternet = true;
                    }
                    else
                    {
						if (Dalvetia.Dashboard.Properties.Settings.Default == null || string.IsNullOrEmpty(Dalvetia.Dashboard.Properties.Settings.Default.UpdatingProfileUrl))
						{
							return;
						}

						//Prepare data.
						string profilePath = this.GetProfilePath();
						if (_profileParser == null)
						{
							_profileParser = UpdateController.CreateProfileParser(profilePath);
						}
						else
						{
							_profileParser.ProfilePath = profilePath;
						}

						//Start task
						this.CurrentStep = UpdateStep.CheckingVersion;
						if (_webClient == null)
						{
							//Create client.
							_webClient = new System.Net.WebClient();
							_webClient.DownloadFileCompleted += this.OnAsyncCompleted;
							_webClient.DownloadProgressChanged += this.OnDownloadProgressChanged;
						}
						_webClient.DownloadFileAsync(new System.Uri(Dalvetia.Dashboard.Properties.Settings.Default.UpdatingProfileUrl), profilePath);
					}
				}
				else if (this.CurrentStep == UpdateStep.CheckingVersion || this.CurrentStep == UpdateStep.Downloading)
				{
					//Do nothing.
				}
				else if (this.CurrentStep == UpdateStep.ReadyDownload)
				{
					uint connectionDescription = 0;
					string errorInternetMessage = Utilities.UtilityFunctions.LoadString("IDS_NO_INTERNET");

					bool isConnected = InternetGetConnectedState(out connectionDescription, 0);
					if (!isConnected)
					{						
						ErrorMessage_Internet = errorInternetMessage;
						IsNoInternet = true;
                    }
                    else
                    {
						//Remind you that exit app for download
						if (!IsInstallOrNot)
						{
							if (ConfirmExitForSetup())
							{
								if (!IsFileHashMatch(DownloadedFile, MD5))
								{
									Loger.WriteLine("Setup file checksum mismatch.");
									DeleteDownloadedFile();
									this.DownloadedFile = null;
									this.MD5 = null;
									IsInstallOrNot = true;
									return;
								}

								//If yes, start the setup.exe
								Process.Start(DownloadedFile);

								this.DownloadedFile = null;
								this.MD5 = null;

								//Close current app.
								CloseMainWindow();
								this.CurrentStep = UpdateStep.ReadySetup;
							}
						}
						else
						{
							if (_updateItemParsed == null || _webClient == null)
							{
								throw new System.ArgumentNullException("Should not be null, please check codes.");
							}

							this.CurrentStep = UpdateStep.Downloading;
							this.DownloadedFile = this.GetSetupFilePath(_updateItemParsed.FileName);		//Same as url.
							this.MD5 = _updateItemParsed.MD5;
							_webClient.DownloadFileAsync(new System.Uri(_updateItemParsed.Url), this.DownloadedFile);
						}
					}
				}
				else if (this.CurrentStep == UpdateStep.ReadySetup)
				{
					this.DownloadedFile = null;
					this.MD5 = null;
				}
			}
			catch (Win32Exception)
			{
			}
			catch (FileNotFoundException)
			{
			}
			catch (Exception ex)
			{
				this.CurrentStep = originStep;
				Loger.WriteLine(ex.ToString());
			}
		}


		/// <summary>
		/// Cancel command can executing.
		/// </summary>
		/// <returns>False means visible be collapsed.</returns>
		private bool CanCancelCommand()
		{
			return _webClient == null || !this.IsInProgress || _webClient.IsBusy;
		}

		/// <summary>
		/// Cancel command.
		/// </summary>
		private void OnCancelCommand()
		{
			if (_webClient != null)
			{
				_webClient.CancelAsync();
			}
        }

        private void OnStartCheckingVersion(string profileSectionName)
		{

		}


		/// <summary>
		/// Async completed.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
        private void OnAsyncCompleted(object sender, AsyncCompletedEventArgs e)
		{
			//Handle checking version completed.
			UpdateStep newStep = this.CurrentStep;
			try
			{
				if (this.CurrentStep == UpdateStep.CheckingVersion)
				{
					if (_profileParser == null)
					{
						throw new ArgumentNullException("You have to construct it when starting download file.");
					}
					newStep = UpdateStep.None;

					if (e.Error != null || e.Cancelled)
					{
						throw new OperationCanceledException("canceled or error happened.");
					}

					//Parse profile content.
					this._updateItemParsed = _profileParser.ParseSection(this.ProfileSectionName, this.CurrentVersion);
					if (_updateItemParsed == null)
					{
						throw new OperationCanceledException("Configuration information not found.");
					}
					else if (_updateItemParsed.IsDebug && !IsDebugBuild())
					{
						throw new OperationCanceledException("Configured for testing mode only.");
					}

					//Update checked time.
					this.LastChecked = DateTime.Now;
					//Update LatestVersion.
					this.LatestVersion = _updateItemParsed.LatestVersion;

					//Update RelNotes.
					var bg = new BackgroundWorker();
					bg.DoWork += (s, arg) =>
					{
						UpdateRelatedLanguageHelper.PrepareAllReleaseNotes(_updateItemParsed.ReleaseNotes, LatestVersion);
                    };
					bg.RunWorkerCompleted += (s, arg) =>
					{
                        this.ReleaseNotes = UpdateRelatedLanguageHelper.GetLocalCurrentReleaseNote(LatestVersion);

                        if (string.IsNullOrEmpty(LatestVersion))
                        {
                            LatestVersion = CurrentVersion;
                        }
                        if (UtilityFunctions.CompareVersion(CurrentVersion, _updateItemParsed.LatestVersion) == 0 || this.IgnoreVersion == this.LatestVersion)
                        {
                            Loger.WriteLine("IgnoreVersion:", SettingsViewModel.Instance.UpdateSettings.IgnoreVersion);
                            SettingsViewModel.Instance.UpdateSettings.IgnoreVersion = LatestVersion;
                            SettingsViewModel.Instance.UpdateSettings.ReleaseNotes = ReleaseNotes;
                            MainWindowViewModel.Instance.IsShowWarn = false;
                        }
                        else
                        {
                            Loger.WriteLine("IgnoreVersion:", SettingsViewModel.Instance.UpdateSettings.IgnoreVersion);
                            SettingsViewModel.Instance.UpdateSettings.IgnoreVersion = LatestVersion;
                            SettingsViewModel.Instance.UpdateSettings.ReleaseNotes = ReleaseNotes;
                            WarnMessageShow();
                        }

                        //Ready for download.
                        if (LatestVersion == CurrentVersion)
                        {
                            newStep = UpdateStep.ReadySetup;
                            Loger.WriteLine("IgnoreVersion:", SettingsViewModel.Instance.UpdateSettings.IgnoreVersion);
                            SettingsViewModel.Instance.UpdateSettings.IgnoreVersion = LatestVersion;
                            SettingsViewModel.Instance.UpdateSettings.ReleaseNotes = ReleaseNotes;
                            MainWindowViewModel.Instance.IsShowWarn = false;
                        }
                        else if (!string.IsNullOrEmpty(_updateItemParsed.Url)
                            && UtilityFunctions.CompareVersion(CurrentVersion, _updateItemParsed.LatestVersion) < 0)
						{
							newStep = UpdateStep.ReadyDownload;
						}
						else
						{
							newStep = UpdateStep.None;
						}

						//Delete profile.
						if (!IsDebugBuild() && _profileParser != null && File.Exists(_profileParser.ProfilePath))
						{
							File.Delete(_profileParser.ProfilePath);
						}
						this.CurrentStep = newStep;
                    };
					bg.RunWorkerAsync();
				}
				else if (this.CurrentStep == UpdateStep.Downloading)
				{
					//Ready for setup.exe.
					newStep = UpdateStep.ReadyDownload;
					if (e.Error != null || e.Cancelled)
					{
						this.DownloadedFile = null;
						this.MD5 = null;

						throw new OperationCanceledException("canceled or error happened.");
					}

					if (!IsFileHashMatch(this.DownloadedFile, this.MD5))
					{
						Loger.WriteLine("Setup file checksum mismatch.");
						DeleteDownloadedFile();
						this.DownloadedFile = null;
						this.MD5 = null;

						throw new OperationCanceledException("checksum mismatch.");
					}


					IsInstallOrNot = false;

					newStep = UpdateStep.ReadyDownload;
					CurrentStep = UpdateStep.ReadyDownload;

					BeginInvokeOnMainWindow(this.OnMethodExec);
                }
			}
			catch (PathTooLongException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
			catch (DirectoryNotFoundException)
			{
			}
			catch (IOException)
			{
			}
			catch (NotSupportedException)
			{
			}
			catch (OperationCanceledException)
			{
			}
			catch (System.Exception)
			{
			}
			finally
			{
				if (_cancelCommand != null)
				{
					_cancelCommand.RaiseCanExecuteChanged();
				}
				if (_methodExec != null)
				{
					_methodExec.RaiseCanExecuteChanged();
				}

				this.CurrentStep = newStep;
			}
		}

        public void WarnMessageShow()
        {
            MainWindowViewModel.Instance.WarnContent = UtilityFunctions.LoadString("IDS_UPDATE_NEW_VERSION");
            MainWindowViewModel.Instance.WarnDescription = UtilityFunctions.LoadString("IDS_UPDATE_ACCESS_FEATURE");
            MainWindowViewModel.Instance.WarnButton = UtilityFunctions.LoadString("IDS_UPDATE_IGNORE_NOTIFICATION");
            MainWindowViewModel.Instance.IsShowWarn = true;
        }

        /// <summary>
        /// Download progress changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			//Handle progress bar changed.
			if (e == null || this._updateItemParsed == null)
			{
				return;
			}

			this.ProgressValue = e.ProgressPercentage;
		}


		/// <summary>
		/// Compares the MD5 of a file with the expected value (hex or base64).
		/// </summary>
		/// <param name="filePath">File path.</param>
		/// <param name="expectedMd5">Expected MD5.</param>
		/// <returns>True if no MD5 is given or the file matches it.</returns>
		private static bool IsFileHashMatch(string filePath, string expectedMd5)
		{
			if (string.IsNullOrEmpty(expectedMd5))
			{
				return true;
			}

			byte[] hash;
			using (var md5 = System.Security.Cryptography.MD5.Create())
			using (var stream = File.OpenRead(filePath))
			{
				hash = md5.ComputeHash(stream);
			}

			string expected = expectedMd5.Trim();
			string hex = BitConverter.ToString(hash).Replace("-", "");
			return string.Equals(hex, expected, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(Convert.ToBase64String(hash), expected, StringComparison.Ordinal);
		}

		/// <summary>
		/// Deletes the downloaded setup file if present.
		/// </summary>
		private void DeleteDownloadedFile()
		{
			try
			{
				if (!string.IsNullOrEmpty(this.DownloadedFile) && File.Exists(this.DownloadedFile))
				{
					File.Delete(this.DownloadedFile);
				}
			}
			catch (Exception ex)
			{
				Loger.WriteLine(ex.ToString());
			}
		}

		/// <summary>
		/// The running program's version, where the registry doesn't tell the installed one.
		/// This, ConfirmExitForSetup, CloseMainWindow and BeginInvokeOnMainWindow hold
		/// UpdateData's calls into the WPF application, so that the update check runs where WPF
		/// is missing (Mono fails a method that names a WPF type as a whole).
		/// </summary>
		private static string ApplicationVersion()
		{
			return EllemexApplication.Current.Version;
		}

		/// <summary>
		/// Whether this build takes the updates meant for testing: a debug build, as App.IsDebug
		/// tells (this assembly's own build, read here without naming the WPF application).
		/// </summary>
		private static bool IsDebugBuild()
		{
#if DEBUG
			return true;
#else
			return false;
#endif
		}

		/// <summary>
		/// Asks the user whether the dashboard may end for the setup to run.
		/// </summary>
		private static bool ConfirmExitForSetup()
		{
			string messageText = Utilities.UtilityFunctions.LoadString("IDS_SETTINGS_UPDATES_WILLEXIT");
			string tip = App.AppTitle;
			MessageBoxResult result = BackItUp.Common.CustomMessageBox.Show(messageText, tip, MessageBoxButton.YesNo, MessageBoxImage.Question);

			return result == MessageBoxResult.Yes;
		}

		/// <summary>
		/// Ends the dashboard by closing its main window.
		/// </summary>
		private static void CloseMainWindow()
		{
			Application.Current.MainWindow.Close();
		}

		/// <summary>
		/// Runs action later on the main window's thread.
		/// </summary>
		private static void BeginInvokeOnMainWindow(System.Action action)
		{
			Application.Current.MainWindow.Dispatcher.BeginInvoke(action);
		}

		/// <summary>
		/// Create profile path.
		/// </summary>
		/// <returns>Profile path.</returns>
		private string GetProfilePath()
		{
            string tmpDir = Path.GetTempPath();
			string profilePath = tmpDir + this.ProfileSectionName + ".ini";

			//Recursive to create a file name.
			while (File.Exists(profilePath))
			{
				profilePath = tmpDir + Guid.NewGuid().ToString() + "." + this.ProfileSectionName + ".ini";
			}

			return profilePath;
		}

		/// <summary>
		/// Create setup file path.
		/// </summary>
		/// <param name="fileName">File name.</param>
		/// <returns>Downloaded file determine path.</returns>
		private string GetSetupFilePath(string fileName)
		{
            string tmpDir = Path.GetTempPath();

			if (string.IsNullOrEmpty(fileName))
			{
				fileName = this.ProfileSectionName + ".Setup.exe";
			}

			string downloadFilePath = tmpDir + fileName;


			//Recursive to create a file name.
			while (File.Exists(downloadFilePath))
			{
				downloadFilePath = tmpDir + Guid.NewGuid().ToString() + "." + fileName;
			}

			return downloadFilePath;
		}

        public bool LoadData()
        {
            if (bFirstStart)
            {
                CurrentStep = UpdateStep.None;
            }
            
            if(bFirstStart)
            {
                bFirstStart = false;
            }            
            bool bCheck = true;
            if (LastChecked > DateTime.MinValue && LastChecked<DateTime.Now)
            {
                bCheck = (DateTime.Now - LastChecked).Days >= 7;
            }
            if (bCheck)
            {
                OnMethodExec();
                return true;
            }
            return true;
        }
        #region Dispose

        ~UpdateData()
		{
			this.Dispose(false);
		}

		/// <summary>
		/// Dispose this instance.
		/// </summary>
		/// <param name="isDisposing">Is disposing.</param>
		protected virtual void Dispose(bool isDisposing)
		{
			if (_webClient != null)
			{
				_webClient.DownloadFileCompleted -= this.OnAsyncCompleted;
				_webClient.DownloadProgressChanged -= this.OnDownloadProgressChanged;
				if (_webClient.IsBusy)
				{
					_webClient.CancelAsync();
				}
				_webClient = null;
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
