using System.Windows.Controls;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// The backup wizard's last step: when the plan runs.
    /// </summary>
    public partial class SelectSchedulePage : Page
    {
        /// <summary>The step with its view model.</summary>
        public SelectSchedulePage()
        {
            InitializeComponent();
            DataContext = new SelectSchedulePageViewModel();
        }
    }
}
