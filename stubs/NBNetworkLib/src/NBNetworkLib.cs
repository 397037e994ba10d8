// Stand-in for NBNetworkLib, the maker's HTTP listener library (not in the tree). 009's
// FileTransferService asks its Factory for a listener of a WCF REST contract; this one hands the
// requests on to the framework's HttpListener, finds each request's operation by the contract's
// [WebInvoke] method and UriTemplate, and writes the result as JSON, as a webHttp endpoint would.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Web;

namespace NBNetworkLib
{
    /// <summary>
    /// Creates listeners.
    /// </summary>
    public interface IFactory
    {
        /// <summary>
        /// A listener on port for the [WebInvoke] operations of contract, each request served by a
        /// new instance of implementation; ipType names the address families it publishes ("4",
        /// "6" or "46").
        /// </summary>
        IListener CreateListener(int port, Type contract, Type implementation, string ipType);
    }

    /// <summary>
    /// An HTTP listener serving one contract.
    /// </summary>
    public interface IListener
    {
        /// <summary>
        /// Whether it is accepting requests.
        /// </summary>
        bool IsListening { get; }

        /// <summary>
        /// This machine's addresses of the listener's address families, loopback left out.
        /// </summary>
        IEnumerable<IPAddress> LocalIPAddresses { get; }

        /// <summary>
        /// Starts accepting requests.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops accepting requests.
        /// </summary>
        void Stop();

        /// <summary>
        /// Releases the listener; it can't start again.
        /// </summary>
        void Close();
    }

    /// <summary>
    /// An implementation that the listener hands the current request and response to before each
    /// call.
    /// </summary>
    public interface INBWebServiceProvider
    {
        /// <summary>
        /// The request being served.
        /// </summary>
        IListenerRequest IncomingRequest { get; set; }

        /// <summary>
        /// The response to it.
        /// </summary>
        IListenerResponse OutgoingResponse { get; set; }
    }

    /// <summary>
    /// The request being served.
    /// </summary>
    public interface IListenerRequest
    {
        /// <summary>
        /// The query string's parameters.
        /// </summary>
        NameValueCollection QueryParameters { get; }

        /// <summary>
        /// The requested address.
        /// </summary>
        Uri Url { get; }
    }

    /// <summary>
    /// The response being written.
    /// </summary>
    public interface IListenerResponse
    {
        /// <summary>
        /// The HTTP status; 200 unless set.
        /// </summary>
        HttpStatusCode StatusCode { get; set; }

        /// <summary>
        /// The content type of a returned stream.
        /// </summary>
        string ContentType { get; set; }
    }

    /// <summary>
    /// Creates HttpListener-based listeners.
    /// </summary>
    public class Factory : IFactory
    {
        /// <inheritdoc/>
        public IListener CreateListener(int port, Type contract, Type implementation, string ipType)
        {
            return new Listener(port, contract, implementation, ipType);
        }
    }

    internal class Listener : IListener
    {
        private readonly HttpListener _httpListener = new HttpListener();
        private readonly Type _implementation;
        private readonly string _ipType;
        private readonly List<Tuple<MethodInfo, string, UriTemplate>> _operations;

        public Listener(int port, Type contract, Type implementation, string ipType)
        {
            _implementation = implementation;
            _ipType = ipType ?? "46";
            _httpListener.Prefixes.Add(string.Format("http://+:{0}/", port));
            _operations = (from method in contract.GetMethods()
                           let invoke = method.GetCustomAttribute<WebInvokeAttribute>()
                           where invoke != null
                           select Tuple.Create(method, invoke.Method ?? "POST", new UriTemplate(invoke.UriTemplate ?? method.Name))).ToList();
        }

        public bool IsListening
        {
            get { return _httpListener.IsListening; }
        }

