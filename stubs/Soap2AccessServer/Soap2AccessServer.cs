// Stand-in of the soap2access server (a sign-in secured service this machine lacks). It takes the SAML assertion
// the STS stand-in issued for its service id from the WS-Security header and answers getAccessInfo(ip, profile) with
// the access fields of the line it was given for that address: status 0000 with the fields, 0004 for another
// profile, 0100 for an address whose line it does not know.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using StsServer;

namespace Soap2AccessServer
{
    public class Soap2AccessServer : SoapServer
    {
        public const string Schema = "http://soap2access/";

        private readonly IDictionary<string, string> _passwords;
        private readonly string _serviceId;

        /// <summary>
        /// Lines by IP address: access fields (access_medium_type, access_up_speed, access_down_speed,
        /// access_interleaver) and their values.
        /// </summary>
        public readonly Dictionary<string, Dictionary<string, string>> Lines = new Dictionary<string, Dictionary<string, string>>();

        public string Profile = "profil1";

        /// <summary>
        /// Accepts assertions for the service id signed under the passwords the STS stand-in knows.
        /// </summary>
        public Soap2AccessServer(int port, string serviceId, IDictionary<string, string> passwords)
            : base(port)
        {
            _serviceId = serviceId;
            _passwords = passwords;
        }

        /// <summary>
        /// Soap2AccessServer.exe PORT STS-PORT SERVICE-ID user@realm=password ... IP:medium,up,down,interleaver ...
        /// (starts the STS stand-in on STS-PORT with the users and the service as well)
        /// </summary>
        public static void Main(string[] args)
        {
            var sts = new StsServer.StsServer(int.Parse(args[1]));
            sts.Services.Add(args[2]);
            var server = new Soap2AccessServer(int.Parse(args[0]), args[2], sts.Passwords);
            foreach (string arg in args.Skip(3))
            {
                string[] pair = arg.Split(new[] { '=' }, 2);
                if (pair.Length == 2)
                {
                    sts.Passwords[pair[0]] = pair[1];
                    continue;
                }
                string[] line = arg.Split(new[] { ':' }, 2);
                string[] values = line[1].Split(',');
                server.Line(line[0], values[0], values[1], values[2], values[3]);
            }
            Console.WriteLine("STS stand-in listening on {0}, soap2access stand-in on {1}", sts.Url, server.Url);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        public void Line(string ip, string medium, string up, string down, string interleaver)
        {
            Lines[ip] = new Dictionary<string, string>
            {
                { "access_medium_type", medium }, { "access_up_speed", up }, { "access_down_speed", down }, { "access_interleaver", interleaver },
            };
        }

        protected override string Answer(XmlElement security, XmlElement request)
        {
            SamlAssertion.Verify(security, _passwords, _serviceId);
            string ip = Text(request, "ip") ?? "";
            Dictionary<string, string> line;
            string status = !Lines.TryGetValue(ip, out line) ? "0100" : Text(request, "profile") != Profile ? "0004" : "0000";
            string fields = status != "0000" ? "" : string.Concat(line.Select(f => "<fields>" + Element("key", f.Key) + Element("value", f.Value) + "</fields>"));
            return "<getAccessInfoResponse xmlns=\"" + Schema + "\"><status>" + Element("statusCode", status) + Element("statusMessage", status == "0000" ? "OK" : "refused")
                 + "</status>" + Element("details", ip) + fields + "</getAccessInfoResponse>";
        }
    }
}
