/*
 * Chooses the icon for a social-site button. A WPF multi-binding supplies a login flag and an
 * SnsSite value; the converter loads the site's "2" image when logged in and its plain image
 * otherwise, logs both, and returns the image.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using BackItUp.Common;
using NBEngineLib;
using Dalvetia.Dashboard.Contract;
using Dalvetia.Dashboard.Contract.DataItem;
using Utilities;

namespace Dalvetia.Dashboard.Converter
{
    internal class SNSIconConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            ImageSource status = null;
            // The binding must supply exactly two values, login flag first and site second; any
            // other count yields no image.
            if (values.Length != 2)
            {
                return status;
            }

            try
            {
                // If either value has the wrong type, such as an unset binding value, the cast
                // throws and the empty catch leaves status null.
                bool isLogin = (bool)values[0];
                SnsSite currentSite = (SnsSite)values[1];
                switch (currentSite)
                {
                    case SnsSite.Facebook:
                        status = isLogin ? (ImageSource)DashboardUtilityFunctions.LoadResource("FaceBook2.png") : (ImageSource)DashboardUtilityFunctions.LoadResource("FaceBook.png");
                        break;
                    case SnsSite.Flickr:
                        status = isLogin ? (ImageSource)DashboardUtilityFunctions.LoadResource("flickr2.png") : (ImageSource)DashboardUtilityFunctions.LoadResource("flickr.png");
                        break;
                    case SnsSite.Youtube:
                        status = isLogin ? (ImageSource)DashboardUtilityFunctions.LoadResource("Youtube2.png") : (ImageSource)DashboardUtilityFunctions.LoadResource("Youtube.png");
                        break;
                }

                Utilities.Log.Loger.WriteLine("SNSIconConverter service isLogin: {0}", isLogin.ToString());
                // For a site not listed in the switch, status is still null here, so this call
                // throws and the catch returns null.
                Utilities.Log.Loger.WriteLine("SNSIconConverter imageSource: {0}", status.ToString());
            }
            catch
            {
            }

            return status;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Conversion runs one way only, so these bindings must not write back.
            throw new NotImplementedException();
        }
    }
}
