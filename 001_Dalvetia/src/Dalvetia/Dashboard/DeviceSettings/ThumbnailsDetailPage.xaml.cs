using System.Windows;

namespace Dalvetia.Dashboard.DeviceSettings
{
    /// <summary>
    /// The result of a thumbnail generation: how many videos got a thumbnail, and why the others
    /// failed; its panel's CloseThumbnailsPageCmd closes it.
    /// </summary>
    public partial class ThumbnailsDetailPage : Window
    {
        /// <summary>
        /// The window of the panel (a DAS's or a NAS's Manage panel) that made the thumbnails.
        /// </summary>
        public ThumbnailsDetailPage(object panelData)
        {
            InitializeComponent();
            DataContext = panelData;
        }
    }
}
