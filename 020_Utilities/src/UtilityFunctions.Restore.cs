namespace Utilities
{
    public static partial class UtilityFunctions
    {
        /// <summary>
        /// The path cut to at most maxLength characters for display: the middle folders give way
        /// to "...", the root and the end stay ("C:\Backups\...\Plan 1\Plan 1.nbi"). A path that
        /// fits, or null, comes back as it is.
        /// </summary>
        public static string PathEllipsis(this string path, int maxLength)
        {
            const string ellipsis = "...";
            if (path == null || path.Length <= maxLength)
            {
                return path;
            }
            int rootEnd = path.IndexOf('\\', path.IndexOf('\\') + 1) + 1;
            if (rootEnd <= 0 || rootEnd + ellipsis.Length >= maxLength)
            {
                return ellipsis + path.Substring(path.Length - maxLength + ellipsis.Length);
            }
            string tail = path.Substring(path.Length - (maxLength - rootEnd - ellipsis.Length));
            int cut = tail.IndexOf('\\');
            return path.Substring(0, rootEnd) + ellipsis + (cut >= 0 ? tail.Substring(cut) : tail);
        }
    }
}
