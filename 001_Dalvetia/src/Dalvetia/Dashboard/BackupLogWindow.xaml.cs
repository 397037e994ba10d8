using System.Windows;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// The protect log: the dashboard's activity log (the settings' log tab), read when the
    /// window opens.
    /// </summary>
    public partial class BackupLogWindow : Window
    {
        /// <summary>Shows the log of the settings.</summary>
        public BackupLogWindow()
        {
            InitializeComponent();
            DataContext = SettingsViewModel.Instance.LogSettings;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SettingsViewModel.Instance.LogSettings.LoadData();
        }
    }
}
