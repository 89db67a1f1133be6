/*
 * Carries out the taskbar band's and tray menu's commands. Some only write a trace line, and the
 * statistics command traces every recorded session from the database. Shutdown is handed to the
 * model. The info and router-check commands open WPF dialogs only after a check that the runtime
 * is not Mono.
 */
using System;
using System.Runtime.CompilerServices;
using DlgMisc;
using Fendavel.CommonUtils;
using Fendavel.Deskband;
using Fendavel.Statistics.ConnectionsDatabase;
using MVShared.Model;

namespace TAHM
{
    /// <summary>
    /// The program's commands, as the taskbar band and the tray menu call them.
    /// </summary>
    public class Commands : IDeskbandCommands
    {
        #region Members

        private readonly ITrace _tracer;
        private readonly ITAHMAppModelMain _model;
        private readonly IStatisticsDatabase _database;

        #endregion

        #region Constructors

        private Commands(ITraceFactory tFactory, ITAHMAppModelMain model, IStatisticsDatabase database)
        {
            ParameterTester.TestObjectArgumentsOnNull(tFactory, model, database);
            _tracer = tFactory.GetDebugTracer("Commands::");
            _model = model;
            _database = database;
        }

        public static Commands Create(ITraceFactory tFactory, ITAHMAppModelMain model, IStatisticsDatabase database)
        {
            return new Commands(tFactory, model, database);
        }

        #endregion

        #region IDeskbandCommands

        public void OpenNM()
        {
            _tracer.Writeline("OpenNM: the main window is not part of this program");
        }

        /// <summary>
        /// Lists the recorded sessions of every connection kind.
        /// </summary>
        public void ShowStatistics()
        {
            // Each record's start and end are tick counts, turned into DateTime values only for
            // printing.
            _database.DoQuery(true, true, true, true, records =>
            {
                foreach (ConnectionRecord r in records)
                {
                    _tracer.Writeline("Session {0} ({1}/{2}) {3:G} - {4:G}: up {5} B, down {6} B", r.ConnectionName, r.WideConnectionType,
                        r.LocalConnectionType, new System.DateTime(r.StartTime), new System.DateTime(r.EndTime), r.UploadedVolumeInBytes, r.DownloadVolumeInBytes);
                }
            });
        }

        /// <summary>
        /// Checks the router's auto-configuration page behind a progress dialog.
        /// </summary>
        public void ShowErrorAssistant()
        {
            // Under Mono this only writes a trace line and opens no dialog.
            if (WindowsDialogs("ShowErrorAssistant"))
            {
                RunErrorAssistant();
            }
        }

        public void NewConnection()
        {
            _tracer.Writeline("NewConnection: the connection wizard is not part of this program");
        }

        public void ShowInfo()
        {
            if (WindowsDialogs("ShowInfo"))
            {
                ShowAbout();
            }
        }

        public void CloseNM()
        {
            // Uses exit code 0; the model ends the dispatcher loop through a queued call, so this
            // returns before the program stops.
            _model.ShutdownApp(0);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The dialogs are WPF windows, which Mono cannot show.
        /// </summary>
        private bool WindowsDialogs(string command)
        {
            // The Mono.Runtime type exists only under Mono, so a non-null lookup skips the dialog.
            if (Type.GetType("Mono.Runtime") != null)
            {
                _tracer.Writeline("{0}: its WPF dialog needs Windows", command);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Kept out of line so that the dialog type is resolved only when this method is compiled,
        /// which happens only after the Mono check has passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowAbout()
        {
            new DlgAbout().ShowDialog();
        }

        /// <summary>
        /// Kept out of line like ShowAbout; the dialog's result is written to the trace.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RunErrorAssistant()
        {
            _tracer.Writeline("Router check: {0}", new DlgTProgressAAK().WaitShowDlgTProgressAAK(null));
        }

        #endregion
    }
}
