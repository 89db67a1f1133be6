/*
 * Runs a router availability check from AakHelper inside a DlgTProgress dialog and returns its
 * result. WaitShowDlgTProgressAAK blocks in the modal dialog while DlgProgressWorkerThread calls
 * IsAakAvailable on the worker thread and stores the answer in a field. Cancelling the dialog
 * raises CancelClickedEvent, which asks the helper to stop. A cancelled dialog yields NotReachable
 * whatever the check stored.
 */
#region

using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Threading;
using Fendavel.MSystemHlp;

using MVShared.MView.Helper;
using MVShared.Model;

#endregion

namespace DlgMisc
{
    public class DlgTProgressAAK 
    {
        AakHelper _aakHelper = new AakHelper();
        /// <summary>
        /// Written by the worker thread and read after the dialog closes. If IsAakAvailable throws,
        /// it keeps its previous value, initially AakCheckUnsuccessfullyDone.
        /// </summary>
        private AakHelper.AakAvailabilityResult _aakAvailabilityResult = AakHelper.AakAvailabilityResult.AakCheckUnsuccessfullyDone;

        public AakHelper.AakAvailabilityResult WaitShowDlgTProgressAAK(Window owner)
        {
            var dlg = new DlgTProgress();
            HelperWindow.SetWndOwnerSafe(dlg, owner);

            
            dlg.DialogText = "Ihr Router wird analysiert...";
            dlg.CancelAllowed = true;
            
            var aakinfo = new DlgTProgressSettings();
            aakinfo.StartIncValue = 0;
            aakinfo.EndIncValue = 100;

            // Subscribed only for the duration of this call and removed after the dialog returns.
            dlg.CancelClickedEvent.GenericEvent += CancelClickedEvent_GenericEvent;
            AakHelper.AakAvailabilityResult res = AakHelper.AakAvailabilityResult.AakCheckUnsuccessfullyDone;
            dlg.RunWorkerThread(aakinfo, DlgProgressWorkerThread);

            if (!dlg.Cancelled)
            {
                res = _aakAvailabilityResult;
            }
            else
            {
                res = AakHelper.AakAvailabilityResult.NotReachable;
            }
            dlg.CancelClickedEvent.GenericEvent -= CancelClickedEvent_GenericEvent;
            return res;
        }

        private void CancelClickedEvent_GenericEvent(EventArgs t)
        {
            if (_aakHelper != null)
            {
                _aakHelper.StopAakAvailabilityCheck();
            }
        }

        private void DlgProgressWorkerThread(object sender, DoWorkEventArgs e)
        {
            if (_aakHelper == null)
            {
                _aakHelper = new AakHelper();
            }

            var isAakCalledFromDlgThread = false;

            var maxTimeoutInSec = 10;
            // Passes false for the dialog-thread flag and a 10 second timeout.
            _aakAvailabilityResult = _aakHelper.IsAakAvailable(isAakCalledFromDlgThread, maxTimeoutInSec);

        }
    }
}
