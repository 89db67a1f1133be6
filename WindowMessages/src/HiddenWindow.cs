/*
 * A WPF window that listens for Win32 messages without being seen and forwards chosen ones to
 * registered callbacks. Calling Show in the constructor creates the native handle, which runs
 * OnSourceInitialized. That method shrinks and hides the window and hooks WindowProc into its
 * message loop. Each message whose code is a key in the handler map is marked handled and queued,
 * with its wParam and lParam, to every handler in that key's list on the handler's own dispatcher.
 * Dispose only removes the hook.
 */
using Fendavel.CommonUtils;
using Fendavel.MSystemHlp.OS;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace WindowMessages
{
    public class HiddenWindow : Window, IDisposable
    {
        public class MsgHandler
        {
            public Dispatcher CurrentDispatcher { get; private set; }
            public HandleMessage Handler { get; private set; }

            public MsgHandler(Dispatcher currentDisp, HandleMessage handler)
            {
                ParameterTester.TestObjectArgumentsOnNull(handler, currentDisp);

                CurrentDispatcher = currentDisp;
                Handler = handler;
            }

            /// <summary>
            /// Binds the handler to the calling thread's dispatcher, so forwarded messages later
            /// run on that thread.
            /// </summary>
            public static MsgHandler CreateForCurrentDispatcher(HandleMessage handler)
            {
                return new MsgHandler(Dispatcher.CurrentDispatcher, handler);
            }
        }

        public delegate void HandleMessage(IntPtr wParam, IntPtr lParam);

        private ITraceFactory _tFactory;
        private ITrace _tracer;
        private Dictionary<WndMsg, List<MsgHandler>> _handlers;
        private HwndSource _hwndSource;

        public HiddenWindow(ITraceFactory tFactory, Dictionary<WndMsg, List<MsgHandler>> handlers)
        {
            ParameterTester.TestObjectArgumentsOnNull(tFactory, handlers);
            _tracer = tFactory.GetDebugTracer();
            _tFactory = tFactory;
            _handlers = handlers;
            this.Show();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // If the source is not an HwndSource, no hook is added and no messages are forwarded.
            _hwndSource = PresentationSource.FromVisual(this) as HwndSource;

            if (_hwndSource != null)
            {
                this.Width = 0.0;
                this.Height = 0.0;
                this.WindowState = WindowState.Minimized;
                this.WindowStyle = WindowStyle.None;
                this.Visibility = Visibility.Hidden;
                _hwndSource.AddHook(WindowProc);
            }
        }

        protected virtual IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam,
            ref bool handled)
        {
            if (_handlers.ContainsKey((WndMsg)msg))
            {
                handled = true;
                foreach (MsgHandler handler in _handlers[(WndMsg)msg])
                {
                    // BeginInvoke queues the call without waiting, so the window procedure returns
                    // before handlers run. A handler listed twice runs twice.
                    handler.CurrentDispatcher.BeginInvoke(handler.Handler, new object[] { wParam, lParam });
                }
            }

            if (msg == (int)WndMsg.WM_QUERYOPEN)
            {
                // Answering WM_QUERYOPEN with zero stops Windows from restoring the minimized
                // window.
                handled = true;
                return IntPtr.Zero;
            }

            return IntPtr.Zero;
        }

        public void Dispose()
        {
            if (_hwndSource != null)
            {
                _hwndSource.RemoveHook(WindowProc);
            }
        }
    }
}
