using System;
using System.Collections.Generic;
using System.Linq;

namespace Fendavel.MInfraIS2.Info
{
    /// <summary>
    /// Client side of the connection-information service: holds the objects the service last
    /// reported and answers lookups on them.
    /// </summary>
    public class MInfraISClientInfoMain
    {
        private readonly object _lock = new object();
        private List<CMIOB_Connection> _connections = new List<CMIOB_Connection>();
        private List<CMIOB_TR64Router> _routers = new List<CMIOB_TR64Router>();
        private List<CMIOB_RASEntry> _rasEntries = new List<CMIOB_RASEntry>();
        private List<CMIOB_WLanBssid> _bssids = new List<CMIOB_WLanBssid>();

        /// <summary>
        /// Takes the service's current objects in place of the ones it reported before.
        /// </summary>
        public void Report(IEnumerable<CMIOB_Connection> connections, IEnumerable<CMIOB_TR64Router> routers,
                           IEnumerable<CMIOB_RASEntry> rasEntries, IEnumerable<CMIOB_WLanBssid> bssids)
        {
            lock (_lock)
            {
                _connections = connections.ToList();
                _routers = routers.ToList();
                _rasEntries = rasEntries.ToList();
                _bssids = bssids.ToList();
            }
        }

        public CMIOB_Connection[] GetConnectionObjects()
        {
            lock (_lock)
            {
                return _connections.ToArray();
            }
        }

        public CMIOB_TR64Router[] GetTR64RouterObjects()
        {
            lock (_lock)
            {
                return _routers.ToArray();
            }
        }

        public CMIOB_TR64Router GetTR64Router4SerialNumber(string serialNumber)
        {
            lock (_lock)
            {
                return _routers.FirstOrDefault(r => r.Serialnumber == serialNumber);
            }
        }

        /// <summary>
        /// The service reports known entries only; the flag to ask it to read the phone book again has
        /// nothing more to fetch.
        /// </summary>
        public CMIOB_RASEntry GetRASEntry(string key, bool refresh)
        {
            lock (_lock)
            {
                return _rasEntries.FirstOrDefault(e => e.Key == key);
            }
        }

        public CMIOB_WLanBssid GetWLanBssid(Guid adapter, string ssid)
        {
            lock (_lock)
            {
                return _bssids.FirstOrDefault(b => b.AdapterGUID == adapter && b.SSID == ssid);
            }
        }
    }

    /// <summary>
    /// Client side of the service's callbacks: raises an event for each changed object.
    /// </summary>
    public class MInfraISClientInfoCBImpl
    {
        public event EventHandler<MISCBCustomEventArgs<CMIOB_Connection>> InfoCMIOB_Connection_Changed;
        public event EventHandler<MISCBCustomEventArgs<CMIOB_TR64Router>> InfoCMIOB_TR64Router_Changed;

        public void Signal(CMIOB_Connection connection)
        {
            InfoCMIOB_Connection_Changed?.Invoke(this, new MISCBCustomEventArgs<CMIOB_Connection>(connection));
        }

        public void Signal(CMIOB_TR64Router router)
        {
            InfoCMIOB_TR64Router_Changed?.Invoke(this, new MISCBCustomEventArgs<CMIOB_TR64Router>(router));
        }
    }
}
