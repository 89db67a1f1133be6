/*
 * Provides byte counters behind IGetBandwidthStatistics from two sources that share one abstract
 * base. NetworkStatisticsAdaptor reads received and sent bytes through swappable delegates guarded
 * by delLock. When a network address change shows that its interface is gone, it replaces them
 * with delegates that return stored last values. TR64RouterStatisticsAdaptor takes byte counts
 * from router change events that match its serial number and reports them added to fixed upload
 * and download base values, with updates and reads serialized on Lock. Each subclass removes its
 * event handler in its finalizer.
 */
using System;
using System.Linq;
using Fendavel.Transferrate;
using Fendavel.CommonUtils;
using System.Net.NetworkInformation;
using Fendavel.MInfraIS2.Info;

namespace TAHMNS.Adaptor
{
public abstract class BandwidthStatisticsAdaptor : IGetBandwidthStatistics
{
    #region Constructors

    /// <summary>
    /// The tracer must be non-null because both subclasses trace failures through it.
    /// </summary>
    protected BandwidthStatisticsAdaptor(ITrace tracer)
    {
        ParameterTester.TestObjectArgumentsOnNull(tracer);

        _tracer = tracer;
    }

    #endregion

    #region Members

    protected long _ReceivedBytesStartValue;
    protected long _SentBytesStartValue;

    protected ITrace _tracer;

    #endregion

    #region Methods

    public abstract long GetReceivedBytes();

    public abstract long GetSentBytes();

    #endregion
}

public partial class NetworkStatisticsAdaptor : BandwidthStatisticsAdaptor
{
    #region Destructor

    ~NetworkStatisticsAdaptor()
    {
        // Removes the handler that BindNetworkEvent added to the static network change event.
        NetworkChange.NetworkAddressChanged -= new NetworkAddressChangedEventHandler(AvailabilityChanged);
    }

    #endregion

    #region Events

    private void BindNetworkEvent(NetworkInterface inter)
    {
        // The event fires for address changes on any interface; the handler itself checks this
        // adaptor's interface by Id.
        NetworkChange.NetworkAddressChanged +=
            new NetworkAddressChangedEventHandler(AvailabilityChanged);
    }

    #endregion

    #region Members

    private NetworkInterface _interface = null;

    private CalcDelegate Received;
    private CalcDelegate Sent;

    /// <summary>
    /// Delegate type for Received and Sent, so the counting method can be swapped at run time.
    /// </summary>
    private delegate long CalcDelegate();

    /// <summary>
    /// Values the replacement delegates return once the interface has gone away.
    /// </summary>
    private long _lastReceived = 0;
    private long _lastSent = 0;

    private object delLock;

    #endregion

    #region Events

    private void AvailabilityChanged(object sender, EventArgs e)
    {
        // The interface counts as available while any current interface has the same Id.
        Func<bool> available = () => (NetworkInterface.GetAllNetworkInterfaces() != null && NetworkInterface.GetAllNetworkInterfaces().Where(i => i.Id == _interface.Id).Count() > 0);

        if (!available())
        {
            _tracer.Writeline("interface unavailable: {0}", _interface.Description);

            // The swap happens under delLock, so a concurrent getter sees either the old delegate
            // or the new one. After the swap, both getters keep returning the stored values even
            // if the interface returns, since nothing here restores the old delegates.
            lock (delLock)
            {
                Received = () => _lastReceived;
                Sent = () => _lastSent;
            }
        }
    }

    #endregion

    #region Static Methods

    public static IGetBandwidthStatistics Create(NetworkInterface inter,
                                                 ITrace tracer)
    {
        return new NetworkStatisticsAdaptor(tracer, inter);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Calls the current Received delegate under delLock. Any failure is traced and rethrown as
    /// ApplicationException, with the original as the inner exception.
    /// </summary>
    public override long GetReceivedBytes()
    {
        try
        {
            long retVal;
            lock(delLock)
	    	{
	        	retVal = Received();
	        }
				
	        return retVal;
        }
        catch (Exception e)
        {
            _tracer.TraceException(e);
            throw new ApplicationException("Could not retrieve received bytes", e);
        }
    }

    /// <summary>
    /// Works like GetReceivedBytes, using the Sent delegate.
    /// </summary>
    public override long GetSentBytes()
    {
        try
        {
            long retVal;
            
	        lock(delLock)
	        {
	        	retVal = Sent();
	        }
	        
	        return retVal;
        }
        catch (Exception e)
        {
            _tracer.TraceException(e);
            throw new ApplicationException("Could not retrieve sent bytes",e);
        }
    }

    private long GetLastReceived()
    {
        return _lastReceived;
    }

    private long GetLastSent()
    {
        return _lastSent;
    }

    #endregion
}

/// <summary>
/// Extracts bandwidth statistics from TR-064 ...
/// </summary>
public partial class TR64RouterStatisticsAdaptor : BandwidthStatisticsAdaptor
{
    #region Destructor

