/*
 * Declares a disposable, COM-visible IPC channel that broadcasts SimpleIpcMessage values and
 * raises MessageReceived for incoming ones. The local end is identified by SenderId and the
 * channel by ChannelName.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.SmmContracts
{
    [ComVisible(true)]
    [Guid("E70963CD-2AFE-423F-A2A9-2EE163FAF855")]
    public interface ISimpleIpc : IDisposable
    {
        void Broadcast(SimpleIpcMessage message);

        [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "Handler needs to be accessible from COM")]
        event IpcMessageReceivedEventHandler MessageReceived;

        int SenderId { get; }
        string ChannelName { get; }
    }
}
