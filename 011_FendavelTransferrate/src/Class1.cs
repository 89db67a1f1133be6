using System;
using Fendavel.CommonUtils;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Timers;
using System.Threading;

namespace Fendavel.Transferrate
{
    /// <summary>
    /// Wraps one NetworkInterface and reads its IPv4 byte counters fresh on every call, so each
    /// value is the adapter's running total, not a delta.
    /// </summary>
    public class NetworkStatisticsAdaptor : IGetBandwidthStatistics
    {
        //fields
        private NetworkInterface _interface;
        //constructor
        private NetworkStatisticsAdaptor(NetworkInterface inter)
        {
            // A null interface is rejected here, so the getters below never meet a null
            // _interface.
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
            ParameterTester.TestObjectArgumentsOnNull(new object[]{ tFactory, conn});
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

    public class InformationSource : IConnectionChanged, IRegisterForTransferRate
    { //class
        //fields
        private static int PerformanceTimerInterval = 1000;
        private List<HandlerCapsule> _handlers = new List<HandlerCapsule>();
        /// <summary>
        /// One static lock guards the singleton, the handler list and the timer field alike.
        /// </summary>
        private static object _lock = new object();
        private static InformationSource _instance = null;

        private DoWithLambdaCatch __traceCatcher;
        private ITraceFactory _tFactory;
        private ITrace _tracer;

        private IGetBandwidthStatistics _currentStatistics;
        private RateCalculator _currentCalc;
        private System.Threading.Timer _repeatedTimer;

        //constructor
        private InformationSource(ITraceFactory tFactory)
        { //constructor
            ParameterTester.TestObjectArgumentsOnNull(tFactory);
            _tFactory = tFactory;
            _tracer = tFactory.GetDebugTracer();
            __traceCatcher = LambdaCatchCreator.CreateTraceCatcher(tFactory.GetDebugTracer());
        } //constructor
        /// <summary>
        /// The first caller's trace factory is kept; later calls return the same instance and
        /// ignore their argument.
        /// </summary>
        public static InformationSource GetInstance(ITraceFactory tFactory)
        { //singelton pattern
            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = new InformationSource(tFactory);
                }
                return _instance;
            }
        } //singleton pattern
        /// <summary>
        /// Runs on the finalizer thread and takes the shared lock, so it can wait for any code
        /// holding that lock.
        /// </summary>
        ~InformationSource()
        { //destructor
            UnregisterAllHandlers();
            RemoveTimer();
        } //destructor
        private void RemoveTimer()
        {
            lock (_lock)
            {
                // The field is not cleared after Dispose, so calling this twice disposes the same
                // timer twice.
                if (_repeatedTimer != null)
                {
                    _repeatedTimer.Dispose();
                }
            }
        }
        public void NoConnection()
        {
            RemoveTimer();
        }

