namespace Dalvetia.Dashboard.DateModel
{
    /// <summary>
    /// The last error of a cloud drive's client, as the dashboard tells them apart.
    /// </summary>
    public enum WebAccessErrorCode
    {
        NoError,
        TokenExpired,
        NetworkDisconnect,
        DestNotExist,
        SpaceNotEnough,
        NotFound
    }
}
