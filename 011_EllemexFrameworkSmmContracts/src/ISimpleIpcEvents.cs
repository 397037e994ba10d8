/*
 * Declares a dual COM interface, callable both through a vtable and through IDispatch, whose
 * single MessageReceived method has the same parameters as IpcMessageReceivedEventHandler.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.SmmContracts
{
    [ComVisible(true)]
    [Guid("0EBD4998-48AA-47AA-BE05-10E0A2C6A536")]
    [SuppressMessage("Microsoft.Interoperability", "CA1412:MarkComSourceInterfacesAsIDispatch", Justification = "Seems to be false alarm because Dual is also Dispatch.")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISimpleIpcEvents
    {
        void MessageReceived(object sender, ISimpleIpcEventArgs args);
    }
}
