using System.Windows.Controls;

namespace Dalvetia.Dashboard.Archive
{
    /// <summary>
    /// The save page: the sites, each with its login and its running save.
    /// </summary>
    public partial class ArchivePage : Page
    {
        /// <summary>
        /// The page, bound to the one ArchiveViewModel.
        /// </summary>
        public ArchivePage()
        {
            InitializeComponent();
            DataContext = ArchiveViewModel.Instance;
        }
    }
}
