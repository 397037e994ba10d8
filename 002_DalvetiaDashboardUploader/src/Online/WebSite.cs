using Dalvetia.Dashboard.Contract.DataItem;

namespace Dalvetia.Dashboard.Uploader.Online
{
    /// <summary>
    /// The names and addresses of the SNS sites.
    /// </summary>
    public static class WebSite
    {
        /// <summary>
        /// The name of the site's provider in the SNS plug-in.
        /// </summary>
        public static string GetSiteString(SnsSite site)
        {
            return site == SnsSite.Youtube ? "YouTube" : site.ToString();
        }

        /// <summary>
        /// The address that is asked to tell whether the site can be reached; empty for a site
        /// that has none.
        /// </summary>
        public static string GetWebSiteUrl(SnsSite site)
        {
            switch (site)
            {
                case SnsSite.Facebook:
                    return "https://www.facebook.com";
                case SnsSite.Flickr:
                    return "https://www.flickr.com";
                case SnsSite.Youtube:
                    return "https://www.youtube.com";
                default:
                    return string.Empty;
            }
        }
    }
}
