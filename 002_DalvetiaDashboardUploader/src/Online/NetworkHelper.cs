using System;
using System.Net;
using System.Net.NetworkInformation;
using Utilities.Log;

namespace Dalvetia.Dashboard.Uploader.Online
{
    /// <summary>
    /// Tells whether the network, and a site on it, can be reached.
    /// </summary>
    public static class NetworkHelper
    {
        private const int PING_TIMEOUT_MILLISECONDS = 10000;

        /// <summary>
        /// Whether a network connection is up.
        /// </summary>
        public static bool GetNetworkState()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        /// <summary>
        /// A request for the head of the page at url, which PingWebsite sends; null when url is
        /// not a web address.
        /// </summary>
        public static HttpWebRequest GetWebRequest(string url)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "HEAD";
                request.Timeout = PING_TIMEOUT_MILLISECONDS;
                return request;
            }
            catch (Exception e)
            {
                Loger.WriteLine("NetworkHelper.GetWebRequest {0} ex {1}", url, e.Message);
                return null;
            }
        }

        /// <summary>
        /// Sends the request; true when the site answers, even with an error status.
        /// </summary>
        public static bool PingWebsite(HttpWebRequest request)
        {
            try
            {
                request.GetResponse().Close();
                return true;
            }
            catch (WebException e) when (e.Response != null)
            {
                e.Response.Close();
                return true;
            }
            catch (Exception e)
            {
                Loger.WriteLine("NetworkHelper.PingWebsite {0} ex {1}", request.RequestUri, e.Message);
                return false;
            }
        }
    }
}
