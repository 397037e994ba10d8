/*
 * WPF one-way converter from bool to Visibility: true gives Visible and false gives Collapsed, and
 * the parameter "Opposition" swaps the two.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Dalvetia.Dashboard.Converter
{
    class BoolToVisibilityConverter : IValueConverter
    {
        private const String PARAMETER_OPPOSITION = "Opposition";

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility visible = Visibility.Collapsed;
            // A null binding value hides the element.
            if (value == null)
                return visible;

            try
            {
                // A value that is not a bool throws InvalidCastException, which is caught below
                // and leaves the result Collapsed.
                bool integerValue = (bool)value;
                string opposition = parameter as string;
                // The parameter is compared case-insensitively; a null or other parameter keeps
                // the normal mapping.
                if (string.Compare(opposition, PARAMETER_OPPOSITION, true) == 0)
                    visible = integerValue ? Visibility.Collapsed : Visibility.Visible;
                else
                    visible = integerValue ? Visibility.Visible : Visibility.Collapsed;
            }
            catch
            {
            }

            return visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
