using System;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// What to do when the requested metadata are not available
    /// </summary>
    /// <remarks>As this type is used both as an message container and a flag, it must be exported to COM as a value type!</remarks>
    [ComVisible(true)]
    [Guid("2BC5CA49-21B7-49A1-AA7B-184BA15022F2")]
    public enum GmdsUpdate
    {
        /// <summary>
        /// Load the data directly
        /// </summary>
        Immediate = 0,
        /// <summary>
        /// Only load if the data are already loaded
        /// </summary>
        Lazy = 1,
    }
}
