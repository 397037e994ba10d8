using System.Windows;
using System.Windows.Controls;
using Ellemex.BackItUp.ViewModels;
using Dalvetia.Dashboard.Common;
using Utilities;
using Utilities.Log;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// BackupPage.xaml content behavior.
    /// </summary>
    public partial class BackupPage : Page
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public BackupPage()
        {
            InitializeComponent();
            // Every BackupPage binds to the same BackupPageViewModel singleton, so the pages share
            // state.
            this.DataContext = BackupPageViewModel.Instance;
        }

        /// <summary>
        /// Triggers when the page is loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var viewModel = DataContext as BackupPageViewModel;
                DataManager.GetMyNavigationService(viewModel);
            }
            catch (System.Exception ex)
            {
                Loger.WriteLine(ex.ToString());
            }
            // The animation runs even when the navigation lookup above failed, because that error
            // is logged and swallowed.
            SimpleAnimationEngine.ShowAnimation(MainGrid, CallBackFun);
        }

        /// <summary>
        /// Call back function to process the list data.
        /// </summary>
        private void CallBackFun()
        {
        }
    }
}
