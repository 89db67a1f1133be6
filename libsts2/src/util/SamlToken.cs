/*
 * Wraps a SAML assertion, given as an XML string, as a WSE 3.0 security token. The constructor
 * parses the string once and keeps the root element. GetXml copies that element into whatever
 * document the caller is building. The token reports itself as current and never equal to another
 * token. Its key, signing, encryption, hash and LoadXml members throw NotImplementedException.
 */
using System;
using System.Xml;
using System.Security.Cryptography;

using com.brirenix.idm.sts.library.impl;

using Microsoft.Web.Services3.Security.Tokens;
using Microsoft.Web.Services3.Security.Cryptography;

namespace com.brirenix.idm.sts.library.util
{
    public class SamlToken:Microsoft.Web.Services3.Security.Tokens.SecurityToken
    {
        public new const String SAMLAssertion = "http://docs.oasis-open.org/wss/oasis-wss-saml-token-profile-1.1#SAMLV1.1";

        XmlElement _assertionElement = null;

        public SamlToken(String assertion)
            : base(SAMLAssertion)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.PreserveWhitespace = true;
            doc.LoadXml(assertion);
            _assertionElement = doc.DocumentElement;
        }

        public override XmlElement GetXml(System.Xml.XmlDocument document)
        {
            // A deep ImportNode copies the whole assertion into the target document. The stored
            // element stays unchanged and can be imported again for each message.
            return (XmlElement)document.ImportNode(_assertionElement, true);
        }

        public override bool Equals(Microsoft.Web.Services3.Security.Tokens.SecurityToken token)
        {
            return false;
        }

        public override int GetHashCode()
        {
             throw new NotImplementedException();
        }

        public override bool IsCurrent
        {
            get { return true;  }
        }

        public override KeyAlgorithm Key
        {
            get { throw new NotImplementedException(); }
        }

        public override void LoadXml(XmlElement element)
        {
            throw new NotImplementedException();
        }

        public override bool SupportsDataEncryption
        {
            get { throw new NotImplementedException(); }
        }

        public override bool SupportsDigitalSignature
        {
            get { throw new NotImplementedException(); }
        }
    }
}
