using System.Net;
using System.Text;

namespace Dalvetia.Dashboard.DeviceSettings
{
    /// <summary>
    /// Reads a web page, for the device settings' online checks.
    /// </summary>
    public class HttpClient
    {
        /// <summary>
        /// The text that a GET of url answers; throws WebException when the server can't be
        /// reached or answers with an error.
        /// </summary>
        public string GetContent(string url)
        {
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return client.DownloadString(url);
            }
        }
    }
}
