using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Dalvetia.Tests
{
    /// <summary>
    /// A server on 127.0.0.1 that stands for one the code can't reach here: the test answers
    /// each request it receives.
    /// </summary>
    internal sealed class LocalHttpServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        /// <summary>
        /// A server on port, or on a free port when port is 0.
        /// </summary>
        public LocalHttpServer(int port = 0)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }

            Address = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Address);
            listener.Start();
        }

        /// <summary>
        /// The server's address, ending with "/".
        /// </summary>
        public string Address { get; private set; }

        /// <summary>
        /// The headers of the request that Answer answered last.
        /// </summary>
        public System.Collections.Specialized.NameValueCollection Headers { get; private set; }

        /// <summary>
        /// Waits for the next request, answers it with status and reply, and returns its method,
        /// path and body.
        /// </summary>
        public Tuple<string, string, string> Answer(int status, string reply)
        {
            Task<HttpListenerContext> next = listener.GetContextAsync();
            Assert.True(next.Wait(TimeSpan.FromSeconds(30)), "no request reached the local server");
            HttpListenerContext context = next.Result;
            Headers = context.Request.Headers;

            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
            return Tuple.Create(context.Request.HttpMethod, context.Request.Url.AbsolutePath, body);
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
