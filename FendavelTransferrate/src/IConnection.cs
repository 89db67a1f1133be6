/*
 * Declares contracts, with no behavior, for describing a network connection and its changes.
 * IConnection reports link types, a key, gateway addresses and a name, and hands out byte counters
 * through IGetBandwidthStatistics; IConnectionChanged receives either a new IConnection or a
 * no-connection notice.
 */
using System;

namespace Fendavel.Transferrate
{
    public enum WideAreaNetworkType
    {
        /// <summary>
        /// As the first member, Undefined has the value 0, which is the default for an unset field
        /// of this enum.
        /// </summary>
        Undefined,
        HOTSPOT,
        DSL,
        ISDN_Analog,
        Mobile
    }
    public enum LocalAreaNetworkType
    {
        Undefined,
        LAN,
        WLAN,
        HOMEPLUG
    }
    //it is RAS, because RMS could not be used because you can only work the RAS API....
    public interface IConnection
    {
        IGetBandwidthStatistics GetNetworkInterfaceStatistics();
        WideAreaNetworkType GetWideAreaConnectionType();
        LocalAreaNetworkType GetLocalAreaConnectionType();
        string GetConnectionKey();
        string GetGateWayIPAddress();
        string GateWayMACAddress();
        string GetName();
    }

    public interface IGetBandwidthStatistics
    {
        long GetReceivedBytes();
        long GetSentBytes();
    }

    public interface IConnectionChanged
    {
        void ConnectionChanged(IConnection newConnection);
        void NoConnection();
    }

    public interface IConnectionIdentifier
    {
        string GetRASEntryName();
        Guid GetAdapterGuid();
        string GetConnectionKey();
    }
} //namepsace
