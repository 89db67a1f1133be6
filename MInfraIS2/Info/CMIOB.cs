using System;
using Fendavel.MSystemHlp.Ras;

namespace Fendavel.MInfraIS2.Info
{
    /// <summary>
    /// Kind of a connection object reported by the connection-information service.
    /// </summary>
    public enum ConnectionType
    {
        BDA_TYPE_RAS,
        BDA_TYPE_WLAN,
        BDA_TYPE_LAN,
        BDA_TYPE_WAN,
        INETandROUTER,
    }

    /// <summary>
    /// One connection as the connection-information service reports it. The WAN object
    /// (BDA_TYPE_WAN) tells whether the internet is reachable and over which connection and router.
    /// </summary>
    public class CMIOB_Connection
    {
        public ConnectionType eConnectionType;
        public string eConnectionTypeSNrOrBSSIDOrMACOrRuidHash;
        public string RASEntryName;
        public string RASGuidEntry_Key;
        public string WLANProfile;
        public string WLANSSID;
        public Guid AdapterGUID;
        public bool bHttpINetAvailable;
        public bool ReliableINetAvailable;
        public CMIOB_WANConnData WANConnData;
        public string RtrSerialnumber_Key;
        public bool isSignaled;
        public bool RtrIsWANConnected;
        public string WLANorRtrDeviceID;
    }

    /// <summary>
    /// Where the internet connection currently runs: the key of the counted connection, the serial
    /// number of the router it goes through (none when direct) and the public address.
    /// </summary>
    public class CMIOB_WANConnData
    {
        public string HttpConnectionRef;
        public string BestConnectionRtrRef;
        public string WANIPAddress;

        public string GetHttpConnectionRef()
        {
            return HttpConnectionRef;
        }
    }

    /// <summary>
    /// A TR-064 router with its WAN access mode and its byte counters.
    /// </summary>
    public class CMIOB_TR64Router
    {
        public string Serialnumber;
        public string Modelname;
        public string LocalIPAddr;
        public string RouterType;
        public string WANAccessMode;
        public object TR64Down;
        public object TR64Up;
        public bool IsTR064;
        public bool IsWANConnected;
        public long UpstreamBitRate;
        public long DownstreamBitRate;
    }

    /// <summary>
    /// A phone book entry of the remote access service.
    /// </summary>
    public class CMIOB_RASEntry
    {
        public string Key;
        public RasEntryTypes dwType;
    }

    /// <summary>
    /// A wireless network seen on an adapter.
    /// </summary>
    public class CMIOB_WLanBssid
    {
        public Guid AdapterGUID;
        public string SSID;
        public bool IsHotspot;
    }

    /// <summary>
    /// Carries the changed object of a service callback.
    /// </summary>
    public class MISCBCustomEventArgs<T> : EventArgs
    {
        public MISCBCustomEventArgs(T data)
        {
            Data = data;
        }

        public T Data { get; private set; }
    }
}
