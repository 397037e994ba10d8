/*
 * A page that, once loaded, keeps its DataContext as a SelectPlanPageViewModel and plays an entry
 * animation on MainGrid. When it unloads, it asks that view model to cancel its backup search.
 */
namespace Dalvetia.Dashboard {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using Utilities;

    public partial class SelectPlanPage : System.Windows.Controls.Page
    {

        public SelectPlanPage() {
            this.InitializeComponent();
            this.Unloaded += SelectPlanPage_Unloaded;
        }

        void SelectPlanPage_Unloaded(object sender, System.Windows.RoutedEventArgs e) {
            // The field stays null if the page never loaded or its DataContext is not a
            // SelectPlanPageViewModel, so nothing is cancelled then.
            if (selectPlanPageViewModel != null) {
                selectPlanPageViewModel.CancelFindBackup();
            }
        }

        SelectPlanPageViewModel selectPlanPageViewModel = null;
        /// <summary>
        /// Page_Loaded
        /// </summary>
        /// <param name="sender">Object Sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void Page_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            selectPlanPageViewModel = DataContext as SelectPlanPageViewModel;
            // CallBackFun is passed as the animation's callback; its body is empty.
            SimpleAnimationEngine.ShowAnimation(MainGrid, CallBackFun);
        }

        private void CallBackFun()
        {
        }
    }
}
