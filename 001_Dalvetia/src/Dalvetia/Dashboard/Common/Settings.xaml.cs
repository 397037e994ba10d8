using System.Windows.Controls;
using BackItUp.Common;

namespace Dalvetia.Dashboard.Common
{
    /// <summary>
    /// The settings page over SettingsViewModel: the features (language, country, protect and
    /// social, the download folder of saved files), the activity log and the updates. A tab
    /// loads its data (ISettingsTabItemController) each time it is shown.
    /// </summary>
    public partial class Settings : Page
    {
        /// <summary>
        /// The settings page of the dashboard's settings.
        /// </summary>
        public Settings()
        {
            DataContext = SettingsViewModel.Instance;
            InitializeComponent();
        }

        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The lists in the tabs raise SelectionChanged too.
            if (e.OriginalSource != tabControl)
            {
                return;
            }

            TabItem tab = (TabItem)tabControl.SelectedItem;
            ISettingsTabItemController controller = tab.DataContext as ISettingsTabItemController;
            if (controller != null)
            {
                controller.LoadData();
            }
            AnalyticsHelper.TrackPageView(tab == featuresTab ? AnalyticsHelper.Screens.SettingsFeatures
                : tab == logTab ? AnalyticsHelper.Screens.SettingsLog : AnalyticsHelper.Screens.SettignUpdates);
        }
    }
}
