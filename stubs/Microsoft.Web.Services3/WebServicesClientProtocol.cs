// Replacement of WSE 3.0's client protocol (Microsoft.Web.Services3, which no registry serves here): a SOAP client
// that sends the tokens of its request context as the WS-Security header of each request.
using System.Web.Services.Protocols;
using System.Xml;
using Microsoft.Web.Services3.Security.Tokens;

namespace Microsoft.Web.Services3
{
    public class WebServicesClientProtocol : SoapHttpClientProtocol
    {
        public WebServicesClientProtocol()
        {
            RequestSoapContext = new SoapContext();
        }

        /// <summary>
        /// What goes with the next requests: their security tokens.
        /// </summary>
        public SoapContext RequestSoapContext { get; private set; }

        protected override XmlWriter GetWriterForMessage(SoapClientMessage message, int bufferSize)
        {
            // Only the tokens of the request context go into the header in this stub, while WSE
            // 3.0 also adds a timestamp and WS-Addressing headers to each request and applies any
            // policy that is set.
            return new SecurityHeaderWriter(base.GetWriterForMessage(message, bufferSize), RequestSoapContext.Security.Tokens);
        }
    }

    public class SoapContext
    {
        public SoapContext()
        {
            Security = new Security.Security();
        }

        public Security.Security Security { get; private set; }
    }

    /// <summary>
    /// Writes the envelope as it is given, with a wsse:Security element holding the tokens at the start of the
    /// SOAP header (which it adds when the envelope has none).
    /// </summary>
    internal class SecurityHeaderWriter : XmlWriter
    {
        public const string WsseNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";

        private readonly XmlWriter _inner;
        private readonly SecurityTokenCollection _tokens;
        private bool _written;
        private int _depth;
        private bool _pendingHeader;

        public SecurityHeaderWriter(XmlWriter inner, SecurityTokenCollection tokens)
        {
            _inner = inner;
            _tokens = tokens;
        }

        public override void WriteStartElement(string prefix, string localName, string ns)
        {
            FlushPendingHeader();
            _depth++;
            if (_depth == 2 && !_written && localName == "Body")
            {
                _inner.WriteStartElement(prefix, "Header", ns);
                WriteSecurity();
                _inner.WriteEndElement();
            }
            _inner.WriteStartElement(prefix, localName, ns);
            if (_depth == 2 && !_written && localName == "Header")
            {
                _pendingHeader = true;
            }
        }

        private void WriteSecurity()
        {
            _written = true;
            if (_tokens.Count == 0)
            {
                return;
            }
            var document = new XmlDocument();
            XmlElement security = document.CreateElement("wsse", "Security", WsseNamespace);
            foreach (SecurityToken token in _tokens)
            {
                security.AppendChild(token.GetXml(document));
            }
            security.WriteTo(_inner);
        }

        private void FlushPendingHeader()
        {
            if (_pendingHeader)
            {
                _pendingHeader = false;
                WriteSecurity();
            }
        }

        public override void WriteEndElement() { FlushPendingHeader(); _depth--; _inner.WriteEndElement(); }
        public override void WriteFullEndElement() { FlushPendingHeader(); _depth--; _inner.WriteFullEndElement(); }
        public override void WriteStartAttribute(string prefix, string localName, string ns) { _inner.WriteStartAttribute(prefix, localName, ns); }
        public override void WriteEndAttribute() { _inner.WriteEndAttribute(); }
        public override void WriteStartDocument() { _inner.WriteStartDocument(); }
        public override void WriteStartDocument(bool standalone) { _inner.WriteStartDocument(standalone); }
        public override void WriteEndDocument() { _inner.WriteEndDocument(); }
        public override void WriteDocType(string name, string pubid, string sysid, string subset) { _inner.WriteDocType(name, pubid, sysid, subset); }
        public override void WriteCData(string text) { _inner.WriteCData(text); }
        public override void WriteComment(string text) { _inner.WriteComment(text); }
        public override void WriteProcessingInstruction(string name, string text) { _inner.WriteProcessingInstruction(name, text); }
        public override void WriteEntityRef(string name) { _inner.WriteEntityRef(name); }
        public override void WriteCharEntity(char ch) { _inner.WriteCharEntity(ch); }
        public override void WriteWhitespace(string ws) { _inner.WriteWhitespace(ws); }
        public override void WriteString(string text) { _inner.WriteString(text); }
        public override void WriteSurrogateCharEntity(char lowChar, char highChar) { _inner.WriteSurrogateCharEntity(lowChar, highChar); }
        public override void WriteChars(char[] buffer, int index, int count) { _inner.WriteChars(buffer, index, count); }
        public override void WriteRaw(char[] buffer, int index, int count) { _inner.WriteRaw(buffer, index, count); }
        public override void WriteRaw(string data) { _inner.WriteRaw(data); }
        public override void WriteBase64(byte[] buffer, int index, int count) { _inner.WriteBase64(buffer, index, count); }
        public override WriteState WriteState { get { return _inner.WriteState; } }
        public override void Flush() { _inner.Flush(); }
        public override string LookupPrefix(string ns) { return _inner.LookupPrefix(ns); }
    }
}
