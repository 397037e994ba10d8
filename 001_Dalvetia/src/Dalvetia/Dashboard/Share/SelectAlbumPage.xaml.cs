using System.Windows.Controls;

namespace Dalvetia.Dashboard.Share
{
    /// <summary>
    /// The share wizard's last page: the album (or a new one) that the files go to.
    /// </summary>
    public partial class SelectAlbumPage : Page
    {
        /// <summary>
        /// The page, with its own SelectAlbumViewModel.
        /// </summary>
        public SelectAlbumPage()
        {
            InitializeComponent();
            DataContext = new SelectAlbumViewModel();
        }
    }
}
