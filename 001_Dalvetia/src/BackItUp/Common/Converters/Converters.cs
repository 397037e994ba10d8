using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Utilities;

/**
 * The customized converters used for binding data.
 */
namespace BackItUp.Common.Converters
{
    /**
     * A customized StringFormatConverter that convert multiple values into one string
     */
    public class MultiStringFormatConverter : IMultiValueConverter
    {
        /// <summary>
        /// Joins several bound values into one string using the format string passed as the
        /// binding's ConverterParameter.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string formatString = (string)parameter;
            if (string.IsNullOrEmpty(formatString))
            {
                // With no format string the converter returns null and the target shows nothing.
                return null;
            }

            string unlimited = UtilityFunctions.LoadString("IDS_UNLIMITED");
            string result = string.Empty;
            // If the first value equals the localized "unlimited" text, the whole result is blank
            // no matter what the other values are.
            if (string.Compare(values[0] as string, unlimited) == 0)
            {
                result = "";
            }
            else
            {
                // values are passed as the format arguments, so {0} is values[0], {1} is values[1]
                // and so on; a placeholder with no matching value throws FormatException.
                result = string.Format(formatString, values);
            }

            // Removes the leading brand word, so "Dalvetia Cloud 5 GB" becomes "Cloud 5 GB", but
            // any text containing "Cloud Storage" keeps it.
            if (result.StartsWith("Dalvetia Cloud") && !result.Contains("Cloud Storage"))
            {
                result = result.Remove(0, "Dalvetia ".Length);
            }

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /**
     * A customized StringFormatConverter that convert string to a formated string
     */
    public class StringFormatConverter : IValueConverter
    {
        /// <summary>
        /// Formats one value with the ConverterParameter as the format string; with no parameter it
        /// returns null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string formatString = (string)parameter;
            if (string.IsNullOrEmpty(formatString))
            {
                return null;
            }

            string result = string.Format(formatString, value);

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    /**
     * A customized StringToSeparatorConverter that returns " - " as a separator if a specified string equals the paused text
     */
    public class StringToSeparatorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast throws InvalidCastException if the bound value is not a string.
            string context = (string)value;
            if (string.IsNullOrEmpty(context))
            {
                return null;
            }

            string result = string.Empty;
            // Gives " - " only for the localized paused text and an empty string for any other
            // non-empty text.
            if (context == UtilityFunctions.LoadString("IDS_PAUSED"))
            {
                 result = " - ";
            }            

            return result;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
