/*
 * Defines the XML shape of a device list for XmlSerializer: a devices root holding device
 * elements. Each device has product fields, a pid list of range start/end pairs and a features
 * block of yes/no strings. The collection and features getters create empty instances on first
 * read, so neither the serializer nor callers see null there. Features also provides
 * case-insensitive yes checks, a merge that carries non-empty values from an older features block
 * into a newer one, and a factory that sets every field to no.
 */
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace NBWcfRestLib.Files
{
    public class device
    {
        ObservableCollection<Range> _Range;
        /// <summary>
        /// Serialized as a pid wrapper element that contains one range element per entry.
        /// </summary>
        [XmlArray("pid")]
        [XmlArrayItem("range")]
        public ObservableCollection<Range> Range
        {
            get
            {
                if (_Range == null)
                {
                    _Range = new ObservableCollection<Range>();
                }
                return _Range;
            }
            set { _Range = value; }
        }

        public string product_name
        {
            get;
            set;
        }
        public string label
        {
            get;
            set;
        }
        Fetures _fetrures;
        public Fetures features
        {
            get
            {
                // ToString relies on this lazy creation, so it does not fail on a device read
                // without a features element.
                if (_fetrures == null)
                {
                    _fetrures = new Fetures();
                }
                return _fetrures;
            }
            set
            {
                _fetrures = value;
            }
        }
        public string FW_name
        {
            get;
            set;
        }
        public string color
        {
            get;
            set;
        }
        public override string ToString()
        {
            return string.Format("FW_name:{0} sync:{1}", FW_name, features.IsSupportSync);
        }
    }

    public class Range
    {
        public string start
        {
            get;
            set;
        }
        public string end
        {
            get;
            set;
        }
    }

    public class Fetures
    {
        public string cloud
        {
            get;
            set;
        }
        public string sync
        {
            get;
            set;
        }
        public string mobile
        {
            get;
            set;
        }
      
        public string social
        {
            get;
            set;
        }

        public string protect
        {
            get;
            set;
        }

        /// <summary>
        /// These derived flags are excluded from XML, so only the raw strings round-trip.
        /// </summary>
        [XmlIgnore]
        public bool IsSupportSync
        {
            get
            {
                // Null, empty or any value other than yes gives false. Yes and YES both give true,
                // because case is ignored under the current culture.
                return string.Equals("yes", sync,System.StringComparison.CurrentCultureIgnoreCase);
            }
        }
        [XmlIgnore]
        public bool IsSupportCloud
        {
            get
            {
                return string.Equals("yes", cloud,System.StringComparison.CurrentCultureIgnoreCase);
            }
        }
        [XmlIgnore]
        public bool IsSupportMobilebackup
        {
            get
            {
                return string.Equals("yes", mobile,System.StringComparison.CurrentCultureIgnoreCase);
            }
        }

        /// <summary>
        /// Old values win wherever they are non-empty. With old sync = yes and cloud = empty, and
        /// new sync = no and cloud = no, new ends with sync yes and cloud no. A null oldFeature
        /// leaves newFeature untouched. Otherwise newFeature must be non-null.
        /// </summary>
        public static void Update(Fetures oldFeature, Fetures newFeature)
        {
            if (oldFeature == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(oldFeature.protect))
            {
                newFeature.protect = oldFeature.protect;
            }

            if (!string.IsNullOrEmpty(oldFeature.social))
            {
                newFeature.social = oldFeature.social;
            }

            if (!string.IsNullOrEmpty(oldFeature.cloud))
            {
                newFeature.cloud = oldFeature.cloud;
            }

            if (!string.IsNullOrEmpty(oldFeature.sync))
            {
                newFeature.sync = oldFeature.sync;
            }

            if (!string.IsNullOrEmpty(oldFeature.mobile))
            {
                newFeature.mobile = oldFeature.mobile;
            }
        }

        public static Fetures GetNew()
        {
            var freture = new Fetures();
            freture.protect = "no";
            freture.cloud = "no";
            freture.social = "no";
            freture.sync = "no";
            freture.mobile = "no";
            return freture;
        }
    }

    /// <summary>
    /// XmlElement on the collection below places the device elements directly under this devices
    /// root, with no wrapper element.
    /// </summary>
    [XmlRoot("devices")]
    public class DasDevicesInfo
    {
        ObservableCollection<device> _device;
        [XmlElement("device")]
        public ObservableCollection<device> device
        {
            get
            {
                if (_device == null)
                {
                    _device = new ObservableCollection<device>();
                }
                return _device;
            }
            set { _device = value; }
        }
    }
}
