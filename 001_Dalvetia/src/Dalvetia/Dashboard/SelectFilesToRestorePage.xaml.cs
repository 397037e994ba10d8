/*
 * Code-behind that binds a view model built from the page and its source-selection control, then
 * plays the show animation on load.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using BackItUp.Common.Controls;
using Dalvetia.Dashboard.FileExplorer.Interface;
using Utilities;


namespace Dalvetia.Dashboard
{
    /// <summary>
    /// SelectFilesToRestorePage.xaml 的交互逻辑
    /// </summary>
    public partial class SelectFilesToRestorePage : Page
    {
        public SelectFilesToRestorePage()
        {
            InitializeComponent();
            // userControlSourceSelection is set by InitializeComponent, so this must come after
            // it.
            DataContext = new SelectFilesToRestorePageViewModel(this, userControlSourceSelection);
		}

        #region Event Interface

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            SimpleAnimationEngine.ShowAnimation(this.MainGrid, new Action(CallBackFun));
        }

        /// <summary>
        /// Empty, so nothing runs when the animation ends.
        /// </summary>
        private void CallBackFun()
        {

        }

        #endregion Event Interface
    }
}
