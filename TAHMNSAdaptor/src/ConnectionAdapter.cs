/*
 * Holds a fixed description of one network connection for the statistics layer: its wide and local
 * network types, a bandwidth statistics source, a key, gateway IP and MAC strings, and a name.
 * Instances come only from Create, which hands every value to the private constructor. The getters
 * then return those values unchanged, so nothing is recomputed or refreshed after creation.
 */
using Fendavel.CommonUtils;
using Fendavel.Transferrate;


namespace TAHMNS.Adaptor
{
public class ConnectionAdapter : IConnection
{
    #region Members & Fields & Properties

    private IGetBandwidthStatistics _statistic;
    private WideAreaNetworkType _wideConnection;
    private LocalAreaNetworkType _localConnection;

    private ITraceFactory _tFactory;
    private ITrace _tracer;

    private string _connectionKey;
    private string _IPAddress;
    private string _MACAddress;
    private string _ConnectionName;               

    #endregion

    #region Constructors

    private ConnectionAdapter(ITraceFactory tFactory, 
                              WideAreaNetworkType wide, 
                              LocalAreaNetworkType local, 
                              IGetBandwidthStatistics statistics, 
                              string key, 
                              string IPAddress, 
                              string MACAddress, 
                              string name)
    {
        // Only the trace factory and the statistics source are null-checked here; the two network
        // types are enums and are stored as given.
        ParameterTester.TestObjectArgumentsOnNull(tFactory, statistics, statistics);
        // Key, IP and MAC must be non-empty, so callers that know no gateway pass the all-zero
        // address strings. The name is not checked and may be empty, as the LAN and TR-064 cases
        // pass it.
        ParameterTester.TestStringArgumentsOnNullOrEmpty(IPAddress, MACAddress, key);

        _tFactory =tFactory;
        // The debug tracer is fetched once here and kept for the instance's lifetime.
        _tracer = tFactory.GetDebugTracer();

        _wideConnection = wide; 
        _localConnection = local; 
        _statistic = statistics; 
        _connectionKey = key; 
        _IPAddress = IPAddress; 
        _MACAddress = MACAddress; 
        _ConnectionName = name;
    }

    #endregion

    #region Static Methods

    public static IConnection Create(ITraceFactory tFactory, 
                                     WideAreaNetworkType wide, 
                                     LocalAreaNetworkType local, 
                                     IGetBandwidthStatistics statistics, 
                                     string key, 
                                     string IPAddress, 
                                     string MACAddress, 
                                     string name)
    {
        return new ConnectionAdapter(tFactory, wide, local, statistics, key, IPAddress, MACAddress, name);
    }

    #endregion

    #region Methods

    public IGetBandwidthStatistics GetNetworkInterfaceStatistics()
    {
        return _statistic;
    }

    public WideAreaNetworkType GetWideAreaConnectionType()
    {
        return _wideConnection;
    }

    public LocalAreaNetworkType GetLocalAreaConnectionType()
    {
        return _localConnection;
    }

    public string GetConnectionKey()
    {
        return _connectionKey;
    }

    public string GetGateWayIPAddress()
    {
        return _IPAddress;
    }

    public string GateWayMACAddress()
    {
        return _MACAddress;
    }

    public string GetName()
    {
        return _ConnectionName;
    }

    #endregion
}

}
