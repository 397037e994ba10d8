/*
 * WPF value converter that turns a bound service object into a Visibility. It hides the element
 * for the one SnsSite value tested below and shows it for every other input. Binding back throws
 * NotSupportedException.
 */
using System;
using System.Windows;
using System.Windows.Data;

using BackItUp.Sns.UIModel;
using Dalvetia.Dashboard.Contract.DataItem;

namespace Dalvetia.Dashboard.Converter
{
    /// <summary>
    /// Create a albums supportted Link.
    /// </summary>
    class CreateAlbumSupportedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Visible is the default, so a null value or one that is not a BaseService leaves the
            // element shown.
            Visibility retValue = Visibility.Visible;
            if (value != null)
            {
                var service = value as BaseService;
                if (service != null)
                {
                    var site = service.SnsSite;
                    // Only this single site collapses the element; every other SnsSite value keeps
                    // it visible.
                    if (site == SnsSite.Shutterfly)
                    {
                        retValue = Visibility.Collapsed;
                    }
                }
            }
            return retValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
}
