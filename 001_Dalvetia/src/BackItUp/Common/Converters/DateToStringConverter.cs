/*
 * Formats a DateTime for one-way WPF bindings. DateTime.MinValue and DateTime.MaxValue come out as
 * an empty string. Any other date comes out as day.month.year with hours and minutes, or as
 * month/day/year when IsShort is set.
 */
using System;
using System.Globalization;
using System.Windows.Data;
namespace BackItUp.Common.Converters {
    public class DateToStringConverter : IValueConverter {
        private bool _isShort;
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            DateTime data = (DateTime)value;
            if (data == DateTime.MinValue) {
                return string.Empty;
            }
            if (data == DateTime.MaxValue) {
                return string.Empty;
            }
            if (!this.IsShort) {
                return data.ToString("dd.MM.yyyy HH:mm");
            }
            else {
                // The slash stands for the current culture's date separator, so 5 March 2024 gives
                // 03/05/2024 under en-US but 03.05.2024 under de-DE.
                return data.ToString("MM/dd/yyyy");
            }
        }

        public bool IsShort {
            get { return this._isShort; }
            set { this._isShort = value; }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }

        public static string Parse(object value) {
            return (string)new DateToStringConverter().Convert(value, null, null, CultureInfo.CurrentCulture);
        }
    }
}
