/*
 * Exposes a network interface's IPv4 byte counters as IGetBandwidthStatistics, the source
 * RateCalculator reads. Each getter calls GetIPv4Statistics anew, so sent and received come from
 * separate snapshots taken at call time; a null interface is rejected when built.
 */
using System.Net.NetworkInformation;
using Fendavel.CommonUtils;

namespace Fendavel.Transferrate
{
    public class NetworkStatisticsAdaptor : IGetBandwidthStatistics
    {
        //fields
        private NetworkInterface _interface;
        //constructor
        private NetworkStatisticsAdaptor(NetworkInterface inter)
        {
            ParameterTester.TestObjectArgumentsOnNull(inter);
            _interface = inter;
        }
        //IGetBandwidthStatistics
        public static IGetBandwidthStatistics Create(NetworkInterface inter)
        {
            return new NetworkStatisticsAdaptor(inter);
        }
        public long GetReceivedBytes()
        {
            return _interface.GetIPv4Statistics().BytesReceived;
        }
        public long GetSentBytes()
        {
            return _interface.GetIPv4Statistics().BytesSent;
        }
    } //class
}
