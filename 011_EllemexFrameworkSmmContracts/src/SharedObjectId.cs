namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Identifies an object kept in the shared data store.
    /// </summary>
    public enum SharedObjectId
    {
    }
}
