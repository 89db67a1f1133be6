// Stand-in of the connection-information service (a Windows host service this machine lacks). It reads the
// connections, RAS entries and routers from a small text file, reports them to the client classes and signals
// them again whenever the file changes. The file's format is in the README.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using Fendavel.MInfraIS2.Info;
using Fendavel.MSystemHlp.Ras;

namespace MInfraISService
{
    public class ConnectionInformationService
    {
        private readonly string _file;
        private readonly MInfraISClientInfoMain _main;
        private readonly MInfraISClientInfoCBImpl _callbacks;
        private readonly DispatcherTimer _timer;
        private DateTime _lastWrite;

        private ConnectionInformationService(string file, MInfraISClientInfoMain main, MInfraISClientInfoCBImpl callbacks)
        {
            _file = Path.GetFullPath(file);
            _main = main;
            _callbacks = callbacks;
            _timer = new DispatcherTimer(TimeSpan.FromMilliseconds(500), DispatcherPriority.Normal, (s, e) => Poll(), Dispatcher.CurrentDispatcher);
        }

        /// <summary>
        /// Reports the file's objects now and watches the file on the current thread's dispatcher.
        /// </summary>
        public static ConnectionInformationService Start(string file, MInfraISClientInfoMain main, MInfraISClientInfoCBImpl callbacks)
        {
            var service = new ConnectionInformationService(file, main, callbacks);
            service.Poll();
            service._timer.Start();
            return service;
        }

        public void Stop()
        {
            _timer.Stop();
        }

        private void Poll()
        {
            DateTime write = File.GetLastWriteTimeUtc(_file);
            if (write == _lastWrite)
            {
                return;
            }
            _lastWrite = write;
            Load(File.ReadAllLines(_file));
        }

        /// <summary>
        /// Reports the objects the lines describe, then signals each router and the WAN state.
        /// </summary>
        public void Load(IEnumerable<string> lines)
        {
            var connections = new List<CMIOB_Connection>();
            var routers = new List<CMIOB_TR64Router>();
            var entries = new List<CMIOB_RASEntry>();
            var bssids = new List<CMIOB_WLanBssid>();
            var wan = new CMIOB_Connection { eConnectionType = ConnectionType.BDA_TYPE_WAN, eConnectionTypeSNrOrBSSIDOrMACOrRuidHash = "WAN" };

            foreach (string line in lines.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                Dictionary<string, string> v = words.Skip(1).Select(w => w.Split(new[] { '=' }, 2))
                                                    .ToDictionary(p => p[0].ToLowerInvariant(), p => p.Length > 1 ? p[1] : "");
                Func<string, string> get = name => v.TryGetValue(name, out string value) ? value : null;
                Func<string, bool> yes = name => get(name) == "yes";
                switch (words[0].ToLowerInvariant())
                {
                    case "ras":
                        connections.Add(new CMIOB_Connection { eConnectionType = ConnectionType.BDA_TYPE_RAS, eConnectionTypeSNrOrBSSIDOrMACOrRuidHash = get("key"),
                                                               RASEntryName = get("name"), RASGuidEntry_Key = get("key"), isSignaled = true });
                        entries.Add(new CMIOB_RASEntry { Key = get("key"), dwType = (RasEntryTypes)Enum.Parse(typeof(RasEntryTypes), get("entry") ?? "Broadband", true) });
                        break;
                    case "lan":
                    case "wlan":
                        Guid adapter = get("adapter") == null ? Guid.Empty : new Guid(get("adapter"));
                        connections.Add(new CMIOB_Connection { eConnectionType = words[0] == "lan" ? ConnectionType.BDA_TYPE_LAN : ConnectionType.BDA_TYPE_WLAN,
                                                               eConnectionTypeSNrOrBSSIDOrMACOrRuidHash = get("key"), AdapterGUID = adapter, WLANSSID = get("ssid"),
                                                               WLANProfile = get("profile") ?? get("ssid"), WLANorRtrDeviceID = get("device"), isSignaled = true });
                        bssids.Add(new CMIOB_WLanBssid { AdapterGUID = adapter, SSID = get("ssid"), IsHotspot = yes("hotspot") });
                        break;
                    case "router":
                        bool connected = get("wan") != "no";
                        routers.Add(new CMIOB_TR64Router { Serialnumber = get("serial"), Modelname = get("model"), LocalIPAddr = get("ip"), RouterType = "TR-064",
                                                           WANAccessMode = get("mode"), TR64Down = get("down") ?? "0", TR64Up = get("up") ?? "0", IsTR064 = true,
                                                           IsWANConnected = connected, UpstreamBitRate = long.Parse(get("upbits") ?? "0"),
                                                           DownstreamBitRate = long.Parse(get("downbits") ?? "0") });
                        connections.Add(new CMIOB_Connection { eConnectionType = ConnectionType.INETandROUTER, eConnectionTypeSNrOrBSSIDOrMACOrRuidHash = "router:" + get("serial"),
                                                               RtrSerialnumber_Key = get("serial"), RtrIsWANConnected = connected, WLANorRtrDeviceID = get("device"), isSignaled = true });
                        break;
                    case "wan":
                        wan.bHttpINetAvailable = wan.ReliableINetAvailable = wan.isSignaled = true;
                        wan.WANConnData = new CMIOB_WANConnData { HttpConnectionRef = get("via"), BestConnectionRtrRef = get("router"), WANIPAddress = get("ip") };
                        break;
                }
            }
            connections.Add(wan);

            _main.Report(connections, routers, entries, bssids);
            routers.ForEach(_callbacks.Signal);
            _callbacks.Signal(wan);
        }
    }
}
