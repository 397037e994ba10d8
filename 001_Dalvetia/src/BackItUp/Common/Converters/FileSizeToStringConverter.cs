using System;
using System.Globalization;
using System.Windows.Data;
using Utilities;

namespace BackItUp.Common.Converters
{
    /// <summary>
    /// Shows a size in bytes (a long) with its unit, such as "465.76 GB".
    /// </summary>
    public class FileSizeToStringConverter : IValueConverter
    {
        /// <summary>
        /// The size's text; the value must be a boxed long.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return UtilityFunctions.CoverterCapacityToString((long)value, true, true);
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The text of a size in bytes.
        /// </summary>
        public static string Parse(long value)
        {
            return (string)new FileSizeToStringConverter().Convert(value, null, null, CultureInfo.CurrentCulture);
        }
    }
}
