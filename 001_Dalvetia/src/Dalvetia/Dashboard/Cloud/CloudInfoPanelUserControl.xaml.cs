/*
 * Code-behind for the cloud information panel; its constructor only loads the XAML-defined content
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dalvetia.Dashboard.Cloud
{
    /// <summary>
    /// Interaction logic for CloudInfoPanelUserControl.xaml
    /// </summary>
    public partial class CloudInfoPanelUserControl : UserControl
    {
        public CloudInfoPanelUserControl()
        {
            InitializeComponent();
        }
    }
}
