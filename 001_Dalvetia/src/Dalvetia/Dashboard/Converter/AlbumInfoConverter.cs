/*
 * Builds a localized one-line album summary for a WPF multi-binding from two values: a service
 * whose site picks the wording, and an album that supplies photo and video counts and a modified
 * date. Each supported site uses its own resource format string with its own argument list. Any
 * other site, a wrong number of values, or any exception during the work yields an empty string.
 * Conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using BackItUp.Sns.UIModel;
using Dalvetia.Dashboard.Contract.DataItem;
using Utilities;

namespace Dalvetia.Dashboard.Converter
{
    class AlbumInfoConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string result = string.Empty;
            // Exactly two bound values are expected, service first and album second; any other
            // count returns the empty string without reading either value.
            if (2 != values.Length) return result;

            try
            {
                int imageCount = 0;
                int videoCount = 0;

                string modifiedDate = string.Empty;

                /**
                 * NOTE !!!!!!!
                 * NEVER CHANGE THE VALIABLE BELOW: BaseService baseService
                 */
                BaseService baseService = null;
                if (values[0] is BaseService)
                {
                    baseService = values[0] as BaseService;
                }

                // If the second value is not an Album, both counts stay 0 and the date stays
                // empty, but the site's format string is still filled with those values.
                if ( values[1] is Album )
                {
                    var album = values[1] as Album;
                    modifiedDate = album.ModifiedDate.ToString("MM/dd/yyyy, hh:mm:ss");
                    imageCount = album.PhotoCount;
                    videoCount = album.VideoCount;
                }

                string format = string.Empty;
                // If the first value was not a BaseService, baseService is still null here; the
                // resulting exception is swallowed by the empty catch, so the binding shows an
                // empty string.
                switch (baseService.SnsSite)
                {
                    case SnsSite.Flickr:
                        format = UtilityFunctions.LoadString("IDS_SHAREARCHIVE_ALBUMINFOPIC");
                        result = string.Format(format, imageCount, modifiedDate);
                        break;
                    case SnsSite.Youtube:
                        format = UtilityFunctions.LoadString("IDS_SHAREARCHIVE_ALBUMINFOPIVIDEO");
                        result = string.Format(format, imageCount, videoCount, modifiedDate);
                        break;
                    case SnsSite.OneDriveOtherAlbum:
                        format = UtilityFunctions.LoadString("IDS_SNS_ALBUM_CONTENT");
                        // This format receives only the video count and the date; the photo count
                        // is not passed for this site.
                        result = String.Format(format, videoCount, modifiedDate);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
