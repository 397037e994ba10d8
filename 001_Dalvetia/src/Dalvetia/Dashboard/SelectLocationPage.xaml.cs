/*
 * WPF page code-behind. After loading its XAML, the page sets a view model built from
 * userControlSourceSelection, and on load it plays an animation on MainGrid, passing the empty
 * CallBackFun.
 */
using System.Windows.Controls;
using Dalvetia.Dashboard.FileExplorer;

namespace Dalvetia.Dashboard
{
   public partial class SelectLocationPage : Page
   {
      public SelectLocationPage()
      {
         InitializeComponent();
         DataContext = new SelectLocationPageViewModel(userControlSourceSelection);
      }

      private void Page_Loaded(object sender, System.Windows.RoutedEventArgs e)
      {
          Utilities.SimpleAnimationEngine.ShowAnimation(MainGrid, new System.Action(CallBackFun));
      }

      void CallBackFun()
      {
      }
   }
}
