/*
 * XML-serialization root for a devices document, where each repeated device element becomes an
 * item of the collection. The getter creates an empty collection whenever the field is null, so
 * reads never return null, even after null is assigned.
 */
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace Dalvetia.Dashboard
{
    [XmlRoot("devices")]
    public class DasDevicesInfo
    {
        [XmlElement("device")]
        public ObservableCollection<device> device
        {
            get
            {
                if(_device == null)
                {
                    _device = new ObservableCollection<device>();
                }
                return _device;
            }
            set
            {
                _device = value;
            }
        }

        private ObservableCollection<device> _device;
    }
}
