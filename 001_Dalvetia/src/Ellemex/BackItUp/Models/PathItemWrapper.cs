using Dalvetia.Dashboard.Devices;
using NBEngineLib;

namespace Ellemex.BackItUp.Models
{
    /// <summary>
    /// One path of a plan's source or target (the engine's IPathItem), with what the dashboard
    /// knows of the device it lies on.
    /// </summary>
    public class PathItemWrapper
    {
        /// <summary>An empty path, to be filled by its creator.</summary>
        public PathItemWrapper()
        {
        }

        /// <summary>The path that the engine's item holds.</summary>
        public PathItemWrapper(IPathItem item)
        {
            Name = item.GetProperty(NB_PATH_ITEM_PROPERTY.NB_PATH_ITEM_PROPERTY_NAME) as string;
            DeviceUId = item.GetProperty(NB_PATH_ITEM_PROPERTY.NB_PATH_ITEM_PROPERTY_DEVICE_UID) as string;
            Path = item.GetProperty(NB_PATH_ITEM_PROPERTY.NB_PATH_ITEM_PROPERTY_PATH) as string;
            object volumeSN = item.GetProperty(NB_PATH_ITEM_PROPERTY.NB_PATH_ITEM_PROPERTY_VOLUME_SERIAL_NUMBER);
            VolumeSN = volumeSN == null ? 0 : System.Convert.ToInt64(volumeSN);
            RootFolderName = item.GetProperty(NB_PATH_ITEM_PROPERTY.NB_PATH_ITEM_PROPERTY_ROOTPATH) as string;
        }

        /// <summary>
        /// The root of a partition (a target that the user chose), with its device.
        /// </summary>
        public PathItemWrapper(IPartitionData partition)
        {
            Name = partition.VolumeLabel;
            DeviceUId = partition.SerialNumber;
            VolumeSN = partition.VolumeSerialNumber;
            ProductId = partition.ProductID;
            Path = partition.RootPath;
            deviceType = partition.DeviceType;
            switch (partition.DeviceType)
            {
                case DeviceType.eDalvetiaCloud:
                    MediaType = Medium_Type.eOnlineStorage;
                    break;
                case DeviceType.eDalvetiaNas:
                    MediaType = Medium_Type.eNetwork;
                    break;
                default:
                    MediaType = Medium_Type.eHDD;
                    break;
            }
        }

        /// <summary>The name shown for the path (the volume's label).</summary>
        public string Name { get; set; }

        /// <summary>The serial number of the device the path lies on.</summary>
        public string DeviceUId { get; set; }

        /// <summary>The path.</summary>
        public string Path { get; set; }

        /// <summary>The serial number of the volume the path lies on.</summary>
        public long VolumeSN { get; set; }

        /// <summary>The product of the device (for clouds: Dropbox, OneDrive, Google Drive).</summary>
        public string ProductId { get; set; }

        /// <summary>The kind of medium of a target.</summary>
        public Medium_Type MediaType { get; set; }

        /// <summary>The kind of device of a target.</summary>
        public DeviceType deviceType { get; set; }

        /// <summary>True for a NAS's public share.</summary>
        public bool bPublic { get; set; }

        /// <summary>The folder under a sync plan's target (Path) that the plan copies into.</summary>
        public string RootFolderName { get; set; }

        /// <summary>The engine's item for a path given as text (a source folder).</summary>
        public static IPathItem Converter(string path)
        {
            IPathItem item = new PathItem();
            item.SetProperty(NB_PATH_ITEM_PROPERTY.NB_PATH_ITEM_PROPERTY_PATH, path);
            return item;
        }

        /// <summary>The engine's item for the path.</summary>
        public static IPathItem Converter(PathItemWrapper wrapper)
        {
            IPathItem item = Converter(wrapper.Path);
            item.SetProperty(NB_PATH_ITEM_PROPERTY.NB_PATH_ITEM_PROPERTY_NAME, wrapper.Name);
            item.SetProperty(NB_PATH_ITEM_PROPERTY.NB_PATH_ITEM_PROPERTY_DEVICE_UID, wrapper.DeviceUId);
            item.SetProperty(NB_PATH_ITEM_PROPERTY.NB_PATH_ITEM_PROPERTY_VOLUME_SERIAL_NUMBER, wrapper.VolumeSN);
            item.SetProperty(NB_PATH_ITEM_PROPERTY.NB_PATH_ITEM_PROPERTY_ROOTPATH, wrapper.RootFolderName);
            return item;
        }
    }
}
