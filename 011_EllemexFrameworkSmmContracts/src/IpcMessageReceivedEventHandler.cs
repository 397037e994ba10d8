/*
 * Handler type for ISimpleIpc.MessageReceived, taking the sender and an ISimpleIpcEventArgs.
 */
using System.Diagnostics.CodeAnalysis;
namespace Ellemex.Framework.SmmContracts
{
    [SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances", Justification = "Event is exported to COM")]
    public delegate void IpcMessageReceivedEventHandler(object sender, ISimpleIpcEventArgs eventArguments);
}
