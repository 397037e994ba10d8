/*
 * Gives every page instance one shared, lazily created view model as its data context, and
 * animates the page's layout root in when loaded.
 */
using System.Windows;
using System.Windows.Controls;
using Dalvetia.Dashboard.DeviceSettings;

namespace Dalvetia.Dashboard.Devices
{
    public partial class DeviceSettings
    {
        static DeviceSettingsViewModel _instance;

        public static DeviceSettingsViewModel Instance 
        {
            get 
            { 
                return _instance; 
            }
        }

        public DeviceSettings()
        {
            // Only the first construction creates the model, so later pages reuse it and keep its
            // state.
            if (Instance == null)
            {
                _instance = new DeviceSettingsViewModel();
            }
            this.DataContext = _instance;

            this.InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // LayoutRoot is the element the animation engine shows.
            Utilities.SimpleAnimationEngine.ShowAnimation(this.LayoutRoot, null);
        }

    }
}
