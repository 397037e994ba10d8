using System.Diagnostics.CodeAnalysis;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Called when metadata objects changed in the Metadata store
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="eventArguments">The event arguments</param>
    [SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances", Justification = "Event is exported to COM")]
    public delegate void GlobalMetadataChangedEventHandler(object sender, IMetadataChangedEventArgs eventArguments);
}
