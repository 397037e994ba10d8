using System.Windows.Controls;

namespace Dalvetia.Dashboard.Sync
{
    /// <summary>
    /// The sync wizard's second step: the connected drives and NAS boxes that the plan can copy
    /// to, each with its NAS sign-in and its folder options.
    /// </summary>
    public partial class SelectTargetsPage : Page
    {
        /// <summary>The step, on the targets' shared view model.</summary>
        public SelectTargetsPage()
        {
            InitializeComponent();
            DataContext = SelectTargetsPageViewModel.Instance;
        }
    }
}
