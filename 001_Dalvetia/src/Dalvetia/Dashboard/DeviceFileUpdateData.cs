using System;
using System.Windows;
using System.Xml.Serialization;
using System.Management;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Settings record for the device list file, serialized to XML.
    /// </summary>
    [Serializable]
    public class DeviceFileUpdateData : Ellemex.BackItUp.Models.ModelBase
    {      
        /// <summary>
        /// The device file version that is in use.
        /// </summary>
        //fully devices SO list file version
        [XmlElement]
        public string CurrentDeviceFileVersion { get; set; }

        /// <summary>
        /// The time the device file was last checked for an update.
        /// </summary>
        ///fully devices SO list file last updated date time
        [XmlElement]
        public DateTime LastCheckdTime { get; set; }

        /// <summary>
        /// A public parameterless constructor is required by XmlSerializer.
        /// </summary>
        public DeviceFileUpdateData()
        {

        }
    }
}
