/*
 * Code-behind for a WPF page that binds to SyncPageViewModel.Instance, then on load hands that
 * view model to DataManager.GetMyNavigationService and plays an animation on MainGrid.
 */
using System.Windows;
using System.Windows.Controls;
using Ellemex.BackItUp.ViewModels;
using Utilities;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Interaction logic for SyncPage.xaml
    /// </summary>
    public partial class SyncPage : Page
    {
        public SyncPage()
        {
            InitializeComponent();
            this.DataContext = SyncPageViewModel.Instance;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The `as` cast gives null if DataContext has since been set to another type.
            SyncPageViewModel viewModel = this.DataContext as SyncPageViewModel;
            DataManager.GetMyNavigationService(viewModel, null, -1);
            SimpleAnimationEngine.ShowAnimation(MainGrid, CallBackFun);
        }

        void CallBackFun()
        {
        }
    }
}
