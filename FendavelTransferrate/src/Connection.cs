using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Fendavel.CommonUtils;

namespace Fendavel.Transferrate
{
    //some abstract form of a wifi connection
    //it may be used for local as well for remote network connections,
    public partial class Connection : IConnection
    { //class
        //implementation members
        private DoWithLambdaCatch __catch;

        //members
        protected IConnectionIdentifier _connectionIdentifier;
        private WideAreaNetworkType _wideConnectionType;
        private  LocalAreaNetworkType _localConnectionType;
        
        //constructor
        protected Connection(ITraceFactory tFactory, IConnectionIdentifier conn, WideAreaNetworkType wideType, LocalAreaNetworkType localType)
        { //constructor
            ParameterTester.TestObjectArgumentsOnNull(tFactory, conn);
            _connectionIdentifier = conn;
            _wideConnectionType = wideType;
            _localConnectionType = localType;
            __catch = LambdaCatchCreator.CreateTraceCatcherWithRethrow(tFactory.GetDebugTracer());
        } //constructor
        //connection
        public static Connection Create(ITraceFactory tFactory, IConnectionIdentifier connId, WideAreaNetworkType wideType, LocalAreaNetworkType localType)
        {
            return new Connection(tFactory, connId, wideType, localType);
        }
        public virtual IGetBandwidthStatistics GetNetworkInterfaceStatistics()
        {
            //here needs to be made a fine discretion between 
            //VPN RAS Connections
            //standard LAN Connections
            //WLAN Connections
            //Homeplug (Powerline) Connections
            //Virtual WLAN Connections (except if they have to be distinguished from each other...
            //Wireless Connections to USB Sticks etc. also Virtual Connections
            // --> a re-imeplemetatiion of the GetIeNetworkInterfaceStatistics (So IGetBandwidthStatistics is  polymoritic )

            //GetAllNetwworkInterfaces() returns also RAS (W-VPN) connections
            IGetBandwidthStatistics retVal = null;
            // If no adapter matches, Find yields null, the adaptor constructor rejects it, and
            // this catcher traces and rethrows; retVal is only assigned when an adapter matched.
            __catch.Invoke(() =>
            {
                NetworkInterface[] nInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                // Only the first interface the predicate accepts is used; later matches are
                // ignored.
                NetworkInterface inter = new List<NetworkInterface>(nInterfaces).Find((i) =>
                {
                    return FindInterfacePred(i);
                });
                //in this case... (for a LAN / WLAN / HOMEPLUG Connection the adapter Guid is used
                retVal = NetworkStatisticsAdaptor.Create(inter);
            });
            return retVal;
        }
        public virtual bool FindInterfacePred(NetworkInterface inter)
        {
            // inter.Id is parsed as a Guid, so an Id that is not in Guid form throws here rather
            // than returning false.
            if (_connectionIdentifier.GetAdapterGuid().CompareTo(new Guid(inter.Id)) == 0)
            {
                return true;
            }
            return false;
        }
        public WideAreaNetworkType GetWideAreaConnectionType()
        {
            return _wideConnectionType;
        }
        public LocalAreaNetworkType GetLocalAreaConnectionType()
        {
            return _localConnectionType;
        }
    } //class

    public partial class RASConnection : Connection
    {
        private RASConnection(ITraceFactory tFactory, IConnectionIdentifier conn, WideAreaNetworkType wideType, LocalAreaNetworkType localType) : base(tFactory, conn, wideType, localType)
        { }
        public static RASConnection Create(ITraceFactory tFactory, IConnectionIdentifier conn)
        {
            return new RASConnection(tFactory, conn, GetWiderNetworkType(conn), GetLocalNetworkType(conn));
        }

        /// <summary>
        /// Dial-up entries are matched by their description text against the RAS entry name instead
        /// of by adapter Guid; the comparison is exact and case-sensitive.
        /// </summary>
        public override bool FindInterfacePred(NetworkInterface inter)
        {
            if (inter.Description == _connectionIdentifier.GetRASEntryName())
            {
                return true;
            }
            return false;
        }
    }
}
