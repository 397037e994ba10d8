namespace Ellemex.Framework.SmmContracts.MediaLibrary
{
    /// <summary>
    /// Specifies media kinds supported by media file formats and media libraries.
    /// </summary>
    public enum MediaKind
    {
        /// <summary>
        /// Unspecific.
        /// </summary>
        Unspecified = 0,

        /// <summary>
        /// Still pictures.
        /// </summary>
        Picture = 1,

        /// <summary>
        /// Video material.
        /// </summary>
        Video = 2,

        /// <summary>
        /// Music.
        /// </summary>
        Music = 3,

        /// <summary>
        /// Video disc (a hardware type).
        /// </summary>
        Videodisc = 4,

        /// <summary>
        /// Music disc (a hardware type).
        /// </summary>
        MusicDisc = 5,

        /// <summary>
        /// Documents.
        /// </summary>
        Document = 6
    }
    // EOF MediaKind
}
