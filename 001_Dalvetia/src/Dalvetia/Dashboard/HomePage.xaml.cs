/*
 * Code-behind for the home page: once loaded, it binds to the shared HomePageViewModel instance,
 * refreshes that model's status and plays an entrance animation on MainGrid.
 */
using System.Windows;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Interaction logic for HomePage.xaml
    /// </summary>
    public partial class HomePage
    {
        public HomePage()
        {
            InitializeComponent();
        }

        private void HomePage_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = HomePageViewModel.Instance;
            HomePageViewModel.Instance.RefreshStatus();
            Utilities.SimpleAnimationEngine.ShowAnimation(MainGrid, CallBackFun);
        }

        private void CallBackFun()
        {
        }
    }
}
