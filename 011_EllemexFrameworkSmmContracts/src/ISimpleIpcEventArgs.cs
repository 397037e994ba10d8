/*
 * Declares the COM-visible event data passed to IpcMessageReceivedEventHandler callbacks: the int
 * id of the sending side, the SimpleIpcMessage received, and the Guid of the channel it came from.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.SmmContracts
{
    [ComVisible(true)]
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix", Justification = "It is actually an event arg but just as interface for exporting to COM")]
    [Guid("FBE61C6A-8040-4F6A-AB21-5174C9EFD92E")]
    public interface ISimpleIpcEventArgs
    {
        Int32 SenderId { get; }
        SimpleIpcMessage Message { get; }
        Guid ChannelId { get; }
    }
}
