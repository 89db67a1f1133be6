/*
 * Shows a modal progress window while a caller-supplied handler runs on a BackgroundWorker, and
 * turns the worker's outcome into the dialog result, Error and Result. RunWorkerThread starts the
 * worker and then blocks in ShowDialog; the completion handler sets closing and DialogResult,
 * which ends ShowDialog. Until closing is set, OnClosing refuses to close the window, and it turns
 * a close attempt into a cancellation when cancelling is allowed. The cancel button, a close
 * attempt and Cancel from another thread all request worker cancellation, set Cancelled and raise
 * CancelClickedEvent.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;
using System.ComponentModel;
using DlgMisc.Shared.MView;
using Fendavel.MSystemHlp;
using Fendavel.MSystemHlp.Image;
using MVShared.MView.Helper;
using MVShared.Model;

#endregion
namespace DlgMisc
{
    public class DlgTProgressSettings
    {
        public int StartIncValue { get; set; }
        public int EndIncValue { get; set; }
        public int IncSleepIntervalMs { get; set; }
    }

    /// <summary>
    /// Interaction logic for DlgTProgress.xaml
    /// </summary>
    public partial class DlgTProgress : Window, IDisposable
    {
        public bool CancelAllowed
        {
            // Reads IsVisible rather than Visibility, so this reports false while the window
            // itself is not shown, even after being set to true.
            get { return btnCancel.IsVisible; }
            set { btnCancel.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public string DialogText
        {
            get { return txtDialogMessage.Text; }
            set { txtDialogMessage.Text = value; }
        }

        /// <summary>
        /// One worker per dialog instance; RunWorkerAsync throws InvalidOperationException if
        /// RunWorkerThread is called again while it is still busy.
        /// </summary>
        private readonly BackgroundWorker worker;
        private int progressBarIncrement = 5;
        /// <summary>
        /// Captured on the calling thread in RunWorkerThread and applied to the worker thread in
        /// worker_DoWork, so localized lookups in the handler use the same UI culture.
        /// </summary>
        private CultureInfo uiCulture;
        private DoWorkEventHandler workerCallback;
        private bool cancelled;
        
        private Exception error;
        private object result;
        /// <summary>
        /// Becomes true only in worker_RunWorkerCompleted; OnClosing lets the window close only
        /// while it is true.
        /// </summary>
        private bool closing;

        public bool Cancelled
        {
            get { return cancelled; }
        }

        /// <summary>
        /// Raised synchronously on the UI thread by every cancellation path through
        /// UserInvokedCancel, so subscribers can stop the work the handler is waiting on.
        /// </summary>
        public GenericEventHandlerList<EventArgs> CancelClickedEvent = new GenericEventHandlerList<EventArgs>();

        /// <summary>
        /// True only when the cancellation came through Cancel and CancelFromExtern; reset at the
        /// start of each run.
        /// </summary>
        public bool CancelledFromExtern { get; set; }

        private void UserInvokedCancel()
        {
            CancelClickedEvent.RaiseGenericEvent(this, new EventArgs());
        }

        public int ProgressBarIncrement
        {
            get { return progressBarIncrement; }
            set { progressBarIncrement = value; }
        }

        public Exception Error
        {
            get { return error; }
        }

        public object Result
        {
            get { return result; }
        }

        public DlgTProgress(string dialogText)
            : this()
        {
            DialogText = dialogText;
        }

        #region Konstruktor

        /// <summary>
        /// Merges the current language dictionaries into the window's resources before anything
        /// else, then wires the worker with progress reporting and cancellation support.
        /// </summary>
        public DlgTProgress()
        {
            InitializeComponent();
            DlgMiscVMStatic.ViewModelFactory.LanguageResourceManager.ChangeResourceDict(this.Resources.MergedDictionaries);
            
            worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += worker_DoWork;
            worker.ProgressChanged += worker_ProgressChanged;
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;
        }

        #endregion

        public bool RunWorkerThread(DoWorkEventHandler workHandler)
        {
            return RunWorkerThread(null, workHandler);
        }

        /// <summary>
        /// Blocks until the dialog closes and returns its result: true only when the handler
        /// finished without an exception and did not set e.Cancel. A user cancel alone does not
        /// make it false unless the handler reacts to CancellationPending and sets e.Cancel.
        /// </summary>
        public bool RunWorkerThread(object argument, DoWorkEventHandler workHandler)
        {
            // Only these two flags are reset here, so they reflect the current run when the
            // instance is reused.
            closing = false;
            CancelledFromExtern = false;

            uiCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            workerCallback = workHandler;
            // RunWorkerAsync is called on the UI thread, so the worker's progress and completion
            // events are posted back to it and run once ShowDialog's message loop pumps.
            worker.RunWorkerAsync(argument);
            
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            HelperWindow.SetStartupLocationDependingOnOwner(this, Owner);
            bool res;
            try
            {
                // ShowDialog returns a nullable bool; null counts as false.
                res = ShowDialog() ?? false;
            }
            catch (System.ComponentModel.Win32Exception )
            {
                System.Windows.MessageBox.Show(
                "Es ist ein Anwendungsfehler aufgetreten.\n\n" +
                "Die Anwendung muss beendet werden. Bitte starten Sie den Netzmanager neu.",
                "Netzmanager");

                // Shutdown is requested only when the current Application implements
                // ITAHMAppModelMain; otherwise the method just returns false after the message
                // box.
                var helper = System.Windows.Application.Current as ITAHMAppModelMain;
                if(helper!=null)
                {
                    helper.ShutdownApp(65532);
                }

                res = false;
            }
            return res;
        }

        /// <summary>
        /// Runs on the worker thread. An exception from the handler disables the cancel button
        /// through the dispatcher and is rethrown, so BackgroundWorker hands it to
        /// worker_RunWorkerCompleted as e.Error.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Thread.CurrentThread.CurrentUICulture = uiCulture;
                workerCallback(sender, e);
            }
            catch (Exception)
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (SendOrPostCallback)delegate { btnCancel.IsEnabled = false; }, null);
                throw;
            }
        }

        /// <summary>
        /// CancelAsync only sets CancellationPending; the handler must poll it to stop. Disabling
        /// the button first makes CancelFromExtern ignore any later cancel requests.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            btnCancel.IsEnabled = false;
            worker.CancelAsync();
            cancelled = true;

            UserInvokedCancel();
        }

        /// <summary>
        /// Before completion, a close attempt is either converted into a cancel, when the cancel
        /// button is shown, or simply refused; the window stays open either way. Once closing is
        /// true, the close proceeds and the animated image is disposed.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (!closing)
            {
                if (CancelAllowed)
                {
                    btnCancel.IsEnabled = false;
                    worker.CancelAsync();
                    cancelled = true;
                    UserInvokedCancel();
                    // Kann sein, dass das Close-Event der Klasse AutoClosingWindow abgefangen hat.
                    if (!closing)
                    {
                        e.Cancel = true;
                    }
                }
                else
                {
                    if (!closing)
                    {
                        e.Cancel = true; // cancel the close
                    }
                }
            }
            else
            {
                base.OnClosing(e);
                Dispose();
            }
        }

        /// <summary>
        /// Re-invokes itself on the UI thread if raised elsewhere. Only UserState is used, and it
        /// must be a string or the cast throws; the percentage is ignored.
        /// </summary>
        void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.SystemIdle, new ProgressChangedEventHandler(worker_ProgressChanged), sender, e);
                return;
            }
            txtStatus.Text = (string)e.UserState;
        }

        /// <summary>
        /// An error takes priority over the result, and Result is stored only for a run that was
        /// neither failed nor cancelled.
        /// </summary>
        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.SystemIdle, new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted), sender, e);
                return;
            }
            if (e.Error != null)
            {
                error = e.Error;
            }
            else if (!e.Cancelled)
            {
                result = e.Result;
            }

            btnCancel.IsEnabled = false;
            try
            {
            // closing must be true before DialogResult is set, because setting it closes the
            // window and OnClosing refuses the close otherwise.
            closing = true;
            DialogResult = (error == null && !e.Cancelled);
            }
            catch (Exception exception)
            {
                // Setting DialogResult throws InvalidOperationException if the window is not shown
                // as a dialog; that exception is then reported through Error.
                error = exception;
            }
        }

        /// <summary>
        /// Queues the delegate on this window's dispatcher and returns at once; Invoke below waits
        /// for the delegate and returns its value.
        /// </summary>
        public DispatcherOperation BeginInvoke(Delegate method, DispatcherPriority priority)
        {
            return Dispatcher.BeginInvoke(priority, method);
        }

        public object Invoke(Delegate method, DispatcherPriority priority)
        {
            return Dispatcher.Invoke(priority, method);
        }

        #region IDisposable Members

        private void aimg_AnimatedBitmapChanged(object sender, RoutedPropertyChangedEventArgs<System.Drawing.Bitmap> e)
        {
        }

        /// <summary>
        /// Releases only the animated image; the field is nulled, so a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (aimg != null)
            {
                aimg.Dispose();
                aimg = null;
            }
        }

        #endregion

        #region CancelFromExtern
        
        /// <summary>
        /// Can be called from any thread; the cancel itself runs later on the UI thread.
        /// </summary>
        public void Cancel()
        {
            this.Dispatcher.BeginInvoke( DispatcherPriority.Normal,
                                   new SendOrPostCallback(delegate
                                                              {
                                                                  CancelFromExtern();
                                                              }), null);

        }

        /// <summary>
        /// Acts only while the cancel button is enabled, so it has no effect after an earlier
        /// cancel, a handler exception or completion. It passes null event args, which
        /// btnCancel_Click does not read.
        /// </summary>
        private void CancelFromExtern()
        {

            try
            {
                if (btnCancel.IsEnabled)
                {
                    CancelledFromExtern = true;
                    btnCancel_Click(this, null);
                }
            }
            catch (Exception)
            {
                // sollte eigentlich nie passieren!
                // Wird absichtlich ignoriert.
            }
        }

        #endregion

    }
}
