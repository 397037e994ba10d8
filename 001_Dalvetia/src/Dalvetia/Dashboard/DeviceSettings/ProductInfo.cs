using System.Collections.Generic;

namespace Dalvetia.Dashboard.DeviceSettings
{
    /// <summary>
    /// A product's ProductInfo.xml (under the device descriptions, per product and language): the
    /// product's links, such as its "Support Information" page.
    /// </summary>
    public class ProductInfo
    {
        /// <summary>The product's links.</summary>
        public List<SupportLink> Link { get; set; }
    }

    /// <summary>
    /// A link of ProductInfo.xml: its name and address.
    /// </summary>
    public class SupportLink
    {
        /// <summary>The link's name, such as "Support Information".</summary>
        public string Name { get; set; }

        /// <summary>The link's address.</summary>
        public string Url { get; set; }
    }
}
