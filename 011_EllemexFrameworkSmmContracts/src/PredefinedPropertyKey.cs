namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// The well-known property keys of the metadata store.
    /// </summary>
    public enum PredefinedPropertyKey
    {
    }
}
