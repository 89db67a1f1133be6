using System;
using System.Net.NetworkInformation;
using Fendavel.CommonUtils;
using Fendavel.MInfraIS2.Info;

namespace TAHMNS.Adaptor
{
public partial class NetworkStatisticsAdaptor
{
    #region Constructors

    /// <summary>
    /// Counts from the interface's counters at creation, so the values are the bytes moved since then; each
    /// read is kept as the last value for the time the interface is gone.
    /// </summary>
    private NetworkStatisticsAdaptor(ITrace tracer, NetworkInterface inter)
        : base(tracer)
    {
        ParameterTester.TestObjectArgumentsOnNull(inter);

        _interface = inter;
        delLock = new object();

        IPv4InterfaceStatistics statistics = inter.GetIPv4Statistics();
        _ReceivedBytesStartValue = statistics.BytesReceived;
        _SentBytesStartValue = statistics.BytesSent;

        Received = () => _lastReceived = _interface.GetIPv4Statistics().BytesReceived - _ReceivedBytesStartValue;
        Sent = () => _lastSent = _interface.GetIPv4Statistics().BytesSent - _SentBytesStartValue;

        BindNetworkEvent(inter);
    }

    #endregion
}

public partial class TR64RouterStatisticsAdaptor
{
    #region Constructors

    /// <summary>
    /// Starts from the router's current counters and follows its change signals.
    /// </summary>
    private TR64RouterStatisticsAdaptor(ITrace tracer,
                                        CMIOB_TR64Router router,
                                        MInfraISClientInfoCBImpl callBackImpl,
                                        long uploadBase,
                                        long downloadBase)
        : base(tracer)
    {
        ParameterTester.TestObjectArgumentsOnNull(router, callBackImpl);

        Lock = new object();
        __catcher = LambdaCatchCreator.Create(ExceptionInfo.Default(TraceAndRethrow));

        serialNumber = router.Serialnumber;
        _callBackImpl = callBackImpl;
        _uploadBase = uploadBase;
        _downloadBase = downloadBase;

        SignalRouter(router);
        _callBackImpl.InfoCMIOB_TR64Router_Changed += TR64signal;
    }

    #endregion
}
}
