/*
 * Drives a security token service in test mode, where tokens come from signed assertion files
 * listed in a repository XML file. The helpers write each assertion into a fresh temporary folder,
 * signed with the shared password constant, and return the matching TokenReference entry. They
 * then build a service whose authentication callback uses that same constant, so only files
 * written this way pass signature validation. The tests cover lookup by service, user, profile and
 * session, caching and invalidation, and configuration read from a file. They also cover
 * deserializing tokens from text, base64 and XML elements, and the error codes of rejected tokens.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using com.brirenix.idm.sts.library;
using com.brirenix.idm.sts.library.impl;
using com.brirenix.idm.sts.library.util;
using StsServer;
using Xunit;

namespace TAHM.Tests
{
    public class TokenServiceTests
    {
        /// <summary>
        /// Signs each assertion written here and is handed to the callback in Service; a token
        /// signed with anything else fails validation with LT05.
        /// </summary>
        private const string Password = "geheim";

        /// <summary>Writes signed tokens and their repository file into a folder of their own.</summary>
        private static string TokenFolder(params string[] references)
        {
            // A new GUID per call gives each test its own folder; the trailing separator matters
            // because file names are appended by plain concatenation.
            string dir = Path.Combine(Path.GetTempPath(), "tahm-tokens", Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            // With no references the repository is empty, which is enough for tests that only
            // deserialize tokens.
            File.WriteAllText(dir + "tokens.xml", "<TestTokens>" + string.Concat(references) + "</TestTokens>");
            return dir;
        }

        private static string Token(string dir, string file, SamlAssertion assertion, string userId, string serviceId, string profile = null)
        {
            // The owning document's XML is written, so the file holds the signed assertion as a
            // complete document.
            File.WriteAllText(dir + file, assertion.ToXml(Password).OwnerDocument.OuterXml);
            // The profile attribute is added only when one is given, which lets a profile lookup
            // tell two entries of the same user and service apart.
            return string.Format("<TokenReference userId='{0}' serviceId='{1}'{2}>{3}</TokenReference>", userId, serviceId,
                profile == null ? "" : " profile='" + profile + "'", file);
        }

        private static SamlAssertion For(string audience, string user = "alice")
        {
            return new SamlAssertion { Audience = audience, User = user, Realm = "realm" };
        }

        /// <summary>
        /// TestMode with TestTokenPath and TestTokenConfigFile makes the service read the files
        /// written above; SimulateSam with the SSID mappings resolves session IDs to user IDs, and
        /// a null mapping argument falls back to an empty one.
        /// </summary>
        private static SecurityTokenService Service(string dir, string serviceId = "mail", BetterDictionary<string, string> ssids = null)
        {
            var config = new SimpleConfiguration
            {
                TestMode = true, ValidateSignaturesIfPresent = true, ServiceId = serviceId, TestTokenPath = dir, TestTokenConfigFile = "tokens.xml",
                SimulateSam = true, SsidUserNameMappings = ssids ?? new BetterDictionary<string, string>(),
            };
            return SecurityTokenServiceFactory.CreateFactory().NewService(config, new DefaultAuthCallback("alice", "realm", Password.ToCharArray()));
        }

        [Fact]
        public void TokensComeForServicesUsersProfilesAndSessions()
        {
            string dir = Path.Combine(Path.GetTempPath(), "tahm-tokens", Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(dir);
            // Five entries: alice has one mail and one tv token, bob a default tv token plus one
            // for the kids profile, and carl a tv token that the test reaches through the session
            // mapping.
            string refs = Token(dir, "mail.xml", For("mail"), "alice@realm", "mail") + Token(dir, "tv.xml", For("tv"), "alice@realm", "tv")
                        + Token(dir, "bob.xml", For("tv", "bob"), "bob@realm", "tv") + Token(dir, "kids.xml", For("tv", "kid"), "bob@realm", "tv", "kids")
                        + Token(dir, "carl.xml", For("tv", "carl"), "carl@realm", "tv");
            File.WriteAllText(dir + "tokens.xml", "<TestTokens>" + refs + "</TestTokens>");
            var ssids = new BetterDictionary<string, string>();
            ssids.Put("session-1", "carl@realm");
            SecurityTokenService service = Service(dir, ssids: ssids);

            // Tokens come back in the order the services were requested, not in repository order.
            SecurityToken[] tokens = service.GetTokens(new[] { "tv", "mail" }, 0);
            Assert.Equal(new[] { "tv", "mail" }, tokens.Select(t => t.GetAudience()));
            // Without a profile the lookup returns bob's plain entry; naming kids selects the
            // other one.
            Assert.Equal("bob", service.GetTokensForUserID(new[] { "tv" }, "bob@realm", null, null, 0)[0].GetSubject().GetName());
            Assert.Equal("kid", service.GetTokensForUserIDAndProfile(new[] { "tv" }, "bob@realm", null, null, "kids", 0)[0].GetSubject().GetName());
            Assert.Equal("carl", service.GetTokensForSession(new[] { "tv" }, "session-1", 0)[0].GetSubject().GetName());

            // The session still resolves after its mapping is removed, so the first lookup's
            // result is reused; only after InvalidateTokensForSession does the missing mapping
            // surface as InvalidSessionFailure.
            ssids.Remove("session-1");
            Assert.Equal("carl", service.GetTokensForSession(new[] { "tv" }, "session-1", 0)[0].GetSubject().GetName());
            service.InvalidateTokensForSession("session-1");
            Assert.Throws<InvalidSessionFailure>(() => service.GetTokensForSession(new[] { "tv" }, "session-1", 0));
            // An unknown service ID and an unknown user each raise their own exception type.
            Assert.Throws<WrongServiceIdException>(() => service.GetTokens(new[] { "radio" }, 0));
            Assert.Throws<InvalidUserIDFailure>(() => service.GetTokensForUserID(new[] { "tv" }, "carol@realm", null, null, 0));
        }

        [Fact]
        public void ServiceFromTheConfigurationFileServesSessions()
        {
            string dir = Path.Combine(Path.GetTempPath(), "tahm-tokens", Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(dir);
            string refs = Token(dir, "tv.xml", For("tv", "bob"), "bob@realm", "tv");
            // The file carries what Service sets programmatically, with the token repository
            // inline and the session mapping as a mapping element.
            File.WriteAllText(dir + "libsts2cfg.xml",
                "<Configuration>\n  <TestMode>true</TestMode>\n  <ServiceId>tv</ServiceId>\n  <SimulateSAM>true</SimulateSAM>\n  <TestTokenPath>" + dir + "</TestTokenPath>\n" +
                "  <ssidmappings><mapping ssid='s1' userId='bob@realm' /></ssidmappings>\n  <TestTokens>" + refs + "</TestTokens>\n</Configuration>");
            // Points the library settings at this file for the parameterless NewService; the
            // finally block resets them so later tests start from the defaults.
            com.brirenix.idm.sts.library.Properties.Settings.Default.STSLibraryConfiguration = dir + "libsts2cfg.xml";
            try
            {
                SecurityTokenService service = SecurityTokenServiceFactory.CreateFactory().NewService();
                Assert.Equal("bob", service.GetTokensForSession(new[] { "tv" }, "s1", 0)[0].GetSubject().GetName());
                // s2 has no mapping, so the session lookup fails.
                Assert.Throws<InvalidSessionFailure>(() => service.GetTokensForSession(new[] { "tv" }, "s2", 0));
            }
            finally
            {
                com.brirenix.idm.sts.library.Properties.Settings.Default.Reset();
            }
        }

        [Fact]
        public void CachedTokensAreServedUntilInvalidated()
        {
            string dir = TokenFolder();
            // Overwrites TokenFolder's empty repository with a single mail entry.
            File.WriteAllText(dir + "tokens.xml", "<TestTokens>" + Token(dir, "mail.xml", For("mail"), "alice@realm", "mail") + "</TestTokens>");
            var ssids = new BetterDictionary<string, string>();
            ssids.Put("s", "alice@realm");
            SecurityTokenService service = Service(dir, ssids: ssids);
            service.GetTokensForSession(new[] { "mail" }, "s", 0);
            // From here the session can be answered only from what the first lookup stored.
            ssids.Remove("s");

            // Invalidating another service and the user ID both leave the session entry in place,
            // so the session lookup still returns one token.
            service.InvalidateTokensForServices(new[] { "tv" });
            service.InvalidateTokensForUserID("alice@realm");
            Assert.Single(service.GetTokensForSession(new[] { "mail" }, "s", 0));
            service.GetTokensForUserID(new[] { "mail" }, "alice@realm", null, null, 0);
            // After the session is invalidated the user-ID lookup still returns one token; only
            // InvalidateAllTokens clears the session entry, which then fails because its mapping
            // is gone.
            service.InvalidateTokensForSession("s");
            Assert.Single(service.GetTokensForUserID(new[] { "mail" }, "alice@realm", null, null, 0));
            service.InvalidateAllTokens();
            Assert.Throws<InvalidSessionFailure>(() => service.GetTokensForSession(new[] { "mail" }, "s", 0));
        }

        [Fact]
        public void DeserializedTokensAnswerWhatTheAssertionHolds()
        {
            SecurityTokenService service = Service(TokenFolder());
            // The four-argument forms attach attributes and a decision to the instance with ID
            // line-1 instead of to the subject.
            SamlAssertion assertion = For("mail").Field("email", "alice@example.org").Feature("send", true)
                .Field("number", "0301234", "line-1", "phone").Feature("roaming", false, "line-1", "phone").Field("plan", "M", "line-1", "phone");
            // Set with DateTimeKind.Utc, and compared below with the token's value converted to
            // universal time, so the round trip must preserve the instant.
            assertion.NotBefore = new DateTime(2026, 12, 13, 8, 0, 0, DateTimeKind.Utc).AddYears(-1);
            XmlElement xml = assertion.ToXml(Password);
            string text = xml.OwnerDocument.OuterXml;

            SecurityToken token = service.DeserializeToken(text, "saml20", "text/xml");
            Assert.Equal(new object[] { "alice", "realm", "alice@example.org", true, "sts-stand-in" },
                new object[] { token.GetSubject().GetName(), token.GetSubject().GetRealm(), token.GetAttribute("email").GetValue(), token.GetAuthDecision("send").GetDecision(), token.GetIssuer() });
            // Exactly one instance comes back, since every instance field used the same ID.
            var instances = token.GetInstances();
            Assert.True(instances.MoveNext());
            Instance line = instances.Current;
            Assert.False(instances.MoveNext());
            Assert.Equal(new object[] { "line-1", "0301234", "M", false },
                new object[] { line.GetINID(), token.GetAttributeForInstance(line, "number").GetValue(), token.GetAttributeForInstance(line, "plan").GetValue(),
                               token.GetAuthDecisionForInstance(line, "roaming").GetDecision() });
            Assert.Equal(assertion.NotBefore, token.GetNotBefore().ToUniversalTime());
            // Offsets are applied when parsing: 10:00 at +02:00 and 03:00 at -05:00 both equal
            // 08:00 UTC.
            Assert.Equal(W3cDomHelpers.ParseDatetime("2026-03-04T08:00:00Z"), W3cDomHelpers.ParseDatetime("2026-03-04T10:00:00+02:00"));
            Assert.Equal(W3cDomHelpers.ParseDatetime("2026-03-04T08:00:00Z"), W3cDomHelpers.ParseDatetime("2026-03-04T03:00:00-05:00"));

            // The same XML encoded as base64 is accepted when the content type says so.
            Assert.Equal("alice", service.DeserializeToken(Convert.ToBase64String(Encoding.UTF8.GetBytes(text)), "saml20", "text/base64").GetSubject().GetName());
            var envelope = new XmlDocument { PreserveWhitespace = true };
            // The assertion is deserialized as an element inside a larger document;
            // PreserveWhitespace keeps whitespace as loaded, which the signature check depends on.
            envelope.LoadXml("<Envelope><Header/><Body>" + text.Substring(text.IndexOf("<saml:Assertion")) + "</Body></Envelope>");
            Assert.Equal("alice", service.DeserializeToken((XmlElement)envelope.DocumentElement.LastChild.FirstChild, "saml20").GetSubject().GetName());
        }

        [Fact]
        public void ExpiredForeignUnsignedAndUnknownTokensAreRejected()
        {
            string dir = TokenFolder();
            SamlAssertion expired = For("mail");
            // Two hours in the past, so the token has already expired when read.
            expired.NotOnOrAfter = DateTime.UtcNow.AddHours(-2);
            File.WriteAllText(dir + "tokens.xml", "<TestTokens>" + Token(dir, "old.xml", expired, "alice@realm", "mail")
                + Token(dir, "other.xml", For("tv"), "alice@realm", "radio") + "</TestTokens>");
            SecurityTokenService service = Service(dir);

            // The expired mail token gives LT05, the tv-audience token listed for radio gives
            // LT04, and a service with no entry throws WrongServiceIdException instead.
            Assert.Equal("LT05", Assert.Throws<InvalidTokenException>(() => service.GetTokens(new[] { "mail" }, 0)).getErrorCode());
            Assert.Equal("LT04", Assert.Throws<InvalidTokenException>(() => service.GetTokens(new[] { "radio" }, 0)).getErrorCode());
            Assert.Throws<WrongServiceIdException>(() => service.GetTokens(new[] { "news" }, 0));

            XmlElement forged = For("mail").ToXml("other password");
            // A signature made with another password gives LT05 like expiry, malformed input gives
            // LT02, and an unsupported token type is rejected as well.
            Assert.Equal("LT05", Assert.Throws<InvalidTokenException>(() => service.DeserializeToken(forged.OwnerDocument.OuterXml, "saml20")).getErrorCode());
            Assert.Equal("LT02", Assert.Throws<InvalidTokenException>(() => service.DeserializeToken("<no-token/>", "saml20")).getErrorCode());
            Assert.Throws<InvalidTokenException>(() => service.DeserializeToken(For("mail").ToXml(Password), "saml11"));
        }
    }
}
