/*
 * Plain settable record of one device-files package; ProfileParser.ParseForDeviceFileSection fills
 * it and callers read it through IUpdateItem.
 */
namespace Ellemex.BackItUp.Update
{
    internal class DeviceFilesUpdateItem : IUpdateItem
    {
        public bool IsDebug { get; set; }

        public string LatestVersion { get; set; }

        public UpdateType UpdateType { get; set; }

        public string Url { get; set; }

        public long TotalBytes { get; set; }

        public string FileName { get; set; }

        public string MD5 { get; set; }

        public string ReleaseNotes { get; set; }
    }
}
