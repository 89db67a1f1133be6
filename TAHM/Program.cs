/*
 * Builds the program's parts in order: the configuration, which counts this start, then the model,
 * the statistics database and its adaptor, the rate source, the commands, the deskband, the tray
 * icon and the notifications. A handler on WAN connection changes switches the online state and
 * updates the icon, notifications and deskband. The connection information service starts after
 * everything is wired. Dispatcher.Run then blocks until the dispatcher shuts down. Afterwards the
 * parts are stopped and disposed, and the model's exit code is returned.
 */
using System;
using System.Windows.Threading;
using Fendavel.CommonUtils;
using Fendavel.Deskband;
using Fendavel.DeskbandUtilities;
using Fendavel.MInfraIS2.Info;
using Fendavel.Statistics.ConnectionsDatabase;
using Fendavel.Transferrate;
using MInfraISService;
using MWindowsFormsHlp.Systray;
using NotificationSystem;
using MVShared.Model;
using TAHM.Model;
using TAHMNS.Adaptor;

namespace TAHM
{
    /// <summary>
    /// The program's start: creates the parts, joins them and runs the dispatcher loop of this thread until
    /// the model's ShutdownApp ends it.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Runs the thread in a single-threaded apartment, the thread that also runs the dispatcher
        /// loop and owns the tray icon.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            // Needs exactly one argument, the connection file path that is handed to the service;
            // any other count ends with exit code 2.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: TAHM.exe CONNECTION-FILE");
                return 2;
            }

            // Calls string.Format only when arguments are present, so a message that contains
            // braces but has no arguments is printed as it is.
            ITraceFactory tFactory = TraceFactory.Create((message, arguments) =>
                Console.WriteLine(arguments == null || arguments.Length == 0 ? message : string.Format(message, arguments)));
            ITrace tracer = tFactory.GetDebugTracer("Program::");

            // Created first so the stored start count already includes this start when it is
            // logged and when the push info is queried.
            IConfiguration configuration = TAHMConfiguration.Create();
            TAHMAppModel model = TAHMAppModel.Create(tFactory);

            ISystem system = TAHMStatisticsSystemAdaptor.Create(configuration);
            IStatisticsDatabase database = DatabaseManager.Create(tFactory, system.GetUserName(), system, ConnectionTable.Create(tFactory));
            TAHMStatisticsAdaptor statistics = TAHMStatisticsAdaptor.Create(tFactory, database, ConnectionFactory.Create(tFactory, model), model);

            InformationSource rates = InformationSource.GetInstance(tFactory);
            // Forwards each connection switch that the database reports to the rate source.
            database.ConnectionChanged += (s, e) => rates.ConnectionChanged(e.NewConnection);

            Commands commands = Commands.Create(tFactory, model, database);
            DeskbandManager deskband = DeskbandManager.Create(tFactory, new DeskbandUtilitiesShell(), commands, rates);
            deskband.LoadDeskband();

            ELBERENNotifyIcon tray = new ELBERENNotifyIcon();
            tray.ContextMenuOpenClicked += (s, e) => commands.OpenNM();
            tray.MouseLeftDoubleClick += (s, e) => commands.OpenNM();
            tray.ContextMenuSettingsClicked += (s, e) => tracer.Writeline("Settings: the settings window is not part of this program");
            tray.ContextMenuStartWizAccClicked += (s, e) => commands.ShowErrorAssistant();
            tray.ContextMenuNewConnectionClicked += (s, e) => commands.NewConnection();
            tray.ContextMenuAboutBoxClicked += (s, e) => commands.ShowInfo();
            tray.ContextMenuExitClicked += (s, e) => commands.CloseNM();
            tray.InitializeContextMenu();

            INotificationQueueManager notifications = NotificationQueueManager.Create();
            Balloons.Create(tFactory, tray, notifications);
            // The generator asks PushinfoData about the system state when it matches
            // notifications.
            notifications.StartPushNotificationGenerator(PushinfoData.Create(configuration, model), true);

            // Null until the first WAN event, so that first event always counts as a change,
            // whether it reports online or offline.
            bool? online = null;
            model.GetMInfraISClientInfoCBImpl().InfoCMIOB_Connection_Changed += (s, e) =>
            {
                // Every connection event reaches the statistics, before the WAN and change filter
                // below.
                statistics.NewConnectionSignalled(e.Data);
                bool available = model.IsINetAvailable() == true;
                // Continues only for WAN events that change availability; with online already true
                // and available true, it returns.
                if (e.Data.eConnectionType != ConnectionType.BDA_TYPE_WAN || online == available)
                {
                    return;
                }
                online = available;
                notifications.SignalINetAvailabilityChange(online == true);
                if (online == true)
                {
                    tray.ShowAmpelGruenIcon();
                    // Only going online queues a notification; going offline resets the rates and
                    // shows the red icon instead.
                    notifications.EnqueueNotification(new OnlineNotification { HeaderString = "Online", InfoString = "Die Internetverbindung steht." });
                }
                else
                {
                    rates.NoConnection();
                    tray.ShowAmpelRedIcon();
                }
                deskband.SignalStatus(online == true ? NMStati.Online : NMStati.Offline);
            };

            tracer.Writeline("Start number {0}, statistics in {1}", configuration.NumberOfNetzmanagerStarts, system.GetDataBasePath());
            // Started after the handler above is attached, so the handler sees the service's first
            // connection events.
            ConnectionInformationService service = ConnectionInformationService.Start(args[0], model.GetMInfraISClientInfoMain(), model.GetMInfraISClientInfoCBImpl());

            // Blocks this thread until the dispatcher shuts down.
            Dispatcher.Run();

            // The service is stopped before the parts its events reach are disposed.
            service.Stop();
            notifications.StopPushNotificationGenerator();
            NotificationQueueManager.Destroy();
            deskband.Dispose();
            tray.Dispose();
            database.Dispose();
            // Keeps the statistics adaptor reachable until this point, as no earlier statement in
            // Main reads the local afterwards.
            GC.KeepAlive(statistics);
            tracer.Writeline("Ended with exit code {0}", model.ExitCode);
            return model.ExitCode;
        }
    }
}
