// Stand-in of the STS sign-in server (a sign-in service this machine lacks). It knows the users, services, sessions
// and profiles it is given: login takes a WS-Security username token "user@realm" with that user's password and
// returns a login assertion; the token requests take that assertion and return SAML 2.0 assertions for the
// requested services, signed with the caller's password as the library checks them. Anything else gets the fault
// the library maps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace StsServer
{
    public class StsServer : SoapServer
    {
        public const string Schema = "http://sts.idm.brirenix.com/schema/";

        public readonly Dictionary<string, string> Passwords = new Dictionary<string, string>();
        public readonly HashSet<string> Services = new HashSet<string>();
        public readonly Dictionary<string, string> Sessions = new Dictionary<string, string>();
        public readonly Dictionary<string, List<string>> Profiles = new Dictionary<string, List<string>>();

        /// <summary>
        /// Lifetime of the assertions it issues.
        /// </summary>
        public TimeSpan Lifetime = TimeSpan.FromHours(1);

        public StsServer(int port)
            : base(port)
        {
        }

        /// <summary>
        /// StsServer.exe PORT user@realm=password ... service:ID ... session:SSID=user@realm ... profile:user@realm=PROFILE ...
        /// </summary>
        public static void Main(string[] args)
        {
            var server = new StsServer(int.Parse(args[0]));
            foreach (string arg in args.Skip(1))
            {
                string[] kind = arg.Split(new[] { ':' }, 2);
                string[] pair = kind[kind.Length - 1].Split(new[] { '=' }, 2);
                switch (kind.Length == 1 ? "user" : kind[0])
                {
                    case "user": server.Passwords[pair[0]] = pair[1]; break;
                    case "service": server.Services.Add(pair[0]); break;
                    case "session": server.Sessions[pair[0]] = pair[1]; break;
                    case "profile": server.Profile(pair[0], pair[1]); break;
                }
            }
            Console.WriteLine("STS stand-in listening on {0}", server.Url);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        public void Profile(string user, string profile)
        {
            if (!Profiles.ContainsKey(user))
            {
                Profiles[user] = new List<string>();
            }
            Profiles[user].Add(profile);
        }

        protected override string Answer(XmlElement security, XmlElement request)
        {
            if (request.LocalName == "login")
            {
                string[] login = UsernameToken(security);
                string password;
                if (login[0] == null || !Passwords.TryGetValue(login[0], out password) || password != login[1])
                {
                    throw new SoapFault("wsse", WsseNamespace, "FailedAuthentication", "The security token could not be authenticated", null, null);
                }
                return "<loginResponse xmlns=\"" + Schema + "\">" + Element("tokenEncoding", "text/xml")
                     + Element("tokenData", Issue("sts", login[0], password).OuterXml) + "</loginResponse>";
            }

            string caller = SamlAssertion.Verify(security, Passwords, "sts");
            string[] services = request.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "serviceId").Select(e => e.InnerText).ToArray();
            string user = caller;
            switch (request.LocalName)
            {
                case "getTokensForSession":
                    if (!Sessions.TryGetValue(Text(request, "ssid") ?? "", out user))
                    {
                        throw Fault("F005", "invalid session");
                    }
                    break;
                case "getTokensForUserId":
                case "getTokensForUserIdAndProfile":
                    user = Text(request, "uid");
                    if (user == null || !Passwords.ContainsKey(user))
                    {
                        throw Fault("F008", "unknown user id");
                    }
                    string profile = Text(request, "profileId");
                    if (profile != null && !(Profiles.ContainsKey(user) && Profiles[user].Contains(profile)))
                    {
                        throw Fault("F009", "unknown profile id");
                    }
                    break;
            }
            string unknown = services.FirstOrDefault(s => !Services.Contains(s));
            if (unknown != null)
            {
                throw Fault("F004", "unknown service id " + unknown);
            }
            string tokens = string.Concat(services.Select(s => "<securityTokens>" + Element("tokenData", Issue(s, user, Passwords[caller]).OuterXml)
                                                            + Element("tokenFormat", "saml20") + Element("tokenEncoding", "text/xml") + "</securityTokens>"));
            return "<" + request.LocalName + "Response xmlns=\"" + Schema + "\">" + tokens + "</" + request.LocalName + "Response>";
        }

        private XmlElement Issue(string audience, string user, string password)
        {
            string[] name = user.Split('@');
            return new SamlAssertion { Audience = audience, User = name[0], Realm = name.Length > 1 ? name[1] : "", NotOnOrAfter = DateTime.UtcNow.Add(Lifetime) }.ToXml(password);
        }

        private static SoapFault Fault(string code, string message)
        {
            return new SoapFault("soap", SoapNamespace, "Client", message, Schema, code);
        }
    }
}
