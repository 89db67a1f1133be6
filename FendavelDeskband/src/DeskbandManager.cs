/*
 * Connects the application to a taskbar deskband through a DeskbandUtilitiesShell: it starts the
 * band's live display, feeds it upload and download rates and the last status, and routes commands
 * the band sends back to IDeskbandCommands methods. Communication starts at construction if the
 * band is already visible, or later from LoadDeskband or DeskbandSaysHelloCallback. Each start
 * sets a volatile active flag, resends the stored status and registers UpdateDeskband with the
 * transfer-rate source. An Unloaded command, or the default catcher's handler, clears the flag,
 * unregisters the rate handler and raises DeskbandVisibilityChanged.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Threading;
using Fendavel.CommonUtils;
using Fendavel.DeskbandUtilities;
using Fendavel.Transferrate;

#endregion Using Directives

namespace Fendavel.Deskband
{
    public class DeskbandManager : IDisposable
    {
        #region FIELDS

        private ITraceFactory  _tFactory;
        private ITrace         _tracer;
        private DoWithLambdaCatch __traceCatcher;
        private DoWithLambdaCatch __defaultCatcher;

        private IDeskbandCommands      _deskbandCommands;
        private DeskbandUtilitiesShell _deskbandCommunication;
        private IRegisterForTransferRate _transfer;

        /// <summary>
        /// One delegate instance, built once in the constructor, is passed to every
        /// StartDeskbandLiveDisplay call and stays referenced by this field for the manager's
        /// lifetime.
        /// </summary>
        private SIMPLE_MESSAGE_CALLBACK _deskbandCallback;
        /// <summary>
        /// Set by StartCommunication and cleared by RemoveDeskbandConnection, possibly on different
        /// threads; SignalStatus and ResignalStatus send nothing while it is false.
        /// </summary>
        private volatile bool           _deskbandCommunicationIsActive;

        private Dispatcher        _guiDispatcher;
        private object            _statusLock = new object();
        /// <summary>
        /// Holds the most recent status even while the band is inactive, so that ResignalStatus can
        /// send it once communication starts.
        /// </summary>
        private NMStati           _lastStatus = NMStati.Initialized;

        #endregion FIELDS

        #region containers

        private void DoOnGuiDispatcher(Action act)
        {
            // BeginInvoke queues act and returns at once, so act runs later on the dispatcher's
            // thread, not inside this call.
            Action action = () => _guiDispatcher.BeginInvoke(DispatcherPriority.Normal, act);
            
            __traceCatcher.Invoke(action);
        }

        private void DoUsingStdErrorHandler(Action act)
        {
        }

        #endregion containers

        // A class for containing data for the visibility changed event
        public class DeskbandVisibility : EventArgs
        {
            public readonly bool IsVisible;

            private DeskbandVisibility(DeskbandStatus stat)
            {
                // Only Loaded counts as visible; every other status gives false.
                IsVisible = stat == DeskbandStatus.Loaded;
            }

            public static DeskbandVisibility Create(DeskbandStatus stat)
            {
                return new DeskbandVisibility(stat);
            }
        }

        // Firing an event when visibility changes
        public event EventHandler<DeskbandVisibility> DeskbandVisibilityChanged;

        private void FireVisibilityChangedEvent(DeskbandStatus status)
        {
            // Null when nobody has subscribed or after UnregisterAllVisibilityEventHandlers.
            if (DeskbandVisibilityChanged != null)
            {
                // Event fired on the same thread as the sender of the event.
                DeskbandVisibilityChanged(this, DeskbandVisibility.Create(status));
            }
        }

        #region.ctors

        private DeskbandManager(ITraceFactory            tFactory,
                                DeskbandUtilitiesShell   communication,
                                IDeskbandCommands        deskBandCommands,
                                IRegisterForTransferRate transfer)
        {
            // All four dependencies are checked for null before any of them is stored or used.
            ParameterTester.TestObjectArgumentsOnNull(tFactory,
                                                      communication,
                                                      deskBandCommands,
                                                      transfer);

            _tFactory             = tFactory;
            _deskbandCommands     = deskBandCommands;
            _deskbandCommunication= communication;
            _tracer               = _tFactory.GetDebugTracer();
            _transfer             = transfer;

            __traceCatcher      = LambdaCatchCreator.CreateTraceCatcher(tFactory.GetDebugTracer());
            // The handler given here receives an exception and posts RemoveDeskbandConnection to
            // the GUI dispatcher, so work wrapped by this catcher is tied to tearing down the band
            // connection.
            __defaultCatcher    = LambdaCatchCreator.Create(ExceptionInfo.Default((e) => DoOnGuiDispatcher(RemoveDeskbandConnection)));

            // Captures the dispatcher of the thread running the constructor, so Create must run on
            // the thread whose dispatcher should receive band commands.
            _guiDispatcher         = Dispatcher.CurrentDispatcher;
            _deskbandCallback      = new SIMPLE_MESSAGE_CALLBACK(DeskbandCallback);

            // The handler table must exist before InitDeskbandDll, because starting communication
            // hands out the callback that looks commands up in it.
            SetupDeskbandCommandHandler();

            InitDeskbandDll();
        }

        #endregion.ctors

        public void Dispose()
        {
            // The transfer rates stop reaching the band before its shell is disposed.
            Unregister();
            _deskbandCommunication.Dispose();
        }

        private void InitDeskbandDll()
        {
            Boolean vis = _deskbandCommunication.IsVisible();
            // If the band is not visible yet, nothing starts here; DeskbandSaysHelloCallback or
            // LoadDeskband starts communication later.
            if (vis) StartCommunication();
        }

        public static DeskbandManager Create(ITraceFactory            tFactory, 
                                             DeskbandUtilitiesShell   communication,
                                             IDeskbandCommands        deskBandCommands,
                                             IRegisterForTransferRate transfer)
        {
            // Each call replaces the stored instance; GetInstance returns null until Create has
            // run.
            _managerInstance = new DeskbandManager(tFactory, communication, deskBandCommands, transfer);

            return _managerInstance;
        }

        public static DeskbandManager GetInstance()
        {
            return _managerInstance;
        }

        public void DeskbandSaysHelloCallback()
        {
            Action action = () =>
            {
                // Communication is started before listeners hear Loaded, so handlers of the event
                // find the band already active.
                StartCommunication();
                FireVisibilityChangedEvent(DeskbandStatus.Loaded);
            };

            __defaultCatcher.Invoke(action);
        }

        public void LoadDeskband()
        {
            Action action = () =>
            {
                // When the band is hidden, only ShowDeskband is called; communication is left to
                // DeskbandSaysHelloCallback.
                if (IsDeskbandVisible())
                    StartCommunication();

                else
                    _deskbandCommunication.ShowDeskband();
            };
        
            __defaultCatcher.Invoke(action);
        }

        public void StartCommunication()
        {
            Action action = () =>
            {
                _deskbandCommunication.StartDeskbandLiveDisplay(_deskbandCallback);
                _deskbandCommunicationIsActive = true;

                // Must follow setting the flag, since ResignalStatus returns early while the flag
                // is false.
                ResignalStatus();

                // Upload and download values are both normalised with NormToKBitPerSecond before
                // reaching UpdateDeskband.
                _transfer.RegisterWithSource(new BwInfoHandler(UpdateDeskband),
                                             _tracer,
                                             new Normalizer(NormToKBitPerSecond),
                                             new Normalizer(NormToKBitPerSecond),
                                             (e) => { },
                                             "Deskband handler");
            };
            
            __defaultCatcher.Invoke(action);
        }

        private double NormToKBitPerSecond(double value)
        {
            // Multiplies by 8 and divides by 1024; for example 1024 gives 8 and 128 gives 1.
            return (value * 8)/1024;
        }

        public void UnloadDeskband()
        {
            Action action = ()=>_deskbandCommunication.HideDeskband();

            __defaultCatcher.Invoke(action);
        }

        private void Unregister()
        {
            // A new delegate over the same instance and method compares equal to the one
            // registered in StartCommunication.
            Action action = () => _transfer.UnregisterFromSource(new BwInfoHandler(UpdateDeskband));

            __defaultCatcher.Invoke(action);
        }

        public void UpdateDeskband(double upload, double download)
        {
            // One decimal place with the current culture's separator, for example 12.34 becomes
            // "12.3" and 8 becomes "8.0".
            Action action = () => _deskbandCommunication.UpdateBandwidthInfo(String.Format("{0:0.0}", upload),
                                                                             String.Format("{0:0.0}", download),
                                                                             "kBit/s",
                                                                             "kBit/s");
            __defaultCatcher.Invoke(action);
        }
        #region.params
        public void DeskbandCallback(NMDeskbandCommands comm)
        {
            // Runs synchronously on the calling thread; Unloaded has no table entry, so the posted
            // lookup below only traces it.
            if (comm == NMDeskbandCommands.Unloaded)
                RemoveDeskbandConnection();
            
            // Handlers run on the captured GUI dispatcher, not on the thread that delivered the
            // command.
            DoOnGuiDispatcher(() => CallDeskbandCommandHandler(comm));
        }

        private void SetupDeskbandCommandHandler()
        {
            _deskbandCommandHandlers = new Dictionary<NMDeskbandCommands, Action>();
            // Add throws on a duplicate key, so each command may be mapped once; unmapped commands
            // are traced in CallDeskbandCommandHandler.
            _deskbandCommandHandlers.Add(NMDeskbandCommands.OpenNM,           _deskbandCommands.OpenNM);
            _deskbandCommandHandlers.Add(NMDeskbandCommands.Statistics,       _deskbandCommands.ShowStatistics);
            _deskbandCommandHandlers.Add(NMDeskbandCommands.Diagnosis,        _deskbandCommands.ShowErrorAssistant);
            _deskbandCommandHandlers.Add(NMDeskbandCommands.NewConnection,    _deskbandCommands.NewConnection);
            _deskbandCommandHandlers.Add(NMDeskbandCommands.Help,             _deskbandCommands.ShowInfo);
            _deskbandCommandHandlers.Add(NMDeskbandCommands.CloseNM,          _deskbandCommands.CloseNM);
        }

        private void CallDeskbandCommandHandler(NMDeskbandCommands comm)
        {
            if (_deskbandCommandHandlers.ContainsKey(comm))
            {
                _deskbandCommandHandlers[comm]();
            }
            else
            {
                _tracer.Writeline("No command handler for deskband command: {0}", comm);
            }
        }

        private void RemoveDeskbandConnection()
        {
            // May run on the band's callback thread from DeskbandCallback or on the GUI dispatcher
            // from the default catcher's handler.
            _deskbandCommunicationIsActive = false;
            Unregister();
            FireVisibilityChangedEvent(DeskbandStatus.Unloaded);
        }

        public void SignalStatus(NMStati status)
        {
            lock (_statusLock)
            {
                // Stored before the active check so a status set while the band is unloaded is
                // still sent by the next ResignalStatus.
                _lastStatus = status;
            }

            if (!_deskbandCommunicationIsActive)
                return;

            Action action = () =>
            {
                // Holding the lock during the send keeps sends from SignalStatus and
                // ResignalStatus from interleaving with each other or with status updates.
                lock (_statusLock)
                {
                    _deskbandCommunication.SendNMStatusToDeskband(status, GetMainWindowHandle());
                }
            };

            __defaultCatcher.Invoke(action);
        }

        public void ResignalStatus()
        {
            if (!_deskbandCommunicationIsActive)
                return;

            Action action = () =>
                {
                    lock (_statusLock)
                    {
                        _deskbandCommunication.SendNMStatusToDeskband(_lastStatus, GetMainWindowHandle());
                    }
                };

            __defaultCatcher.Invoke(action);
        }

        private IntPtr GetMainWindowHandle()
        {
            // Stays IntPtr.Zero when the process has no main window.
            IntPtr  retVal  = IntPtr.Zero;

            using (Process curproc = Process.GetCurrentProcess())
            {
                if (curproc != null)
                {
                    retVal = curproc.MainWindowHandle;
                }
            }

            return retVal;
        }

        public bool IsDeskbandVisible()
        {
            Boolean retVal = false;

            // retVal is captured by the lambda and stays false unless IsVisible completes and
            // assigns it.
            Action action = () => retVal = _deskbandCommunication.IsVisible();

            __defaultCatcher.Invoke(action);

            return retVal;
        }
        #endregion.params

        public void UnregisterAllVisibilityEventHandlers()
        {
            // Drops every subscriber at once rather than one handler at a time.
            Action action = () => DeskbandVisibilityChanged = null;

            __defaultCatcher.Invoke(action);
        }

        #region static
        /// <summary>
        /// Set by Create and read by GetInstance; shared by all callers in the process.
        /// </summary>
        private static DeskbandManager _managerInstance;

        private Dictionary<NMDeskbandCommands, Action> _deskbandCommandHandlers;
        #endregion static
    } // class DeskbandManager
} // namespace Fendavel.Deskband
