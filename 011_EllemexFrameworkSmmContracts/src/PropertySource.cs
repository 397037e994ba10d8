namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Where the value of a changed property comes from.
    /// </summary>
    public enum PropertySource
    {
    }
}
