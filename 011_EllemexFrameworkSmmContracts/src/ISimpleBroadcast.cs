/*
 * Declares a one-method contract for sending a SimpleIpcMessage, with no COM exposure.
 */
namespace Ellemex.Framework.SmmContracts
{
    public interface ISimpleBroadcast
    {
        void Broadcast(SimpleIpcMessage message);
    }
}
