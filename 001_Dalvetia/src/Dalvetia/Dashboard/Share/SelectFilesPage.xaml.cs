/*
 * Page that builds its view model around the source selection control and plays a show animation
 * on MainGrid when loaded; the animation callback does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using Dalvetia.Dashboard.FileExplorer;
using Utilities;

namespace Dalvetia.Dashboard.Share
{
    public partial class SelectFilesPage : Page
    {
        public SelectFilesPage()
        {
            InitializeComponent();
            this.DataContext = new SelectFilesViewModel(userControlSourceSelection);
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
