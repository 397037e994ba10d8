using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Event args for metadata change events
    /// </summary>
    [ComVisible(true)]
    [Guid("42FDD67D-8B16-4041-9B42-F772138EE21C")]
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix", Justification="It is actually an event arg but just as interface for exporting to COM")]
    public interface IMetadataChangedEventArgs
    {
        /// <summary>
        /// The index for the first change
        /// </summary>
        long ChangeMetadataIndexStart { get; }

        /// <summary>
        /// The index for the last change
        /// </summary>
        long ChangeMetadataIndexEnd { get; }
    }
}
