using System.Runtime.Serialization;

namespace UserDataCollection
{
    /// <summary>
    /// The storage part of a device report, sent as its storage_info; nothing fills it yet.
    /// </summary>
    [DataContract]
    public class StorageInfo
    {
    }
}
