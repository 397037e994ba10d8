/*
 * Shows the target selection page with its own new view model, plays the show animation on
 * MainGrid when loaded, and hands list selection changes to the view model.
 */
using System.Windows;
using System.Windows.Controls;
using Utilities;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Interaction logic for SelectTargetsPage.xaml
    /// </summary>
    public partial class SelectTargetsPage : Page
    {
        public SelectTargetsPage()
        {
            InitializeComponent();
            DataContext = new SelectTargetsPageViewModel();
        }

        /// <summary>
        /// Passes the list control itself as the command parameter.
        /// </summary>
        private void SubPaths_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((SelectTargetsPageViewModel)DataContext).SelectionChangedCommand.Execute(sender);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            SimpleAnimationEngine.ShowAnimation(MainGrid, CallBackFun);
        }

        private void CallBackFun()
        {
        }
    }
}
