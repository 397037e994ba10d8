/*
 * Declares a COM-visible property key that can be compared for equality with other keys and
 * exposes a predefined key, a name, an extraction level and a legacy id.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace Ellemex.Framework.SmmContracts
{
    [ComVisible(true)]
    [Guid("4E61DA0B-D266-43C0-B97E-31026ED86748")]
    public interface IPropertyKey : IEquatable<IPropertyKey>
    {
        PredefinedPropertyKey Key { get; }
        string PropertyName { get; }
        ExtractionLevel ExtractionLevel { get; }
        string LegacyId { get; }
    }
}
