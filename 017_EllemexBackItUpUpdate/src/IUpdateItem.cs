/*
 * Read-only view of one parsed update: version, package kind, download location, size, file name,
 * checksum and notes.
 */
namespace Ellemex.BackItUp.Update
{
    public interface IUpdateItem
    {
        bool IsDebug { get; }

        string LatestVersion { get; }

        UpdateType UpdateType { get; }

        string Url{ get; }

        long TotalBytes { get; }

        string FileName { get; }

        string MD5 { get; }

        string ReleaseNotes { get; }
    }
}
