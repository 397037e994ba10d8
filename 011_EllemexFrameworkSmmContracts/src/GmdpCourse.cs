using System;
using System.Diagnostics.CodeAnalysis;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// What to do with metadata 
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames")]
    [Flags]
    public enum GmdpCourse
    {
        /// <summary>
        /// Do nothing
        /// </summary>
        None = 0,
        /// <summary>
        /// Look for this property at this path and extract it based on the file information
        /// </summary>
        Extraction = 1
        
    }
}
