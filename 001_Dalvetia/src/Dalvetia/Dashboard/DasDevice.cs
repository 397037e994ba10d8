using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// One product of the devices file (DasDevicesInfo): the product ids that it covers, its
    /// names, features, firmware name and colour; the lower-case names are the file's element
    /// names.
    /// </summary>
    public class device
    {
        private ObservableCollection<Range> _range;
        private Fetures _features;

        /// <summary>
        /// The product id ranges (a pid element of range items); never null.
        /// </summary>
        [XmlArray("pid")]
        [XmlArrayItem("range")]
        public ObservableCollection<Range> Range
        {
            get { return _range ?? (_range = new ObservableCollection<Range>()); }
            set { _range = value; }
        }

        /// <summary>The product's name (its folder under the device descriptions).</summary>
        public string product_name { get; set; }

        /// <summary>The name that the dashboard shows.</summary>
        public string label { get; set; }

        /// <summary>The features that the product supports; never null.</summary>
        public Fetures features
        {
            get { return _features ?? (_features = new Fetures()); }
            set { _features = value; }
        }

        /// <summary>The product's firmware name.</summary>
        public string FW_name { get; set; }

        /// <summary>The product's colour.</summary>
        public string color { get; set; }
    }

    /// <summary>
    /// A range of product ids, both ends included, as the devices file writes them.
    /// </summary>
    public class Range
    {
        /// <summary>The first product id.</summary>
        public string start { get; set; }

        /// <summary>The last product id.</summary>
        public string end { get; set; }
    }

    /// <summary>
    /// The features of a product, as the devices file names them ("yes" or "no").
    /// </summary>
    public class Fetures
    {
        /// <summary>Whether the product can be a sync target ("yes" or "no").</summary>
        public string sync { get; set; }

        /// <summary>
        /// True only for "yes" in any case; false for null or any other value.
        /// </summary>
        [XmlIgnore]
        public bool IsSupportSync
        {
            get { return string.Equals("yes", sync, StringComparison.CurrentCultureIgnoreCase); }
        }
    }
}
