namespace Dalvetia.Dashboard.Contract.DataItem
{
    /// <summary>
    /// How a site signs its user in.
    /// </summary>
    public enum LoginType
    {
    }
}
