/*
 * Code-behind for a panel that, once loaded, binds the Value of its storageProcess progress bar to
 * the UsedRate of a NasInfoPanelData data context.
 */
namespace Dalvetia.Dashboard.DeviceSettings
{
    using System.Windows;
    using System.Windows.Controls;


    /// <summary>
    /// Interaction logic for NasInfoPanelUserControl.xaml
    /// </summary>
    public partial class NasInfoPanelUserControl : UserControl
    {
        public NasInfoPanelUserControl()
        {
            InitializeComponent();
            this.Loaded += this.NasInfoPanelUserControl_Loaded;
        }

        private void NasInfoPanelUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The bar follows the used rate, which RefreshData updates.
            var panelData = this.DataContext as NasInfoPanelData;
            // The binding is set only if the DataContext is already a NasInfoPanelData when Loaded
            // fires; otherwise the bar stays unbound.
            if (panelData != null)
            {
                this.storageProcess.SetBinding(ProgressBar.ValueProperty, "UsedRate");
            }
        }
    }
}
