using System;
using System.Windows.Controls;

namespace Ellemex.BackItUp.Navigation
{
    /// <summary>
    /// The page of a wizard (a new or edited backup plan...): the wizard's steps, the frame that
    /// shows the current step's page, and back, next, finish and cancel. Its view model builds the
    /// wizard that the navigation step to this page names.
    /// </summary>
    public partial class NavigationPage : Page, IDisposable
    {
        /// <summary>A wizard page whose steps show in its frame.</summary>
        public NavigationPage()
        {
            InitializeComponent();
            DataContext = new NavigationPageViewModel { NavigationService = frameSteps.NavigationService };
        }

        /// <summary>Lets the wizard's steps go.</summary>
        public void Dispose()
        {
            ((NavigationPageViewModel)DataContext).Close(null);
        }
    }
}
