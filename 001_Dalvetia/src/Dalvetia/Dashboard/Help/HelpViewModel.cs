using BackItUp.Common;
using Ellemex.BackItUp.ViewModels;

namespace Dalvetia.Dashboard.Help
{
    /// <summary>
    /// The help window's view model: opening the help counts as a view of the Help screen.
    /// </summary>
    public class HelpViewModel : ViewModelBase
    {
        /// <summary>
        /// The view model of a help window being opened.
        /// </summary>
        public HelpViewModel()
        {
            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.Help);
        }
    }
}
