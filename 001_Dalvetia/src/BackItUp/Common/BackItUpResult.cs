namespace BackItUp.Common
{
    /// <summary>
    /// What an order's work (an IOrderItem's method) hands back when it is done; null when it has
    /// nothing to tell.
    /// </summary>
    public class BackItUpResult
    {
    }
}
