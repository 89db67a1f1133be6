// Part of the stand-in of the STS sign-in server: builds SAML 2.0 assertions as the server issues them, signed with
// HMAC-SHA1 under the key SHA-1(password) over the assertion's ID.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

namespace StsServer
{
    public class SamlAssertion
    {
        public const string Saml = "urn:oasis:names:tc:SAML:2.0:assertion";
        public const string Idm = "http://token.idm.brirenix.com/saml/assertion/extension";
        public const string FieldFormat = "urn:com:brirenix:idm:1.0:attrname-format:field";
        public const string FeatureFormat = "urn:com:brirenix:idm:1.0:attrname-format:feature";

        public string Id = "_" + Guid.NewGuid().ToString("N");
        public string Issuer = "sts-stand-in";
        public string Audience;
        public string User;
        public string Realm;
        public DateTime IssueInstant = DateTime.UtcNow;
        public DateTime NotBefore = DateTime.UtcNow.AddMinutes(-1);
        public DateTime NotOnOrAfter = DateTime.UtcNow.AddHours(1);
        public string AuthnContext = "urn:oasis:names:tc:SAML:2.0:ac:classes:PasswordProtectedTransport";

        /// <summary>
        /// Attributes as (name format, name, value, instance id, instance type); the instance is null for
        /// attributes of the token itself.
        /// </summary>
        public readonly List<string[]> Attributes = new List<string[]>();

        public SamlAssertion Field(string name, string value, string instance = null, string instanceType = null)
        {
            Attributes.Add(new[] { FieldFormat, name, value, instance, instanceType });
            return this;
        }

        public SamlAssertion Feature(string name, bool permit, string instance = null, string instanceType = null)
        {
            Attributes.Add(new[] { FeatureFormat, name, permit ? "true" : "false", instance, instanceType });
            return this;
        }

        /// <summary>
        /// The assertion as an element of a document of its own, signed when a password is given.
        /// </summary>
        public XmlElement ToXml(string password)
        {
            var document = new XmlDocument { PreserveWhitespace = true };
            XmlElement assertion = Add(document, "Assertion");
            assertion.SetAttribute("ID", Id);
            assertion.SetAttribute("Version", "2.0");
            assertion.SetAttribute("IssueInstant", Time(IssueInstant));
            Add(assertion, "Issuer").InnerText = Issuer;

            XmlElement subject = Add(assertion, "Subject");
            XmlElement nameId = Add(subject, "NameID");
            nameId.SetAttribute("Format", "urn:oasis:names:tc:SAML:1.1:nameid-format:unspecified");
            nameId.SetAttribute("NameQualifier", Realm);
            nameId.InnerText = User;
            Add(subject, "SubjectConfirmation").SetAttribute("Method", "urn:oasis:names:tc:SAML:2.0:cm:bearer");

            XmlElement conditions = Add(assertion, "Conditions");
            conditions.SetAttribute("NotBefore", Time(NotBefore));
            conditions.SetAttribute("NotOnOrAfter", Time(NotOnOrAfter));
            Add(Add(conditions, "AudienceRestriction"), "Audience").InnerText = Audience;

            XmlElement authn = Add(assertion, "AuthnStatement");
            authn.SetAttribute("AuthnInstant", Time(IssueInstant));
            Add(Add(authn, "AuthnContext"), "AuthnContextClassRef").InnerText = AuthnContext;

            if (Attributes.Count > 0)
            {
                XmlElement statement = Add(assertion, "AttributeStatement");
                foreach (string[] a in Attributes)
                {
                    XmlElement attribute = Add(statement, "Attribute");
                    attribute.SetAttribute("NameFormat", a[0]);
                    attribute.SetAttribute("Name", a[1]);
                    if (a[3] != null)
                    {
                        attribute.SetAttribute("Instance", Idm, a[3]);
                        attribute.SetAttribute("InstanceType", Idm, a[4]);
                    }
                    Add(attribute, "AttributeValue").InnerText = a[2];
                }
            }

            if (password != null)
            {
                var signed = new SignedXml(document);
                var reference = new Reference("#" + Id);
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                reference.AddTransform(new XmlDsigExcC14NTransform());
                signed.AddReference(reference);
                signed.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
                using (var key = new HMACSHA1(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(password))))
                {
                    signed.ComputeSignature(key);
                }
                assertion.InsertAfter(document.ImportNode(signed.GetXml(), true), assertion["Issuer", Saml]);
            }
            return assertion;
        }

        /// <summary>
        /// The user "name@realm" of the one assertion in a WS-Security header, when it is for the audience, signed
        /// under that user's password and still valid; a SOAP fault otherwise.
        /// </summary>
        public static string Verify(XmlElement security, IDictionary<string, string> passwords, string audience)
        {
            XmlElement assertion = security == null ? null : security["Assertion", Saml];
            if (assertion == null || assertion.NextSibling is XmlElement)
            {
                throw new SoapFault("wsse", SoapServer.WsseNamespace, "InvalidSecurity", "not one assertion in the security header", null, null);
            }
            var document = new XmlDocument { PreserveWhitespace = true };
            document.AppendChild(document.ImportNode(assertion, true));
            var nameId = (XmlElement)document.GetElementsByTagName("NameID", Saml)[0];
            string user = nameId.InnerText + "@" + nameId.GetAttribute("NameQualifier");
            var signed = new SignedXml(document);
            signed.LoadXml((XmlElement)document.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0]);
            string password;
            if (!passwords.TryGetValue(user, out password)
                || !signed.CheckSignature(new HMACSHA1(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(password))))
                || document.GetElementsByTagName("Audience", Saml)[0].InnerText != audience)
            {
                throw new SoapFault("wsse", SoapServer.WsseNamespace, "FailedCheck", "the assertion is not valid here", null, null);
            }
            var conditions = (XmlElement)document.GetElementsByTagName("Conditions", Saml)[0];
            if (DateTime.Parse(conditions.GetAttribute("NotOnOrAfter")).ToUniversalTime() <= DateTime.UtcNow)
            {
                throw new SoapFault("wsse", SoapServer.WsseNamespace, "MessageExpired", "the assertion has expired", null, null);
            }
            return user;
        }

        private static XmlElement Add(XmlNode parent, string name)
        {
            XmlDocument document = parent as XmlDocument ?? parent.OwnerDocument;
            return (XmlElement)parent.AppendChild(document.CreateElement("saml", name, Saml));
        }

        private static string Time(DateTime time)
        {
            return time.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
        }
    }
}
