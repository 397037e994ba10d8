using System;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Describes how a property has been extracted
    /// </summary>
    [ComVisible(true)]
    [Guid("B391C5E9-A74B-454B-A49E-EE69F5A9E3B8")]
    public enum ExtractionLevel
    {
        /// <summary>
        /// Extracted using the fast method
        /// </summary>
        Fast,
        /// <summary>
        /// Extracted using the normal method
        /// </summary>
        Normal,
        /// <summary>
        /// Extracted using the thorough method
        /// </summary>
        Thorough
    }
}
