using System;

namespace Fendavel.Transferrate
{
    /// <summary>
    /// The identity members of a connection, answered from its identifier; the gateway is not known here, so its
    /// addresses are the all-zero ones the connection factory of the adaptor uses as well.
    /// </summary>
    public partial class Connection
    {
        public string GetConnectionKey()
        {
            return _connectionIdentifier.GetConnectionKey();
        }

        public string GetGateWayIPAddress()
        {
            return "0.0.0.0";
        }

        public string GateWayMACAddress()
        {
            return "00-00-00-00-00-00";
        }

        public string GetName()
        {
            return _connectionIdentifier.GetRASEntryName();
        }
    }

    /// <summary>
    /// The identifier names no RAS entry type, so neither network type can be told from it.
    /// </summary>
    public partial class RASConnection
    {
        public static WideAreaNetworkType GetWiderNetworkType(IConnectionIdentifier conn)
        {
            return WideAreaNetworkType.Undefined;
        }

        public static LocalAreaNetworkType GetLocalNetworkType(IConnectionIdentifier conn)
        {
            return LocalAreaNetworkType.Undefined;
        }
    }
}
