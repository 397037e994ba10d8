/*
 * Sends HTTP GET and POST requests through HttpWebRequest, using a shared user agent and a
 * per-instance timeout in milliseconds. SetTimeout stores the value that each later request
 * copies. Derived sessions such as SessionHelper call CreateGetHttpResponse or PostRequest, then
 * read and close the returned response. Login and Register are hooks that return null unless a
 * subclass overrides them.
 */
using System;
using System.Net;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Diagnostics;
using Utilities.Log;

namespace Dalvetia.Dashboard.NordeRix
{
    public class BaseSession
    {
        /// <summary>
        /// Timeout in milliseconds applied to every request; it starts at 60000, which is 60 s.
        /// </summary>
        private int m_bTimeout = 60000;   

        /// <summary>
        /// Sets the request timeout in seconds.
        /// </summary>
        public void SetTimeout(int timeout)
        {
            // Zero and negative values are ignored and the previous timeout stays in force; for
            // example, 30 becomes 30000.
            if (timeout > 0)
            {
                m_bTimeout = timeout * 1000;
            }
        }

        public virtual string UserAgent
        {
            get;
            set;
        }
        
        public virtual UserInfo Login(object data)
        {
            return null;
        }

        public virtual UserInfo Register(object data)
        {
            return null;
        }

        /// <summary>
        /// Enum values with no case of their own fall back to form-urlencoded, the same as wwwform.
        /// </summary>
        private string getContentType(HTTPContentType contentType)
        {
            string type = string.Empty;
            switch (contentType)
            {
				case HTTPContentType.wwwform:
                    type = "application/x-www-form-urlencoded";
                    break;
                case HTTPContentType.Json:
                    type = "application/json";
                    break;
                default:
                    type = "application/x-www-form-urlencoded";
                    break;
            }
            return type;
        }

        /// <summary>
        /// The caller owns the returned response and must close it. HttpWebRequest throws
        /// WebException for non-success status codes, so those failures reach the caller as
        /// exceptions rather than as a status.
        /// </summary>
        public HttpWebResponse CreateGetHttpResponse(string url, int? timeout)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url");
            }
            Loger.WriteLine("BaseSession.CreateGetHttpResponse Get url:{0} ", url);

            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "GET";
            request.ContentType = this.getContentType(HTTPContentType.Json);
            request.UserAgent = UserAgent;

            String log = "!!!!!!!!!!!!!!!!!!!!!!!Timeout: " + m_bTimeout.ToString();
            System.Diagnostics.Trace.WriteLine(log);
            request.Timeout = m_bTimeout > 0 ? m_bTimeout : (60 * 1000); // 60s
            return request.GetResponse() as HttpWebResponse;
        }

        /// <summary>
        /// Writes postData as the body, gzip-compressed when willCompress is set, then waits for
        /// the response. Redirects are not followed, so a redirect reply comes back to the caller
        /// unchanged.
        /// </summary>
        protected HttpWebResponse PostRequest(string requestUrl, string postData, bool willCompress, HTTPContentType contentType = HTTPContentType.wwwform)
        {
            if (string.IsNullOrWhiteSpace(requestUrl))
            {
                throw new ArgumentNullException("RequestURL should be valid URL.");
            }
            Loger.WriteLine("BaseSession.PostRequest url:{0}", requestUrl);

            var req = (HttpWebRequest)WebRequest.Create(requestUrl);
            req.Method = "POST";
            req.UserAgent = UserAgent;
            req.ContentType = this.getContentType(contentType);
            req.AllowAutoRedirect = false;

            String log = "!!!!!!!!!!!!!!!!!!!!!!!Timeout: " + m_bTimeout.ToString();
            System.Diagnostics.Trace.WriteLine(log);
            req.Timeout = m_bTimeout > 0 ? m_bTimeout : (60 * 1000); // 60s
            if (willCompress)
            {
                // The header tells the server the body is gzip, so it has to go together with the
                // GZipStream wrapping below.
                req.Headers.Add("Content-Encoding", "gzip");
            }
            Stream requestStream = null;
            try
            {
                requestStream = req.GetRequestStream();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                throw;
            }

            if (willCompress)
            {
                if (requestStream == null)
                {
                    Trace.WriteLine("requestStream is null");
                }
                else
                {
                    // Gzip bodies are written as UTF-8 without a byte order mark, like the
                    // uncompressed path.
                    using (GZipStream compressedStream = new GZipStream(requestStream, CompressionMode.Compress))
                    using (StreamWriter requestWriter = new StreamWriter(compressedStream, new UTF8Encoding(false)))
                    {
                        requestWriter.Write(postData);
                        // Closing the writer also closes the GZipStream and the request stream,
                        // which writes the gzip trailer and ends the body; GetResponse needs the
                        // body finished first.
                        requestWriter.Close();
                    }
                }
            }
            else
            {
                // Uses the default StreamWriter encoding, UTF-8.
                using (StreamWriter requestWriter = new StreamWriter(requestStream))
                {
                    requestWriter.Write(postData);
                    requestWriter.Close();
                }
            }

            // GetResponse is tried up to three times on the same request; the first two failures
            // are swallowed and the third is rethrown to the caller.
            int index = 0;
            while (index < 3)
            {
                try
                {
                    return (HttpWebResponse)req.GetResponse();
                }
                catch (Exception ex)
                {
                    if (index == 2)
                    {
                        throw ex;
                    }
                    index++;
                }
            }

            throw new ArgumentNullException("RequestURL should be valid URL.");
        }
    }
}
