using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using BackItUp.Common;
using BackItUp.Messaging;
using Dalvetia.Dashboard;
using Dalvetia.Dashboard.DependencyInjection;
using Dalvetia.Dashboard.Uploader.Online;
using Ellemex.Framework.Wpf;
using Microsoft.Win32;
using NBEngineLib;
using UserDataCollection;
using Utilities;
using Utilities.Log;

namespace BackItUp
{
    /// <summary>
    /// The dashboard's start: it sets the user's language and the strings, creates the backup
    /// engine's objects and the mediator, keeps the command line, starts the analytics and the
    /// usage data (NewUserDataHelper's client start), loads the dependency container,
    /// starts the SNS workers with WebAdapter listening to them, starts the mobile backup (with
    /// a saved account: its plans, the cloud drives' accounts and the Wi-Fi backup service's
    /// link), and shows the main window, to which it passes the engine's job events.
    /// </summary>
    public partial class App : EllemexApplication
    {
        /// <summary>
        /// The key, under HKEY_CURRENT_USER, where the settings write the language that the next
        /// start uses.
        /// </summary>
        private const string GeneralPreferencesKey = @"Software\Dalvetia\Dalvetia DashBoard\Dalvetia DashBoard 2.0\Preferences\General";

        /// <summary>
        /// The messages between the main window and the parts that don't know it.
        /// </summary>
        public static readonly Mediator mediator = new Mediator();

        /// <summary>
        /// The product's name, the caption of the dashboard's windows and message boxes.
        /// </summary>
        public static string AppTitle
        {
            get { return "Dalvetia Dashboard"; }
        }

        /// <summary>
        /// The backup engine.
        /// </summary>
        public static NBEngine NBEngine { get; private set; }

        /// <summary>
        /// The engine's manager of running jobs, which reports their status.
        /// </summary>
        public static InstanceManager NBInstanceManager { get; private set; }

        /// <summary>
        /// The engine's preferences (its folders, the client id).
        /// </summary>
        public static Preferences NBPreferences { get; private set; }

        /// <summary>
        /// The command line (such as "Wizard", then the page to open); null when there is none.
        /// </summary>
        public static string[] Args { get; set; }

        /// <summary>
        /// Whether this is a debug build, which also takes the updates meant for testing.
        /// </summary>
        public static bool IsDebug
        {
            get
            {
#if DEBUG
                return true;
#else
                return false;
#endif
            }
        }

        /// <summary>
        /// The product's name.
        /// </summary>
        public override string Name
        {
            get { return AppTitle; }
        }

        /// <summary>
        /// Starts the dashboard and shows its main window.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            Args = e.Args.Length > 0 ? e.Args : null;

            SetUserLanguage();
            foreach (var text in UtilityFunctions.LoadStrings())
            {
                Resources[text.Key] = text.Value;
            }

            NBEngine = new NBEngine();
            NBEngine.InitInstance();
            NBInstanceManager = new InstanceManager();
            NBPreferences = new Preferences();
            StartAnalytics();
            NewUserDataHelper.Instance.ClientStart(UICulture.Name);

            new AssemblyLoader().AutoLoad();
            WebAdapter.Instance.Subscribe(Dispatcher);
            ThreadManager snsWorkers = ThreadManager.Instance;
            MobileBackupViewModel mobileBackup = MobileBackupViewModel.Instance;

            MainWindow mainWindow = new MainWindow();
            MainWindow = mainWindow;
            NBInstanceManager.SetJobStatus += status => mainWindow.Dispatcher.BeginInvoke(new Action(() => mainWindow.NBEngine_SetJobStatus(status)));
            NBInstanceManager.ExecuteCommand += command =>
            {
                string[] commandArgs = (command ?? string.Empty).Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                mainWindow.ExecuteCommandNextInstance(commandArgs.Length > 0 ? commandArgs[0] : string.Empty, commandArgs.Length > 1 ? commandArgs[1] : null);
            };
            mainWindow.Show();
            Loger.WriteLine("{0} {1} started", AppTitle, Version);
        }

        /// <summary>
        /// Ends the SNS workers and lets the engine go when the dashboard ends.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            ThreadManager.Instance.Destory();
            AnalyticsHelper.StopAnalyticsTrack();
            if (NBEngine != null)
            {
                NBEngine.ExitInstance();
            }
            base.OnExit(e);
        }

        /// <summary>
        /// Starts reporting the page views and events (AnalyticsHelper) to the account of the
        /// settings, as this installation's client (the engine's client id).
        /// </summary>
        private void StartAnalytics()
        {
            UIPreferences preferences = new UIPreferences(NBPreferences);
            preferences.LoadFromPreferences(NBPreferences);
            Dalvetia.Dashboard.Properties.Settings settings = Dalvetia.Dashboard.Properties.Settings.Default;
            AnalyticsHelper.StartAnalyticsTrack(settings.AnalyticsTrackingId, AppTitle, preferences.ClientID, settings.AnalyticsLevel, UICulture.Name);
        }

        /// <summary>
        /// Shows the dashboard in the language that the user chose in the settings (an LCID in
        /// the registry); the system's language when none was chosen.
        /// </summary>
        private void SetUserLanguage()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(GeneralPreferencesKey))
            {
                int lcid;
                if (key != null && int.TryParse(Convert.ToString(key.GetValue("Language"), CultureInfo.InvariantCulture), out lcid))
                {
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(lcid);
                    Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture;
                }
            }
            UICulture = Thread.CurrentThread.CurrentUICulture;
        }
    }
}
