/*
 * WPF one-way converter that shows the bound string or, when that string is null, empty or not a
 * string, the resource string named by the converter parameter, loaded through
 * UtilityFunctions.LoadString.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using BackItUp.Common;
using Utilities;

namespace Dalvetia.Dashboard.Converter
{
    class BlankStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string strValue = string.Empty;
            string strParam = string.Empty;
            try
            {
                if (parameter != null)
                {
                    strParam = parameter as string;
                }
                if (value != null)
                {
                    strValue = value as string;
                }

                // A non-string value becomes null through "as", so it also falls back to the
                // resource string.
                if (string.IsNullOrEmpty(strValue))
                {
                    strValue = UtilityFunctions.LoadString(strParam);
                }
            }
            catch
            {
            }

            // Any exception is swallowed, and the value gathered so far is returned.
            return strValue;
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
