// Stand-in of the SAM servers (session and account services this machine lacks). It answers each operation Op of
// the SAM bindings with its response element OpResponse: the return code and the out values it was given for Op.
// SessionInformation answers alias and domain of the sessions it was given, after checking the application's
// username token when it was given one; an unknown session gets the fault F118.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using StsServer;

namespace SamServer
{
    public class SamServer : SoapServer
    {
        public const string Schema = "http://sam.idm.brirenix.com/schema/";

        /// <summary>
        /// Session ids with the user "alias@domain" each belongs to.
        /// </summary>
        public readonly Dictionary<string, string> Sessions = new Dictionary<string, string>();

        /// <summary>
        /// Out values by operation name, answered beside the return code.
        /// </summary>
        public readonly Dictionary<string, Dictionary<string, string>> Answers = new Dictionary<string, Dictionary<string, string>>();

        public string ReturnCode = "0000";
        public string AppId;
        public string AppSecret;

        public SamServer(int port)
            : base(port)
        {
        }

        /// <summary>
        /// SamServer.exe PORT [app:ID=SECRET] [session:SSID=alias@domain] ... [OPERATION:ELEMENT=VALUE] ...
        /// </summary>
        public static void Main(string[] args)
        {
            var server = new SamServer(int.Parse(args[0]));
            foreach (string arg in args.Skip(1))
            {
                string[] kind = arg.Split(new[] { ':' }, 2);
                string[] pair = kind[1].Split(new[] { '=' }, 2);
                switch (kind[0])
                {
                    case "app": server.AppId = pair[0]; server.AppSecret = pair[1]; break;
                    case "session": server.Sessions[pair[0]] = pair[1]; break;
                    default: server.Answer(kind[0], pair[0], pair[1]); break;
                }
            }
            Console.WriteLine("SAM stand-in listening on {0}", server.Url);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        public SamServer Answer(string operation, string element, string value)
        {
            if (!Answers.ContainsKey(operation))
            {
                Answers[operation] = new Dictionary<string, string>();
            }
            Answers[operation][element] = value;
            return this;
        }

        protected override string Answer(XmlElement security, XmlElement request)
        {
            string operation = request.LocalName;
            var values = new Dictionary<string, string>();
            if (Answers.ContainsKey(operation))
            {
                values = new Dictionary<string, string>(Answers[operation]);
            }
            if (operation == "SessionInformation")
            {
                string[] app = UsernameToken(security);
                if (AppId != null && (app[0] != AppId || app[1] != AppSecret))
                {
                    throw new SoapFault("wsse", WsseNamespace, "FailedAuthentication", "unknown application", null, null);
                }
                string user;
                if (!Sessions.TryGetValue(Text(request, "ssid") ?? "", out user))
                {
                    throw new SoapFault("soap", SoapNamespace, "Client", "invalid session id", Schema, "F118");
                }
                values["alia"] = user.Split('@')[0];
                values["domt"] = user.Split('@')[1];
            }
            return "<" + operation + "Response xmlns=\"" + Schema + "\">" + Element("returncode", ReturnCode)
                 + string.Concat(values.Select(v => Element(v.Key, v.Value))) + "</" + operation + "Response>";
        }
    }
}
