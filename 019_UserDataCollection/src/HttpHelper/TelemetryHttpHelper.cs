using System;
using System.IO;
using System.Net;
using System.Text;

namespace UserDataCollection.HttpHelper
{
    /// <summary>
    /// Posts the collected user data to the telemetry service.
    /// </summary>
    public class TelemetryHttpHelper
    {
        /// <summary>
        /// Posts a JSON text to url. Returns true when the service answers with a success status;
        /// false on any other status or when the service can't be reached.
        /// </summary>
        public bool PostHttpData(string url, string json)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json";
                byte[] body = Encoding.UTF8.GetBytes(json ?? string.Empty);
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    LogHelper.WriteLine("PostHttpData status: {0}", response.StatusCode);
                    return (int)response.StatusCode >= 200 && (int)response.StatusCode < 300;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("PostHttpData failed: {0}", ex.Message);
                return false;
            }
        }
    }
}
