using System;
using System.Globalization;

namespace Utilities
{
    public static partial class UtilityFunctions
    {
        /// <summary>
        /// The names of the languages of the settings page's language list, each in its own
        /// language, in the list's order (that of ConvertToLanguageCode's indexes).
        /// </summary>
        public static string[] GetLanguageNames()
        {
            return Array.ConvertAll(LanguageCodes, code => new CultureInfo(code).NativeName);
        }
    }
}
