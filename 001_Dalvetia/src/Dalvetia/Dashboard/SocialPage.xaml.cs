/*
 * Binds to the shared SocialViewModel instance, set as the DataContext in the constructor. On each
 * load it refreshes that view model's status and plays the show animation on MainGrid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Ellemex.BackItUp.ViewModels;
using Utilities;
using Ellemex.BackItUp.Navigation;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Interaction logic for SocialPage.xaml
    /// </summary>
    public partial class SocialPage
    {
        #region general function
        /// <summary>
        /// Constructor
        /// </summary>
        public SocialPage()
        {
            InitializeComponent();
            DataContext = SocialViewModel.Instance;
        }

        //Page load event
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            SocialViewModel.Instance.RefreshStatus();
            SimpleAnimationEngine.ShowAnimation(MainGrid, CallBackFun);

        }

        /// <summary>
        /// The animation's completion callback does nothing.
        /// </summary>
        private void CallBackFun()
        {
        }
        #endregion


    }
}