        public IEnumerable<IPAddress> LocalIPAddresses
        {
            get
            {
                return from adapter in NetworkInterface.GetAllNetworkInterfaces()
                       where adapter.OperationalStatus == OperationalStatus.Up
                       from unicast in adapter.GetIPProperties().UnicastAddresses
                       let address = unicast.Address
                       where !IPAddress.IsLoopback(address)
                       where _ipType.Contains(address.AddressFamily == AddressFamily.InterNetworkV6 ? '6' : '4')
                       select address;
            }
        }

        public void Start()
        {
            _httpListener.Start();
            _httpListener.BeginGetContext(OnRequest, null);
        }

        public void Stop()
        {
            _httpListener.Stop();
        }

        public void Close()
        {
            _httpListener.Close();
        }

        private void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = _httpListener.EndGetContext(result);
                _httpListener.BeginGetContext(OnRequest, null);
            }
            catch (Exception)
            {
                // Stopped or closed.
                return;
            }
            Serve(context.Request, context.Response);
        }

        private void Serve(HttpListenerRequest request, HttpListenerResponse response)
        {
            object instance = null;
            try
            {
                var baseAddress = new Uri(request.Url.GetLeftPart(UriPartial.Authority) + "/");
                UriTemplateMatch match = null;
                var operation = _operations.FirstOrDefault(item => string.Equals(item.Item2, request.HttpMethod, StringComparison.OrdinalIgnoreCase)
                    && (match = item.Item3.Match(baseAddress, request.Url)) != null);
                if (operation == null)
                {
                    response.StatusCode = (int)HttpStatusCode.NotFound;
                    return;
                }

                // The body is read whole first, as a buffered webHttp endpoint hands it on.
                var body = new MemoryStream();
                request.InputStream.CopyTo(body);
                body.Position = 0;
                object[] arguments;
                try
                {
                    arguments = operation.Item1.GetParameters().Select(parameter => parameter.ParameterType == typeof(Stream)
                        ? body
                        : match.BoundVariables[parameter.Name] == null
                            ? (parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null)
                            : TypeDescriptor.GetConverter(parameter.ParameterType).ConvertFromInvariantString(match.BoundVariables[parameter.Name])).ToArray();
                }
                catch (Exception)
                {
                    response.StatusCode = (int)HttpStatusCode.BadRequest;
                    return;
                }

                instance = Activator.CreateInstance(_implementation, true);
                var provider = instance as INBWebServiceProvider;
                if (provider != null)
                {
                    provider.IncomingRequest = new ListenerRequest(request);
                    provider.OutgoingResponse = new ListenerResponse(response);
                }

                object returned = operation.Item1.Invoke(instance, arguments);
                var stream = returned as Stream;
                if (stream != null)
                {
                    using (stream)
                    {
                        stream.CopyTo(response.OutputStream);
                    }
                }
                else if (returned != null)
                {
                    response.ContentType = "application/json";
                    new DataContractJsonSerializer(operation.Item1.ReturnType).WriteObject(response.OutputStream, returned);
                }
            }
            catch (Exception)
            {
                try
                {
                    response.StatusCode = (int)HttpStatusCode.InternalServerError;
                }
                catch (Exception)
                {
                    // The headers are already out.
                }
            }
            finally
            {
                (instance as IDisposable)?.Dispose();
                response.Close();
            }
        }
    }

    internal class ListenerRequest : IListenerRequest
    {
        private readonly HttpListenerRequest _request;

        public ListenerRequest(HttpListenerRequest request)
        {
            _request = request;
        }

        public NameValueCollection QueryParameters
        {
            get { return _request.QueryString; }
        }

        public Uri Url
        {
            get { return _request.Url; }
        }
    }

    internal class ListenerResponse : IListenerResponse
    {
        private readonly HttpListenerResponse _response;

        public ListenerResponse(HttpListenerResponse response)
        {
            _response = response;
        }

        public HttpStatusCode StatusCode
        {
            get { return (HttpStatusCode)_response.StatusCode; }
            set { _response.StatusCode = (int)value; }
        }

        public string ContentType
        {
            get { return _response.ContentType; }
            set { _response.ContentType = value; }
        }
    }
}
