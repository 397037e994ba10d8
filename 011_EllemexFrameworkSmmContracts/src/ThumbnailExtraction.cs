namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Where a thumbnail is extracted.
    /// </summary>
    public enum ThumbnailExtraction
    {
        OutOfProcess
    }
}