        //identity
        public static Normalizer Identity()
        {
            return new Normalizer((x) =>
            {
                return x;
            });
        }
        //RegisterWithSource
        public void RegisterWithSource(BwInfoHandler handler, ITrace tracer, ErrorDelegate onError, string Name)
        {
            // Both directions use the identity normalizer, so handlers receive raw bytes per
            // second.
            RegisterWithSource(handler, tracer, Identity(), Identity(), onError, Name);
        }
        //RegisterWithSource
        public void RegisterWithSource(BwInfoHandler handler, ITrace tracer, Normalizer uploadNormalizer, Normalizer downloadNormalizer, ErrorDelegate onError, string Name)
        {
            ParameterTester.TestObjectArgumentsOnNull(new object[] { handler, tracer, uploadNormalizer, downloadNormalizer, onError });
            ParameterTester.TestStringArgumentsOnNullOrEmpty(Name);
            RegisterHandler(handler, tracer, uploadNormalizer, downloadNormalizer, onError, Name);
        }
        //UnregisterWithSource
        public bool UnregisterFromSource(BwInfoHandler handler)
        {
            ParameterTester.TestObjectArgumentsOnNull(handler);
            return UnregisterHandler(handler);
        }
        //control handler registration
        private void UnregisterAllHandlers()
        { //UnregisterAllHandlers
            lock (_lock)
            {
                // The predicate accepts every entry, so the list is emptied.
                _handlers.RemoveAll((h) =>
                {
                    return true;
                });
            }
        } //UnregisterAllHandlers
        private bool UnregisterHandler(BwInfoHandler newHandler)
        { //UnregisterHandler
           lock(_lock)
            {
                // Matching is by delegate equality; true only when at least one entry was removed.
                return _handlers.RemoveAll((h) =>
                {
                    if (h.callback == newHandler)
                    {
                        return true;
                    }
                    return false;
                }) > 0; //MacroBreak
            }
        } //UnregisterHandler
        private void RegisterHandler(BwInfoHandler newHandler, ITrace tracer, Normalizer uploadNormalizer, Normalizer downloadNormalizer, ErrorDelegate onError, string name )
        { //RegisterHandler
            {
                lock (_lock)
                {
                    //check, if it is already registrated?
                    foreach (HandlerCapsule _hc in _handlers)
                    {
                        if (_hc.callback == newHandler)
                        {
                            return; //MacroBreak
                        }
                    }
                    _handlers.Add(new HandlerCapsule
                    {
                        callback = newHandler,
                        tracer = tracer,
                        uploadNormalizer = uploadNormalizer,
                        downloadNormalizer = downloadNormalizer,
                        dispatcher = Dispatcher.CurrentDispatcher,
                        onError = onError,
                        Name = name
                    });
                }
            }
        } //RegisterHandler
        private void CallHandlers(RateCalculator.Rates rates)
        { //CallHandlers
            List<HandlerCapsule> localHandlers = null;
            {
                lock(_lock)
                {
                    // The list is copied under the lock so registration changes during delivery do
                    // not break the loop, and no handler runs while the lock is held.
                    localHandlers = new List<HandlerCapsule>(_handlers);
                }
            }
            foreach (HandlerCapsule handlerCapsule in localHandlers)
            {
                // BeginInvoke only queues the call; a handler's exceptions surface in the lambda
                // below on the dispatcher thread, not in this catcher.
                __traceCatcher.Invoke(() => { handlerCapsule.dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action<HandlerCapsule>)((h) =>
                { //begin invoke operation
                    try
                    {
                        h.callback(h.uploadNormalizer(rates.SentRate), h.downloadNormalizer( rates.ReceivedRate));
                    }
                    catch (Exception e)
                    {
                        _tracer.Writeline("Exception while executing handler: {0}", h.Name);
                        _tracer.TraceException(e);
                        if (h != null && h.onError != null)
                        {
                            h.onError(e);
                        }
                        // Any single handler failure stops the timer for every subscriber until
                        // the next connection change.
                        RemoveTimer();
                    }
                }), handlerCapsule); });
            }
        } //CallHandlers

        //IConnectionChanged
        public void ConnectionChanged(IConnection newConnection)
        {
            lock(_lock)
            {
                //set current statistics
                _currentStatistics = newConnection.GetNetworkInterfaceStatistics();
                //set recaluclation of speed new
                _currentCalc = RateCalculator.Create(_tFactory, _currentStatistics);
                if (_repeatedTimer != null)
                {
                    _repeatedTimer.Dispose();
                }
                //set timer new
                _repeatedTimer = new System.Threading.Timer(new TimerCallback(UpdateBandwidthInfo), null, PerformanceTimerInterval, PerformanceTimerInterval);
            }
        }
        private void UpdateBandwidthInfo(object o)
        {
            // Exceptions are traced and swallowed so a failure does not escape a timer thread.
            try
            {
                CallHandlers(_currentCalc.CalculateRates());
            }
            catch (Exception e)
            {
                try
                {
                    _tFactory.GetDebugTracer().TraceException(e);
                }
                catch (Exception)
                {
                    //nothing... what else could we do....
                }
            }
        }

        ////internal classes
        //the internal classes.... for some reasons a little bit complicated, although they are just containers...
        /* what we want to do:
         * we want to give a handler into this class... the validity of the handler should be guranteed ()
         */
        internal class HandlerCapsule
        { //class
            public string Name;
            public System.Windows.Threading.Dispatcher dispatcher;
            public BwInfoHandler callback;
            public ITrace tracer;
            public Normalizer uploadNormalizer;
            public Normalizer downloadNormalizer;
            public ErrorDelegate onError;
        } //class
    } //class
    public class ConnectionManagement
    {
        private IConnectionChanged _sink;
        private ITraceFactory _tFactory;
        //constructor
        private ConnectionManagement(IConnectionChanged sinkToNotify, ITraceFactory tFactory)
        {
            ParameterTester.TestObjectArgumentsOnNull(new object[] { sinkToNotify, tFactory });
            _sink = sinkToNotify;
            _tFactory = tFactory;
        }
        public static ConnectionManagement Create(IConnectionChanged sinkToNotify, ITraceFactory tFactory)
        {
            return new ConnectionManagement(sinkToNotify, tFactory);
        }
    }
    //this class does not use an adapter because of different functionalities on win 7 and win 8 systems.
    public class RateCalculator
    {
        public class Rates
        {
            public double ReceivedRate;
            public double SentRate;
        }
        private Fendavel.CommonUtils.DoWithLambdaCatch __catch;
        private ITraceFactory _tFactory;
        private IGetBandwidthStatistics _currentNetworkStatistics;
        private long _bytesSentLast;
        private long _bytesReceivedLast;
        /// <summary>
        /// The last-measurement time starts at construction, with both byte baselines at zero.
        /// </summary>
        private DateTime _now = DateTime.Now;
        private DateTime _timeOfLastMeasurement = DateTime.Now;
        private RateCalculator(ITraceFactory tFactory, IGetBandwidthStatistics stat)
        {
            ParameterTester.TestObjectArgumentsOnNull(new object[] { tFactory, stat });
            _currentNetworkStatistics = stat;
            _tFactory = tFactory;
            __catch = LambdaCatchCreator.CreateTraceCatcher(_tFactory.GetDebugTracer());
            // This first call only seeds the baselines with the current counters; its rates,
            // measured against zero, are discarded.
            DoCalculateRates();
        }
        public static RateCalculator Create(ITraceFactory tFactory, IGetBandwidthStatistics inter)
        {
            return new RateCalculator(tFactory, inter);
        }
        public Rates CalculateRates()
        {
            // Starts at zero so an arithmetic exception leaves a zero rate.
            Rates retVal = new Rates { ReceivedRate = 0.0, SentRate = 0.0 };
            __catch.Invoke(() =>
                {
                    retVal = DoCalculateRates();
                },
                ExceptionInfo.Case<ArithmeticException>((e) =>
                {
                    _tFactory.GetDebugTracer().Writeline("Catched arithmetic exception of wideType: {0}. Rate will be zero.", e.GetType().Name);
                })
                );
            return retVal;
        }
        private double SafeRateCalculation(double lastValue, double currentValue, double span)
        {
            double rVal = (currentValue - lastValue) / span;
            // Negative results from a counter reset or switch, and infinity or NaN from a zero
            // span, become 0. Example: 5,000 to 3,000 bytes over 1 s gives -2,000, reported as 0.
            if (rVal < 0.0 || Double.IsInfinity(rVal) || double.IsNaN(rVal))
            {
                rVal = 0.0;
            }
            return rVal;
        }
        private Rates DoCalculateRates()
        {
            DateTime now = DateTime.Now;
            // Uses the real elapsed time, not the nominal interval. Example: 1,500,000 bytes over
            // 1.5 s gives 1,000,000 bytes per second.
            double span = (now - _timeOfLastMeasurement).TotalSeconds;
            // The counters are read once; the same values are the next call's baselines, so no
            // bytes fall between two intervals.
            long bytesSent = _currentNetworkStatistics.GetSentBytes();
            long bytesReceived = _currentNetworkStatistics.GetReceivedBytes();
            Rates retVal = new Rates
            {
                SentRate = this.SafeRateCalculation(_bytesSentLast, bytesSent, span),
                ReceivedRate = this.SafeRateCalculation(_bytesReceivedLast, bytesReceived, span)   //this could be optimized in the way that optimal retrieves are made...
            };
            _bytesSentLast = bytesSent;
            _bytesReceivedLast = bytesReceived;
            _timeOfLastMeasurement = now;
            return retVal;
        }
    }
} //namespace
