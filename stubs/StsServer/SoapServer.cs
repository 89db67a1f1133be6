// Part of the stand-ins of the sign-in secured servers: a SOAP 1.1 server on 127.0.0.1 that hands each request's
// WS-Security header and body element to the server's answer and writes the answer or a SOAP fault.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace StsServer
{
    public abstract class SoapServer : IDisposable
    {
        public const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
        public const string WsseNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";

        private readonly HttpListener _listener = new HttpListener();

        /// <summary>
        /// Listens on the port, or on a free one when it is 0.
        /// </summary>
        protected SoapServer(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            new Thread(Serve) { IsBackground = true, Name = GetType().Name }.Start();
        }

        public string Url { get; private set; }

        /// <summary>
        /// The content of the response's body for the request element; a SoapFault becomes a fault.
        /// </summary>
        protected abstract string Answer(XmlElement security, XmlElement request);

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                string body;
                try
                {
                    var request = new XmlDocument { PreserveWhitespace = true };
                    request.Load(context.Request.InputStream);
                    var ns = new XmlNamespaceManager(request.NameTable);
                    ns.AddNamespace("s", SoapNamespace);
                    ns.AddNamespace("wsse", WsseNamespace);
                    var security = (XmlElement)request.SelectSingleNode("/s:Envelope/s:Header/wsse:Security", ns);
                    var element = (XmlElement)request.SelectSingleNode("/s:Envelope/s:Body/*", ns);
                    body = Answer(security, element);
                    context.Response.StatusCode = 200;
                }
                catch (SoapFault fault)
                {
                    body = fault.ToXml();
                    context.Response.StatusCode = 500;
                }
                catch (Exception e)
                {
                    body = new SoapFault("soap", SoapNamespace, "Server", e.Message, null, null).ToXml();
                    context.Response.StatusCode = 500;
                }
                byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapNamespace + "\"><soap:Body>" + body + "</soap:Body></soap:Envelope>");
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// The user name and password of the request's WS-Security username token, or nulls.
        /// </summary>
        protected static string[] UsernameToken(XmlElement security)
        {
            XmlElement token = security == null ? null : security["UsernameToken", WsseNamespace];
            return new[] { token?["Username", WsseNamespace]?.InnerText, token?["Password", WsseNamespace]?.InnerText };
        }

        protected static string Text(XmlElement parent, string name)
        {
            foreach (XmlNode child in parent.ChildNodes)
            {
                if (child.LocalName == name)
                {
                    return child.InnerText;
                }
            }
            return null;
        }

        protected static string Element(string name, string value)
        {
            return "<" + name + ">" + SecurityElement.Escape(value) + "</" + name + ">";
        }
    }

    /// <summary>
    /// A SOAP 1.1 fault: a code in the given namespace and, when a detail code is given, a detail with a "code"
    /// element in the detail namespace.
    /// </summary>
    public class SoapFault : Exception
    {
        private readonly string _prefix;
        private readonly string _namespace;
        private readonly string _code;
        private readonly string _detailNamespace;
        private readonly string _detailCode;

        public SoapFault(string prefix, string ns, string code, string message, string detailNamespace, string detailCode)
            : base(message)
        {
            _prefix = prefix;
            _namespace = ns;
            _code = code;
            _detailNamespace = detailNamespace;
            _detailCode = detailCode;
        }

        public string ToXml()
        {
            return "<soap:Fault><faultcode xmlns:" + _prefix + "=\"" + _namespace + "\">" + _prefix + ":" + _code + "</faultcode>"
                 + "<faultstring>" + SecurityElement.Escape(Message) + "</faultstring>"
                 + (_detailCode == null ? "" : "<detail><code xmlns=\"" + _detailNamespace + "\">" + _detailCode + "</code></detail>")
                 + "</soap:Fault>";
        }
    }
}
