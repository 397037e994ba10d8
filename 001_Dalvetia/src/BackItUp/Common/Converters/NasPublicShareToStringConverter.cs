using System;
using System.Linq;
using System.Windows.Data;
using Utilities;

namespace BackItUp.Common.Converters
{
    /// <summary>
    /// Builds the "select drives" title for a public share from its display name.
    /// </summary>
    public class NasPublicShareToStringConverter : IValueConverter
    {
        #region IValueConverter Members
         
        /// <summary>Converts a share display name to a corresponding title</summary>
        /// <param name="value">Value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Non-string or null input yields an empty title, so the binding never sees null.
            if(value == null||!(value is string))
                return string.Empty;

            string displayStirng = (string)value;
            string titleString = string.Empty;
            string tmpString = string.Empty;

            // Any name that contains the localized public-share label uses that label as the whole
            // share name.
            if (displayStirng.Contains(UtilityFunctions.LoadString("IDS_NAS_PUBLIC")))
            {
                titleString = String.Format(UtilityFunctions.LoadString("IDS_SELECT_DRIVES_PUBLIC_SHARE"), UtilityFunctions.LoadString("IDS_NAS_PUBLIC"));
            }
            else
            {
                // Otherwise the name is cut at the first "(", so "Media (X:)" gives "Media " with
                // its trailing space kept; a name with no "(" is used whole.
                foreach (char c in displayStirng)
                {
                    if (c.ToString() == "(")
                    {
                        break;
                    }
                    tmpString += c;
                }
                titleString = String.Format(UtilityFunctions.LoadString("IDS_SELECT_DRIVES_PUBLIC_SHARE"), tmpString);
    
            }
            return titleString;
        }

        /// <summary>Not supported</summary>
        /// <param name="value">Value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion IValueConverter Members
    }
}
