using System;
using System.IO;
using System.Resources;

namespace Utilities
{
    /// <summary>
    /// Helpers shared by the dashboard, its services and its libraries.
    /// </summary>
    public static partial class UtilityFunctions
    {
        private static readonly ResourceManager strings = new ResourceManager("Utilities.Resources.Strings", typeof(UtilityFunctions).Assembly);

        /// <summary>
        /// The text of a string resource (IDS_...) in the current UI language; the key itself
        /// when no text is found.
        /// </summary>
        public static string LoadString(string id)
        {
            return strings.GetString(id) ?? id;
        }

        /// <summary>
        /// Reads a value from an INI profile, as GetPrivateProfileString does: section and key
        /// match in any letter case, the value is trimmed and loses its enclosing quotes, and
        /// defaultValue is returned when the file, the section or the key is missing.
        /// </summary>
        public static string GetProfileString(string section, string key, string defaultValue, string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return defaultValue;
            }

            bool inSection = false;
            foreach (string rawLine in File.ReadAllLines(filePath))
            {
                string line = rawLine.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    continue;
                }

                int separator = line.IndexOf('=');
                if (!inSection || line.StartsWith(";") || separator <= 0)
                {
                    continue;
                }

                if (string.Equals(line.Substring(0, separator).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    string value = line.Substring(separator + 1).Trim();
                    if (value.Length > 1 && (value[0] == '"' || value[0] == '\'') && value[value.Length - 1] == value[0])
                    {
                        value = value.Substring(1, value.Length - 2);
                    }
                    return value;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Compares two dotted versions part by part as numbers; a missing or non-numeric part
        /// counts as 0, so an empty version is lower than any other. Returns -1, 0 or 1.
        /// </summary>
        public static int CompareVersion(string version1, string version2)
        {
            string[] parts1 = (version1 ?? string.Empty).Split('.');
            string[] parts2 = (version2 ?? string.Empty).Split('.');
            for (int i = 0; i < Math.Max(parts1.Length, parts2.Length); i++)
            {
                long part1 = 0;
                long part2 = 0;
                if (i < parts1.Length)
                {
                    long.TryParse(parts1[i].Trim(), out part1);
                }
                if (i < parts2.Length)
                {
                    long.TryParse(parts2[i].Trim(), out part2);
                }
                if (part1 != part2)
                {
                    return part1 < part2 ? -1 : 1;
                }
            }

            return 0;
        }
    }
}
