using System.Linq;
using System.Windows.Controls;
using System.Windows;
using BackItUp.Common;
using Dalvetia.Dashboard.Navigation;
using Ellemex.BackItUp.Navigation;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// The Restore tile's page: the restore wizard (RestoreNavigationHost's steps) in a frame of
    /// its own, with the steps' titles above and back, next, restore and cancel below. A step is
    /// new to the navigation when it is first gone to.
    /// </summary>
    public partial class RestorePage : Page
    {
        private readonly NavigationViewModel navigation = new NavigationViewModel();
        private RestoreNavigationHost host;

        /// <summary>
        /// Builds the page from RestorePage.xaml; runs before any element access.
        /// </summary>
        public RestorePage()
        {
            InitializeComponent();
            navigation.NavigationService = frameSteps.NavigationService;
            DataContext = navigation;
        }

        /// <summary>
        /// Each time the page is shown, the wizard starts anew at its first step.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            host = new RestoreNavigationHost();
            navigation.NavigationHostController = host;
            navigation.NavigationSteps = null;
            host.Preprocessor();
            listSteps.ItemsSource = host.Steps;
            navigation.Navigate(host.Steps.First());
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            if (host != null)
            {
                host.Close();
                host = null;
            }
        }

        /// <summary>
        /// Goes on to the step after the current one, when the host lets it.
        /// </summary>
        private void buttonNext_Click(object sender, RoutedEventArgs e)
        {
            INavigationStep next = host == null ? null : host.Steps.SkipWhile(step => step != navigation.CurrentStep).Skip(1).FirstOrDefault();
            if (next != null)
            {
                navigation.Navigate(next);
            }
        }

        /// <summary>
        /// Has each visited step save what it chose (a step that can't is shown again), restores
        /// it, then goes back to the home page; a restore that can't be started is told.
        /// </summary>
        private void buttonRestore_Click(object sender, RoutedEventArgs e)
        {
            if (host == null)
            {
                return;
            }
            foreach (INavigationStep step in navigation.NavigationSteps.ToList())
            {
                INavigationStepController controller = step.ViewModel as INavigationStepController;
                if (controller != null && controller.SaveData(step) != ResultCode.OK)
                {
                    navigation.Navigate(step);
                    return;
                }
            }
            if (host.SaveData() == ResultCode.OK)
            {
                MainWindowViewModel.Instance.HomeCommand.Execute(null);
            }
            else
            {
                CustomMessageBox.Show(Utilities.UtilityFunctions.LoadString("IDS_FAILED"), Utilities.UtilityFunctions.LoadString("IDS_RESTORE_TITLE"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            MainWindowViewModel.Instance.HomeCommand.Execute(null);
        }
    }
}
