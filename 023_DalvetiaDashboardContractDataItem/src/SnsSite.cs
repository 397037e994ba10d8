namespace Dalvetia.Dashboard.Contract.DataItem
{
    /// <summary>
    /// The social sites and cloud drives that the dashboard shares to, saves from or backs up
    /// through.
    /// </summary>
    public enum SnsSite
    {
        Facebook,
        Flickr,
        Youtube,
        MySpace,
        MyEllemex,
        Picassa,
        Google,
        Shutterfly,
        Weibo,
        Dropbox,
        GoogleDrive,
        GoogleDriveFolders,
        OneDrive,
        OneDriveOtherAlbum
    }
}
