/*
 * Declares a non-COM contract that checks whether a thumbnail exists for a file, size and UTC
 * modification time, stores a user-supplied thumbnail, and forces a Gmds update. It also exposes a
 * settable application id, PolicyParameters flags and an IObjectIdPathMapper.
 */
using System;

namespace Ellemex.Framework.SmmContracts
{
    public interface IThumbnailProviderBase
    {
        void ForceGmdsUpdate();
        bool IsThumbnailExisting(IMediaPath sourceFile, ThumbnailSize size, DateTime fileModificationTimeUtc);
        int EllemexApplicationId { get; set; }
        PolicyParameters PolicyParameters { get; set; }
        void StoreUserThumbnail(IMediaPath sourceFile, IMediaPath userThumbnail, DateTime fileModificationTime);
        IObjectIdPathMapper PathMapper { get; }
    }
}
