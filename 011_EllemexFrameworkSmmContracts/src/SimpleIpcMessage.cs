namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Messages sent between processes over the simple IPC channel.
    /// </summary>
    public enum SimpleIpcMessage
    {
    }
}
