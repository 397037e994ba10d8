/*
 * Read-only IMovedFileInfo record of a file move, holding the old and new media paths and an owner
 * identifier, all set by the constructor.
 */
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.GlobalMetadataProvider
{
    internal class MovedFileInfo : IMovedFileInfo
    {
        public MovedFileInfo( IMediaPath oldPath, IMediaPath newPath, object ownerId )
        {
            OldPath = oldPath;
            NewPath = newPath;
            OwnerId = ownerId;
        }

        #region IMovedFileInfo Members

        public IMediaPath OldPath { get; private set; }

        public IMediaPath NewPath { get; private set; }

        /// <summary>
        /// Typed as object, so any value can serve as the owner.
        /// </summary>
        public object OwnerId { get; private set; }

        #endregion
    }
}
