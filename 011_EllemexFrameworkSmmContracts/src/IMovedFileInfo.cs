namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// A container for a moved media file for which no moved event was received
    /// </summary>
    public interface IMovedFileInfo
    {
        /// <summary>
        /// Gets the old mypath
        /// </summary>
        IMediaPath OldPath { get; }

        /// <summary>
        /// Gets the new mypath
        /// </summary>
        IMediaPath NewPath{get;}

        /// <summary>
        /// Gets the private client data
        /// </summary>
        object OwnerId{get;}
    }
}
