using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// A dimension structure
    /// </summary>
    [ComVisible(true)]
    [Guid("55B4D809-E3DA-4285-9BAC-DB9B1637F0EB")]
    public struct Dimension
    {
        /// <summary>
        /// The dimension width
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification="Type is exported to COM")]
        public int Width;

        /// <summary>
        /// The dimension height
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Type is exported to COM")]
        public int Height;

        /// <summary>
        /// Gets the string representation of the first dimension. 
        /// </summary>
        /// <returns>The string representation of the first dimension.</returns>
        public override string ToString()
        {
            // Invariant culture keeps digits and signs free of culture formatting. For example,
            // Width 640 and Height 480 give "W:640 H:480".
            return "W:" + Width.ToString(CultureInfo.InvariantCulture)
                + " H:" + Height.ToString(CultureInfo.InvariantCulture);
        }
    }
}
