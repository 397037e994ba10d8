using System.Runtime.InteropServices;

namespace Utilities
{
    public static partial class UtilityFunctions
    {
        /// <summary>
        /// Releases a COM object, such as a cloud drive's listing, once it is read; anything else,
        /// or null, is left alone.
        /// </summary>
        public static void DisposeCOMObject(object comObject)
        {
            if (comObject != null && Marshal.IsComObject(comObject))
            {
                Marshal.ReleaseComObject(comObject);
            }
        }
    }
}
