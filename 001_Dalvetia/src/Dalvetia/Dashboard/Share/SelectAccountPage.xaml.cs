using System.Windows.Controls;

namespace Dalvetia.Dashboard.Share
{
    /// <summary>
    /// The share wizard's first page: the sites, each with its login and its running share.
    /// </summary>
    public partial class SelectAccountPage : Page
    {
        /// <summary>
        /// The page, bound to the one SelectAccountViewModel.
        /// </summary>
        public SelectAccountPage()
        {
            InitializeComponent();
            DataContext = SelectAccountViewModel.Instance;
        }
    }
}
