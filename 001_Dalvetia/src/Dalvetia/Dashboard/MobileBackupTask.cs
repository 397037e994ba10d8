/*
 * Shows the home page's mobile backup tile as a single shared instance. Its constructor reads the
 * signed-in account's e-mail into Subtext, and RefreshStatus does the same again later, raising
 * the change notice so the bound tile updates. Clicking the tile runs the main OpenPageCommand
 * with the mobile backup page's name as its parameter.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Dalvetia.Dashboard.Models;
using Ellemex.BackItUp.Models;
using Ellemex.BackItUp.Navigation;
using Ellemex.BackItUp.ViewModels;
using Utilities;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// The home page's tile of the mobile backup: it opens the mobile backup page and names the
    /// signed-in cloud account.
    /// </summary>
    public class MobileBackupTask : ModelBase, ITask
    {
        public const string AutomationIdString = "MobileBackupTask";

        /// <summary>
        /// Made by Instance on first read; the constructor is private, so every caller shares this
        /// one tile.
        /// </summary>
        private static MobileBackupTask _singleInstance;
        private string _subtext;
        private int _order = 5;
        /// <summary>
        /// Only stored and returned here; nothing in this class reads it.
        /// </summary>
        private bool _isWaiting;

        private MobileBackupTask()
        {
            // Fills Subtext at once, so the tile names the account even before anyone calls
            // RefreshStatus.
            RefreshStatus();
        }

        /// <summary>
        /// The tile, made on first use.
        /// </summary>
        public static MobileBackupTask Instance
        {
            get
            {
                if (_singleInstance == null)
                {
                    _singleInstance = new MobileBackupTask();
                }
                return _singleInstance;
            }
        }

        public string Title
        {
            get { return UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_TITLE"); }
        }

        public ToolTip ToolTip
        {
            get { return null; }
        }

        public string Description
        {
            get { return UtilityFunctions.LoadString("IDS_MOBILE_BACKUP_DESCRIPTION"); }
        }

        /// <summary>
        /// The signed-in cloud account, empty when nobody is signed in.
        /// </summary>
        public string Subtext
        {
            get { return _subtext; }
            private set
            {
                _subtext = value;
                // The change notice lets a bound tile show a later RefreshStatus result without
                // being rebuilt.
                OnPropertyChanged("Subtext");
            }
        }

        public ICommand Command
        {
            get { return DataManager.Instance.MainCommandsManager.OpenPageCommand; }
        }

        public object CommandParameter
        {
            // OpenPageCommand receives this name and uses it to pick the mobile backup page.
            get { return NavigationSourceName.MobileBackupTypeName; }
        }

        public bool IsLicensed
        {
            get { return true; }
        }

        public string AutomationId
        {
            get { return AutomationIdString; }
        }

        public int Order
        {
            get { return _order; }
        }

        public string TaskGUID
        {
            get { return "e2e74dc5-e075-4cc8-bad2-1eca006141a4"; }
        }

        public bool IsWaiting
        {
            get { return _isWaiting; }
            set { _isWaiting = value; }
        }

        /// <summary>
        /// Shows the account that is signed in now.
        /// </summary>
        public void RefreshStatus()
        {
            // With no account, email is null; the fallback to an empty string keeps Subtext from
            // ever being null once the tile is made.
            Subtext = LocalDataManager.Instance.LocalUserData.email ?? string.Empty;
        }
    }
}
