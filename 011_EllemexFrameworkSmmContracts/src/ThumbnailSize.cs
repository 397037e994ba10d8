namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Sizes of the thumbnails that a provider extracts; queries order them by their numeric value.
    /// </summary>
    public enum ThumbnailSize
    {
        Small
    }
}
