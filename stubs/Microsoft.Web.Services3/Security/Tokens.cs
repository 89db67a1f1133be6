// Replacement of WSE 3.0's security tokens (Microsoft.Web.Services3.Security, which no registry serves here).
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Microsoft.Web.Services3.Security.Cryptography;
using Microsoft.Web.Services3.Security.Tokens;

namespace Microsoft.Web.Services3.Security
{
    /// <summary>
    /// The WS-Security part of a SOAP context.
    /// </summary>
    public class Security
    {
        public Security()
        {
            Tokens = new SecurityTokenCollection();
        }

        public SecurityTokenCollection Tokens { get; private set; }
    }
}

namespace Microsoft.Web.Services3.Security.Cryptography
{
    /// <summary>
    /// The key of a token.
    /// </summary>
    public abstract class KeyAlgorithm
    {
    }
}

namespace Microsoft.Web.Services3.Security.Tokens
{
    /// <summary>
    /// A security token that writes itself as an XML element of the WS-Security header.
    /// </summary>
    public abstract class SecurityToken
    {
        protected SecurityToken(string tokenType)
        {
            TokenType = tokenType;
        }

        public string TokenType { get; private set; }

        public abstract XmlElement GetXml(XmlDocument document);
        public abstract void LoadXml(XmlElement element);
        public abstract bool Equals(SecurityToken token);
        public abstract override int GetHashCode();
        public abstract bool IsCurrent { get; }
        public abstract KeyAlgorithm Key { get; }
        public abstract bool SupportsDataEncryption { get; }
        public abstract bool SupportsDigitalSignature { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as SecurityToken);
        }
    }

    public class SecurityTokenCollection : IEnumerable<SecurityToken>
    {
        private readonly List<SecurityToken> _tokens = new List<SecurityToken>();

        public int Count
        {
            get { return _tokens.Count; }
        }

        public void Add(SecurityToken token)
        {
            _tokens.Add(token);
        }

        public void Clear()
        {
            _tokens.Clear();
        }

        public IEnumerator<SecurityToken> GetEnumerator()
        {
            return _tokens.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public enum PasswordOption
    {
        SendNone,
        SendHashed,
        SendPlainText,
    }

    /// <summary>
    /// A user name with its password, sent as text when the option says so and not at all otherwise.
    /// </summary>
    public class UsernameToken : SecurityToken
    {
        public const string PasswordTextType = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordText";

        public UsernameToken(string username, string password, PasswordOption option)
            : base("http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#UsernameToken")
        {
            Username = username;
            Password = password;
            PasswordOption = option;
        }

        public string Username { get; private set; }
        public string Password { get; private set; }
        public PasswordOption PasswordOption { get; private set; }

        public override XmlElement GetXml(XmlDocument document)
        {
            string ns = SecurityHeaderNamespace;
            XmlElement token = document.CreateElement("wsse", "UsernameToken", ns);
            token.AppendChild(document.CreateElement("wsse", "Username", ns)).InnerText = Username;
            // With SendHashed no Password element is written here, while WSE 3.0 sends a hashed
            // digest of the password in its place; SendNone leaves the password out in both.
            if (PasswordOption == PasswordOption.SendPlainText)
            {
                var password = (XmlElement)token.AppendChild(document.CreateElement("wsse", "Password", ns));
                password.SetAttribute("Type", PasswordTextType);
                password.InnerText = Password;
            }
            return token;
        }

        public override void LoadXml(XmlElement element)
        {
            Username = element["Username", SecurityHeaderNamespace]?.InnerText;
            Password = element["Password", SecurityHeaderNamespace]?.InnerText;
            PasswordOption = Password == null ? PasswordOption.SendNone : PasswordOption.SendPlainText;
        }

        public override bool Equals(SecurityToken token)
        {
            var other = token as UsernameToken;
            return other != null && other.Username == Username && other.Password == Password;
        }

        public override int GetHashCode()
        {
            return (Username ?? string.Empty).GetHashCode();
        }

        public override bool IsCurrent
        {
            get { return true; }
        }

        public override KeyAlgorithm Key
        {
            get { return null; }
        }

        public override bool SupportsDataEncryption
        {
            get { return false; }
        }

        public override bool SupportsDigitalSignature
        {
            get { return false; }
        }

        private const string SecurityHeaderNamespace = SecurityHeaderWriter.WsseNamespace;
    }
}
