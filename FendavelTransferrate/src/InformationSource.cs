/*
 * A single process-wide instance that turns connection changes into transfer-rate callbacks about
 * once a second. ConnectionChanged takes the new connection's statistics, builds a fresh
 * RateCalculator and restarts a one-second thread-pool timer. Each tick computes the rates, passes
 * them through each handler's normalizers and posts them to the dispatcher of the thread that
 * registered that handler. One static lock guards the singleton, the handler list and the timer. A
 * handler that throws has its error delegate called and stops the timer for everyone until the
 * next connection change.
 */
using System;
using Fendavel.CommonUtils;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Timers;
using System.Threading;

namespace Fendavel.Transferrate
{
    public class InformationSource : IConnectionChanged, IRegisterForTransferRate
    { //class
        //fields
        private static int PerformanceTimerInterval = 1000;
        /// <summary>
        /// A callback delegate appears at most once here, because RegisterHandler ignores a
        /// delegate that is already listed.
        /// </summary>
        private List<HandlerCapsule> _handlers = new List<HandlerCapsule>();
        /// <summary>
        /// Static and shared by singleton creation, the handler list and the timer, so these never
        /// change at the same time on two threads.
        /// </summary>
        private static object _lock = new object();
        private static InformationSource _instance = null;

        private DoWithLambdaCatch __traceCatcher;
        private ITraceFactory _tFactory;
        private ITrace _tracer;

        /// <summary>
        /// Replaced together with _currentCalc in ConnectionChanged; the timer callback reads
        /// _currentCalc.
        /// </summary>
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
        /// Only the first call creates the instance; the factory given on any later call is not
        /// used.
        /// </summary>
        public static InformationSource GetInstance(ITraceFactory tFactory)
        { //singleton pattern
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
        /// Runs only if the instance is ever collected; it drops all handlers and stops the timer.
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
                if (_repeatedTimer != null)
                {
                    _repeatedTimer.Dispose();
                }
            }
        }
        /// <summary>
        /// Stops rate updates but keeps the handlers registered, so the next ConnectionChanged
        /// resumes delivery to them.
        /// </summary>
        public void NoConnection()
        {
            RemoveTimer();
        }

        //identity
        public static Normalizer Identity()
        {
            // Passes rates through unchanged; the short RegisterWithSource overload uses it for
            // both directions.
            return new Normalizer((x) =>
            {
                return x;
            });
        }
        //RegisterWithSource
        public void RegisterWithSource(BwInfoHandler handler, ITrace tracer, ErrorDelegate onError, string name)
        {
            RegisterWithSource(handler, tracer, Identity(), Identity(), onError, name);
        }
        //RegisterWithSource
        public void RegisterWithSource(BwInfoHandler handler, ITrace tracer, Normalizer uploadNormalizer, Normalizer downloadNormalizer, ErrorDelegate onError, string name)
        {
            ParameterTester.TestObjectArgumentsOnNull(handler, tracer, uploadNormalizer, downloadNormalizer, onError);
            // The name must be non-empty because it is written to the trace when the handler
            // throws.
            ParameterTester.TestStringArgumentsOnNullOrEmpty(name);
            RegisterHandler(handler, tracer, uploadNormalizer, downloadNormalizer, onError, name);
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
                // The predicate accepts every entry, so this empties the list.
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
                // Delegates compare equal by target and method, so a newly created delegate for
                // the same method and object also matches; true means at least one entry was
                // removed.
                return _handlers.RemoveAll((h) =>
                {
                    if (h.callback == newHandler)
                    {
                        return true;
                    }
                    return false;
                }) > 0;
            }
        } //UnregisterHandler
        private void RegisterHandler(BwInfoHandler newHandler, ITrace tracer, Normalizer uploadNormalizer, Normalizer downloadNormalizer, ErrorDelegate onError, string name )
        { //RegisterHandler
            {
                lock (_lock)
                {
                    //check, if it is already registrated?
                    foreach (HandlerCapsule hc in _handlers)
                    {
                        // Registering the same callback again is a no-op: its first normalizers,
                        // error delegate and dispatcher stay in force.
                        if (hc.callback == newHandler)
                        {
                            return;
                        }
                    }
                    // Dispatcher.CurrentDispatcher belongs to the registering thread (one is
                    // created if it has none), so callbacks later run on that thread and only
                    // while it runs a dispatcher loop.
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
                    // Copied under the lock so handlers can register or unregister during delivery
                    // without changing the list being walked.
                    localHandlers = new List<HandlerCapsule>(_handlers);
                }
            }
            foreach (HandlerCapsule handlerCapsule in localHandlers)
            {
                // BeginInvoke only queues the call, so the timer thread never waits for a handler;
                // the capsule is passed as the lambda's argument.
                __traceCatcher.Invoke(() => { handlerCapsule.dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action<HandlerCapsule>)((h) =>
                { //begin invoke operation
                    try
                    {
                        // The normalizers convert each rate before the call; for example a sent
                        // rate of 2048 with an upload normalizer x => x / 1024 reaches the handler
                        // as 2.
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
                        // One failing handler stops updates for all handlers until
                        // ConnectionChanged creates a new timer.
                        RemoveTimer();
                    }
                }), handlerCapsule); });
            }
        } //CallHandlers

        //IConnectionChanged
        public void ConnectionChanged(IConnection newConnection)
        {
            // The swap of statistics, calculator and timer is done under the lock so RemoveTimer
            // on another thread cannot interleave with it.
            lock(_lock)
            {
                //set current statistics
                _currentStatistics = newConnection.GetNetworkInterfaceStatistics();
                //set recaluclation of speed new
                _currentCalc = RateCalculator.Create(_tFactory, _currentStatistics);
                // The old timer is disposed before its replacement is made; the new one first
                // fires after 1000 ms and then every 1000 ms.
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
            try
            {
                // The first tick measures from the baseline the calculator took when it was
                // created.
                CallHandlers(_currentCalc.CalculateRates());
            }
            catch (Exception e)
            {
                // Tracing may itself fail; that is swallowed so no exception leaves the timer
                // callback.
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
            /// <summary>
            /// The dispatcher of the registering thread, onto which CallHandlers posts this
            /// handler's call.
            /// </summary>
            public System.Windows.Threading.Dispatcher dispatcher;
            public BwInfoHandler callback;
            public ITrace tracer;
            public Normalizer uploadNormalizer;
            public Normalizer downloadNormalizer;
            public ErrorDelegate onError;
        } //class
    } //class
} //namespace
