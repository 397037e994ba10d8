using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BackItUp.Common;

namespace Utilities
{
    /// <summary>
    /// The members of the UtilityFunctions API that need WPF or the dashboard itself: its images,
    /// its tooltips and the graphics tier. They stand in the dashboard, so that the Utilities
    /// library stays free of WPF.
    /// </summary>
    public static partial class DashboardUtilityFunctions
    {
        /// <summary>
        /// The dashboard's image named fileName (from its Resources/Images folder), or null when
        /// it has no such image.
        /// </summary>
        public static object LoadResource(string fileName)
        {
            try
            {
                var image = new BitmapImage(new Uri("pack://application:,,,/Dalvetia.Dashboard;component/Resources/Images/" + fileName, UriKind.Absolute));
                image.Freeze();
                return image;
            }
            catch (Exception ex)
            {
                Log.Loger.WriteLine("LoadResource({0}): {1}", fileName, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// A tooltip that shows the text of data's string resource.
        /// </summary>
        public static ToolTip CreateTooltip(ToolTipData data)
        {
            return new ToolTip { Content = UtilityFunctions.LoadString(data.TextId) };
        }

        /// <summary>
        /// The graphics tier of the display (0: no hardware acceleration, 1: partial, 2: full).
        /// </summary>
        public static int RenderingTier()
        {
            return RenderCapability.Tier >> 16;
        }
    }
}