    ~TR64RouterStatisticsAdaptor()
    {
        _callBackImpl.InfoCMIOB_TR64Router_Changed -= TR64signal;
    }
    
    #endregion

    #region Constructors
    
    private string serialNumber;    
    
    public static TR64RouterStatisticsAdaptor Create(
                                                     ITrace tracer,
                                                     CMIOB_TR64Router router,
                                                     MInfraISClientInfoCBImpl callBackImpl,
	                                                 long uploadBase,
		                                             long downloadBase)
    {
        return new TR64RouterStatisticsAdaptor(
                                  tracer,
                                  router,
                                  callBackImpl,
                                  uploadBase,
                                  downloadBase);
    }

    #endregion

    #region Events

    /// <summary>
    /// Change events arrive for every TR-064 router, so only those whose serial number matches this
    /// adaptor's are applied.
    /// </summary>
    private void TR64signal(object sender, MISCBCustomEventArgs <CMIOB_TR64Router> event_args)
    {
        if (event_args.Data.Serialnumber != serialNumber)
            return;

        SignalRouter(event_args.Data);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Converts the router's down and up counters to long and stores them under Lock; for example,
    /// a TR64Down of 500 becomes _ReceivedBytes 500. A value that cannot be converted throws
    /// ApplicationException with both raw values in the message, and the stored counts stay
    /// unchanged.
    /// </summary>
    private void SignalRouter(CMIOB_TR64Router router)
    {
        DoLockedWithCatch(() =>
        {
            long r = 0;
            long s = 0;

            try
            {
                r = Convert.ToInt64(router.TR64Down);
                s = Convert.ToInt64(router.TR64Up);
            }
            catch (Exception e)
            {
                throw new ApplicationException(
                    string.Format("Router down/up is corrupt: {0}/{1}", router.TR64Down, router.TR64Up));
            }

            _ReceivedBytes = r;
            _SentBytes = s;
        });

    }

    #endregion

    private MInfraISClientInfoCBImpl _callBackImpl;

    /// <summary>
    /// Base values added to every reported count.
    /// </summary>
    private long _uploadBase;
    private long _downloadBase;

    /// <summary>
    /// Latest router counters, replaced on each matching change event.
    /// </summary>
    private long _ReceivedBytes;
    private long _SentBytes;

    private object Lock;

    #region Catcher

    private DoWithLambdaCatch __catcher;

    /// <summary>
    /// Lock is taken inside the catch wrapper, so a signal update and a read never interleave.
    /// </summary>
    private void DoLockedWithCatch(Action act)
    {
        __catcher.Invoke(
            () =>
            {
                lock (Lock)
                {
                    act();
                }
            },
            new ExceptionInfo[0]);
    }

    #endregion

    /// <summary>
    /// Reports the base plus the router's count: a download base of 1000 and a router TR64Down of
    /// 500 give 1500.
    /// </summary>
    public override long GetReceivedBytes()
    {
        long ret = 0;

        DoLockedWithCatch(() =>
        {
            ret = _downloadBase + _ReceivedBytes;
        }
        );

        return ret;
    }

    /// <summary>
    /// Same as GetReceivedBytes, using the upload base and the router's up counter.
    /// </summary>
    public override long GetSentBytes()
    {
        long ret = 0;

        DoLockedWithCatch(() =>
        {
            ret = _uploadBase + _SentBytes;
        }
        );

        return ret;
    }

    /// <summary>
    /// Traces the exception, then wraps it in an ApplicationException.
    /// </summary>
    private void TraceAndRethrow(Exception e)
    {
        _tracer.TraceException(e);
        throw new ApplicationException("Catched exception in TR64RouterStatisticsAdaptor.", e);
    }
}
}
