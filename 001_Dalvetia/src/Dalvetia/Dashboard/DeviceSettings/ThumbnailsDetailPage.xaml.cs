using System.Windows;

namespace Dalvetia.Dashboard.DeviceSettings
{
    /// <summary>
    /// The details of a run that made the drive's video thumbnails: how many were made and the
    /// videos that failed. Its button runs the panel's CloseThumbnailsPageCmd.
    /// </summary>
    public partial class ThumbnailsDetailPage : Window
    {
        /// <summary>
        /// The details of panelData (the DAS or NAS manage panel that made the thumbnails).
        /// </summary>
        public ThumbnailsDetailPage(object panelData)
        {
            InitializeComponent();
            DataContext = panelData;
        }
    }
}
