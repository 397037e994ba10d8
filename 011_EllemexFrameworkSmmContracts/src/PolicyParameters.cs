/*
 * Declares COM-visible bit flags, so values combine with OR; for example, 6 is
 * UseProductRegistration together with UseUsageStatistics.
 */
using System;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.SmmContracts
{
    [Flags]
    [ComVisible(true)]
    [Guid("A8166ADD-C826-45C2-87AC-974ADB4A895F")]
    public enum PolicyParameters
    {
        None    = 0,
        N11EnableOldGenerationProducts  = 1,
        UseProductRegistration          = 2,
        UseUsageStatistics              = 4,
	}
}
