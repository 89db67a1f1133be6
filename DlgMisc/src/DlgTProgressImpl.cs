/*
 * Shows a DlgTProgress countdown of a given number of seconds and reports whether the user
 * cancelled it. WaitShowProgressDlg builds settings from waitSecs and runs CountUntilCancelled on
 * the worker, which posts a remaining-seconds text once per second. An optional delegate, held in
 * a field only for the duration of the call, can end the countdown early. The dialog from the most
 * recent call stays reachable through DlgTProgress.
 */
using System.Windows;
using System.Threading;
using Fendavel.MSystemHlp;
using MVShared.MView.Helper;

namespace DlgMisc
{
    public class DlgTProgressImpl
    {
        public DlgTProgress DlgTProgress
        {
            get
            {
                return _dlg;
            }
        }

        public bool WaitShowProgressDlg(Window parent, int waitSecs)
        {
           string infoText = "Ihr Rechner wird analysiert.";
            return WaitShowProgressDlg(parent, waitSecs, infoText);
        }

        private DlgTProgress _dlg;
        
        /// <summary>
        /// Returns Cancelled, not the dialog result: true after a user or external cancel, false
        /// when the countdown simply runs out.
        /// </summary>
        public bool WaitShowProgressDlg(Window parent, int waitSecs, string infoText)
        {


            HelperWindow.MakeSureWindowIsUsableAsOwner(parent);
            _dlg = new DlgTProgress();
            HelperWindow.SetWndOwnerSafe(_dlg, parent);

            _dlg.DialogText = infoText;
            _dlg.CancelAllowed = true;
            _dlg.ProgressBarIncrement = 5;

            DlgTProgressSettings info = new DlgTProgressSettings( );
            info.StartIncValue = 0;
            info.EndIncValue = waitSecs;
            info.IncSleepIntervalMs = 1000;

            _dlg.RunWorkerThread(info,this.CountUntilCancelled);
            return _dlg.Cancelled;
        }

        public bool WaitShowProgressDlg(Window parent, int waitSecs, string infoText,delCancelWaitProgressDlg del)
        {
            _delegateCancelWaitProgressDlg = del;
            bool ret = WaitShowProgressDlg(parent,waitSecs, infoText);
            _delegateCancelWaitProgressDlg = null;
            return ret;
        }


        /// <summary>
        /// For waitSecs 3 it shows "Noch 3 Sekunden ...", then 2, then "Noch 1 Sekunde ...",
        /// sleeping 1000 ms after each, and stops when i reaches 3 or CancellationPending is set. A
        /// waitSecs of 0 or less closes the dialog at once. int.MinValue is passed because only the
        /// text is used.
        /// </summary>
        private void CountUntilCancelled(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            var worker = (System.ComponentModel.BackgroundWorker)sender;

            DlgTProgressSettings progressInfo = (DlgTProgressSettings)e.Argument;


            for (int i = progressInfo.StartIncValue; worker.CancellationPending == false && i < progressInfo.EndIncValue; i++)
            {
                int sec = progressInfo.EndIncValue - i;

                string info = "Noch " + sec;

                info += (sec > 1) ? " Sekunden ..." : " Sekunde ...";

                worker.ReportProgress(int.MinValue, info);

                // Polled on the worker thread once per step, before sleeping; returning true ends
                // the countdown without setting Cancelled, so WaitShowProgressDlg then returns
                // false.
                if (_delegateCancelWaitProgressDlg != null)
                {
                    if (_delegateCancelWaitProgressDlg())
                    {
                        return;
                    }
                }

                Thread.Sleep(progressInfo.IncSleepIntervalMs);
            }
        }
        
        public delegate bool delCancelWaitProgressDlg();
        
        private delCancelWaitProgressDlg _delegateCancelWaitProgressDlg;

    }
}
