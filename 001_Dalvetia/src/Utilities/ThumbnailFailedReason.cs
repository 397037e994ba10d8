namespace Utilities
{
    /// <summary>
    /// How making a video's thumbnail ended (DashboardUtilityFunctions.CreateVideoThumbnail).
    /// </summary>
    public enum ThumbnailFailedReason
    {
        /// <summary>The thumbnail was made.</summary>
        None,

        /// <summary>The video is not there.</summary>
        FileNotExist,

        /// <summary>The video could not be read into a thumbnail.</summary>
        FailToCreate,

        /// <summary>Any other failure.</summary>
        Unknown
    }
}
