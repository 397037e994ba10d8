using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Dalvetia.Dashboard.Converter
{
    /// <summary>
    /// Visible when the bound step (an enum value, such as MobileBackupViewModel.Step) is one of
    /// the names that the parameter lists, separated by commas; Collapsed otherwise.
    /// </summary>
    public class StepToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Whether the part for the steps of the parameter shows at the step of the value.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string[] steps = (parameter as string ?? string.Empty).Split(',');
            return value != null && steps.Contains(value.ToString()) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Not used: the step is only shown.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
