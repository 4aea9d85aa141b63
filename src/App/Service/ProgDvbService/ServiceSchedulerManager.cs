/*
 * Runs the scheduler side of a background service and decides whether the service or a connected
 * UI client controls the tuner engine. Start sets up the platform, logging and the connection to
 * the UI, then StartScheduler launches SchedulerProcessor with this object as its
 * ICommandPerformance sink and starts one worker thread. RunThread loops in one of two modes
 * chosen by m_bControlOverUI. In service mode it reacts to take-control events and ticks the
 * scheduler and engine about once per second. In UI mode it only polls whether the client is still
 * there. Scheduler callbacks start the engine, tune channels and start recordings, and
 * _RecordSessionsManager tracks open sessions. Stop2 signals m_EvTerminate, joins the thread, then
 * shuts down the scheduler, the engine and the connection, in that order.
 */
using CPC;
using NoPCL;
using CPC.Scheduler;
using CPC.Engines.Settings;
using static CPC.Engines.Main;
using System;
using System.Linq;
using System.Threading;
using BaseEngine;
using BaseTypes;
using ChList;
using EPG;
using Tools;
using CommonWin32;
using ProgDVBPlatformDependedCode;
using CommonWin32.ProgService;



namespace NetSchedulerService
{
    class ServiceSchedulerManager : ICommandPerformance
    {
        /// <summary>
        /// A running engine is what makes a plain take-control request refused in RunThread, and
        /// what makes ControlToService skip restarting the scheduler.
        /// </summary>
        bool IsEngineStarted  { get { return _EngineAndProvidersManager.IsStarted; } }



        /// <summary>
        /// Set by Stop2 to end RunThread. Start resets it, because a set event would make the loop
        /// exit on its first check.
        /// </summary>
        ManualResetEvent m_EvTerminate = new ManualResetEvent(false);


        /// <summary>
        /// ServiceTools.Log also echoes to the console when this is true, and RunThread prints a
        /// progress dot once per second.
        /// </summary>
        public static bool m_bConsoleMode = false;
        /// <summary>
        /// Reassigned from the OS ini on every StartScheduler call.
        /// </summary>
        public static bool m_bDualTunerMode = false;


        /// <summary>
        /// Holds open record sessions. Its IsEmpty decides whether
        /// ICommandPerformance_EngineControl(false) really stops the engine.
        /// </summary>
        RecordSessionsManager _RecordSessionsManager = new RecordSessionsManager();

        /// <summary>
        /// Created in Start before StartScheduler, so the control-switch methods that use it only
        /// work after Start.
        /// </summary>
        NetServiceCommunication _ServiceCommunication;


        public EngineAndProvidersManager _EngineAndProvidersManager;

        internal ServiceSchedulerManager()
        {
            _EngineAndProvidersManager = new EngineAndProvidersManager();
        }

        /// <summary>
        /// Frees the tuner for the UI: the engine and scheduler are stopped first, then the flag
        /// moves RunThread into its UI branch, and the UI is told last.
        /// </summary>
        private void ControlToUI()
        {
            ServiceTools.Log("ControlToUI");
            _EngineAndProvidersManager.StopProgDvbEngine();
            SchedulerProcessor.Stop();
            m_bControlOverUI = true;
            _ServiceCommunication.Server_ControlToUI();
        }

        /// <summary>
        /// Because of short-circuit evaluation, StartScheduler runs only when the engine is not
        /// running. A failed restart is only logged, and control still returns to the service.
        /// </summary>
        private void ControlToService()
        {
            ServiceTools.Log("ControlToService");

            if ((IsEngineStarted == false)
                && (StartScheduler() == false))
            {
                ServiceTools.Log("Error in start scheduler");
            }

            m_bControlOverUI = false;
            _ServiceCommunication.Server_ControlToService();

        }

        /// <summary>
        /// Selects which branch RunThread takes on each pass; it is changed only by ControlToUI and
        /// ControlToService.
        /// </summary>
        private bool m_bControlOverUI = false;

        /// <summary>
        /// Returns false if the UI connection or the scheduler fails to start; the terminate event
        /// is reset only on full success.
        /// </summary>
        public bool Start(bool is_console)
        {
            m_bConsoleMode = is_console;

            // Platform init and CPC preinit come before any API.Owner folder call below.
            NoPCLImp.NoPLCImpementation.Init(null);

            CPC.Customization.GlobalCPC.CpcPlatform = CPC.Customization.ECpcPlatform.Win;

            EngineAndProvidersManager.PreinitCPC();


            // An empty file name means no single file is deleted. This call also creates the
            // Service log folder and rotates older logs; it yields "" if no log folder could be
            // created.
            PclFolder logPath = API.Owner.Folder_FromPath(ServiceTools.GetLogsDirectoryPathAndRemeveOld("")) ;
            bool bLogsEnabled = ServiceTools.IsLogsEnabled();
            SchedulerProcessor.InitLog(logPath, bLogsEnabled);
            StartupLog._mWR = new StartupLog(logPath, "Startups.log", bLogsEnabled);



            _ServiceCommunication = new NetServiceCommunication();
            // Connection setup gets the executable path and the scheduler log. Failure aborts
            // Start before the scheduler or thread exist.
            if (ProgSchedulerWrapper.Server_ConnectionInit(System.Reflection.Assembly.GetExecutingAssembly().Location
                            , SchedulerProcessor.g_Log) == true)
            {
                ServiceTools.Log("CComunication OK");
            }
            else
            {
                ServiceTools.Log("CComunication FAILED. Need admin rights?");
                return false;
            }



            // Also starts the worker thread on the first call.
            if (StartScheduler() == false)
                return false;


            m_EvTerminate.Reset();
            ServiceTools.Log("Prog Service mode  started");

            return true;
        }

       
        
        /// <summary>
        /// Rebuilds the scheduler parameters on every call. The chained assignment stores
        /// DualTunerEnabled in the static flag and in m_PipMode. Passing this makes the scheduler
        /// call back into the ICommandPerformance methods below.
        /// </summary>
        private bool StartScheduler()
        {
            SCreateInstanceParams2 param = new SCreateInstanceParams2()
            {
                m_Mode = ESchedulerMode.ProgService,
                m_PipMode = m_bDualTunerMode = ServiceTools.UI_OsIni.ReadBool("Options", "DualTunerEnabled", false),
                m_DataPath = API.Owner.Folder_FromPath(ServiceTools.GetApplicationDataPath()),
                m_pCommandPerformance = this
            };

            if (SchedulerProcessor.Start(param) == true)
            {
                ServiceTools.Log("StartScheduler OK");
            }
            else
            {
                ServiceTools.Log("StartScheduler Error!");
                return false;
            }

            // Only one worker thread is created. A later call from ControlToService, which runs on
            // that thread, reuses it.
            if (m_hThread == null)
            {
                try
                {
                    m_hThread = new Thread(RunThread);
                    m_hThread.Name = "SchedulerThread";
                    m_hThread.Start();
                }
                catch (Exception E)
                {
                    // A thread start failure is only logged; the method still returns true.
                    ServiceTools.Log("Start thread Error!: " + E.ToString());
                }
            }
            return true;
        }


        Thread m_hThread;

        /// <summary>
        /// Sets the event first so the loop can leave. It waits up to 10 s and carries on with
        /// shutdown even on timeout, and clears m_hThread so a later StartScheduler would create a
        /// new thread.
        /// </summary>
        internal void Stop2()
        {

            ServiceTools.Log("Stopping...");

            m_EvTerminate.Set();

            if (m_hThread != null)
            {
                if (m_hThread.IsAlive)
                {
                    if (m_hThread.Join(TimeSpan.FromSeconds(10)) != true)
                        ServiceTools.Log("Error! Stop wait too long.");
                }
                m_hThread = null;
            }

            SchedulerProcessor.Stop();

            _EngineAndProvidersManager.StopProgDvbEngine();

            ProgSchedulerWrapper.Server_ConnectionDone();

            ServiceTools.Log("Stoped");

        }


        /// <summary>
        /// Each pass first calls TryAsycList. When that returns true, the pass ends at once: no
        /// wait and no terminate check, and the next pass starts immediately.
        /// </summary>
        internal void RunThread()
        {
            // Timeout in milliseconds for both waits below, which bounds how fast termination and
            // client loss are noticed.
            var span_wait = 100;

            // Time of the last once-per-second tick.
            DateTime prev = DateTime.UtcNow;

            ServiceTools.Log("Begin RunThread");

            bool term = false;
            while (!term)
            {
                if (!ProgDVBPlatformDependedCode.NetServiceSync.TryAsycList())
                {
                    if (m_bControlOverUI)
                    { //Control over UI

                        {
                            // UI mode: waits up to 100 ms for termination. On timeout, a vanished
                            // client makes the service take control back.
                            if (m_EvTerminate.WaitOne(span_wait))
                            {
                                term = true;
                            }
                            else
                            {
                                if (_ServiceCommunication.Server_CheckClient() == false)
                                {
                                    ControlToService();
                                }
                            }
                        }
                    }
                    else
                    { //Control over Service

                        {
                            // Waits up to 100 ms for a control event while pumping window
                            // messages. Per the case comments, 0 is take control and 1 is force
                            // take control; anything else falls to default.
                            int Event = ProgSchedulerWrapper.Wait_TryControlEvent_ForceControlEvent_WinMsgCicle(span_wait);

                            // Zero timeout: this only polls, since the wait above already spent up
                            // to 100 ms.
                            if (m_EvTerminate.WaitOne(0))
                            {
                                term = true;
                            }
                            else
                            {
                                DateTime now = DateTime.UtcNow;
                                bool doState = false;
                                const double stateInterval = 1.0;
                                // For example, with prev at 10.00 s and passes at 10.95 s and
                                // 11.02 s, only the second sets doState and moves prev to about
                                // 11.02 s. Timer work therefore runs about once per second despite
                                // 100 ms waits.
                                if ((now - prev).TotalSeconds >= stateInterval)
                                {
                                    prev = DateTime.UtcNow;
                                    doState = true;
                                }

                                switch (Event)
                                {
                                    case 0: //wait_object_0: //Take control
                                        // A running engine means recording may be active, so the
                                        // request is refused: status is sent, the UI's request is
                                        // cancelled, and both timers tick without waiting for
                                        // doState.
                                        if (IsEngineStarted)
                                        {
                                            ServiceTools.Log("Try take control. But busy!\n");
                                            _RecordSessionsManager.SendStatusToUI();

                                            _ServiceCommunication.Server_CancelTakeControl();

                                            SchedulerProcessor.OnTimer();
                                            _EngineAndProvidersManager.OnTimer();
                                        }
                                        else
                                        {
                                            ServiceTools.Log("Try take control. ToUI\n");
                                            ControlToUI();
                                        }
                                        break;

                                    // Hands over even with the engine running; ControlToUI stops
                                    // it.
                                    case 1: //wait_object_1: //Force take control
                                        ServiceTools.Log("Force take control.");
                                        ControlToUI();
                                        break;

                                    default:
                                        

                                        if (m_bConsoleMode)
                                        {
                                            if (doState == true)
                                                Console.Write(".");
                                        }

                                        if (m_bControlOverUI == false)
                                        {
                                            if (doState == true)
                                            {
                                                SchedulerProcessor.OnTimer();
                                            }
                                            // Engine ticks and status updates need a started
                                            // engine, as well as the one-second mark.
                                            if (IsEngineStarted && doState == true)
                                            {
                                                _EngineAndProvidersManager.OnTimer();
                                                _RecordSessionsManager.SendStatusToUI();
                                            }
                                        }
                                        else //control over UI
                                        {
                                            if (_ServiceCommunication.Server_CheckClient() == false)
                                            {
                                                ControlToService();
                                            }
                                        }

                                        break;
                                }
                            }
                        }
                    }
                }
            }//while
            // The engine is stopped when the loop ends; Stop2 stops it again afterwards.
            _EngineAndProvidersManager.StopProgDvbEngine();
            ServiceTools.Log("End RunThread");
        }

        #region system command
        /// <summary>
        /// Maps the three power commands to SleepControl, passing true only for hibernate; any
        /// other command does nothing.
        /// </summary>
        internal static void DoSystemCommands(ESchedulerCommand cmd)
        {
            switch (cmd)
            {
                case ESchedulerCommand.Shut:
                    SleepControl.PowerOff(false);
                    break;
                case ESchedulerCommand.Sleep:
                    SleepControl.Sleep(false);
                    break;
                case ESchedulerCommand.Hibernate:
                    SleepControl.Sleep(true);
                    break;
                default:
                    break;
            }
        }
        #endregion system command


        #region ICommandPerformance Members

        public bool ICommandPerformance_Reminder(int ItemID, SReminderParams p)
        {
            return false;
        }

        public bool ICommandPerformance_DoCommand(int ItemID, ESchedulerCommand cmd, string param)
        {
            return false;
        }


        /// <summary>
        /// Searches the current engine's graph list linearly for a graph already tuned to chID,
        /// where CompareIDes returning 0 means a match. It returns an invalid ID if the list or its
        /// m_List is null, or if nothing matches.
        /// </summary>
        GraphID GetGraphByChannelID(ChannelID chID)
        {
            BaseEngine.GraphDescriptionList dl =
                Engines.Current.Engine_GetGraphDescriptionList();


            if (dl == null)
                return GraphID.Invalid();

            if (dl.m_List == null)
                return GraphID.Invalid();

            foreach (GraphDescription gd in dl.m_List)
            {
                if (gd.m_ChannelID.CompareIDes(chID) == 0)
                    return gd.m_GraphID;

            }



            return GraphID.Invalid();
        }



        /// <summary>
        /// isError starts true so the early return reports failure. An existing graph on the
        /// channel is reused; otherwise the current graph is retuned. A session opens only for a
        /// good graph ID.
        /// </summary>
        public GraphID ICommandPerformance_SetChannel(SchedulerItem item, DateTime utcStartTime, SSetChannelParams p, out bool isError)
        {
            isError = true;
            

            if (IsEngineStarted == false)
            {
                ServiceTools.Log("Error!! Set channel without start of Engine");
                return GraphID.Invalid();
            }



            var gChID = GetGraphByChannelID(p.m_ChannelID);

            if (gChID.IsInvalid)
            {
                ServiceTools.Log("Set channel");
                gChID = EngineAndProvidersManager.SetCurrentChannel(GraphID.Current(), p.m_ChannelID, ESetChildChannelMode.NoChildID);
            }
            else
            {
                ServiceTools.Log("Use old channel in place of Set channel");
            }

            if (gChID.IsGood)
            {
                _RecordSessionsManager.OpenSession
                    (
                        item
                        , utcStartTime
                        , ChannelList._m.FindChannel(p.m_ChannelID)
                        , gChID
                    );
            }

            isError = gChID.IsInvalid;
            return gChID;
        }

        /// <summary>
        /// res stays null if the graph ID is invalid, the record folder is missing, the graph is
        /// gone or it has no current channel. Every outcome is passed to the session manager, and a
        /// null result asks to stop the engine, which happens only if no session is open.
        /// </summary>
        public RecordProcessID ICommandPerformance_StartRecord(SchedulerItem item, ChannelID chID, SRecordStartParams p)
        {
            RecordProcessID res = null;

            if (p.m_GraphID.IsInvalid)
            {
                ServiceTools.Log("StartRecord Error! Invalid graph!");
            }
            else if (GetRecordDirectory()!=null)
            {
                var g = CPC.Engines.Main.Engines.Current.GetGraph(p.m_GraphID);
                if (g != null)
                {
                    var ch = g.GetCurrentChannel();

                    string fileName = p.m_FileName;
                    // With no name given, one is built from the configured format, the channel and
                    // the EPG event at the current UTC time. The EPG is loaded first if it holds
                    // no events. The name itself uses local time.
                    if (string.IsNullOrEmpty(fileName))
                    {
                        RecordFileNameGenerator.EpgParams epgItem = null;
                        if (ch != null)
                        {

                            if (EpgInstance.MainStorage.GetTotalEventsCount() == 0)
                            {
                                EpgInstance.MainStorage.InitAndLoad(ChannelList.GetDefaultChannelsPath2(ServiceTools.GetApplicationDataPathFolder()));
                            }
                            epgItem = EpgInstance.GetEpgItemForRecord(ch.m_ID, DateTime.UtcNow);

                        }
                        fileName = RecordFileNameGenerator._m.Make(ServiceTools.GetRecordFileNameFormat(), ch, epgItem, DateTime.Now);
                    }
                    if (ch != null)
                    {
                        var recordError = ERecordResult.RecordError;
                        // recordError enters as RecordError. fileName is replaced by the name the
                        // engine actually used, which the log lines below print.
                        res = g.StartRecord(fileName, out fileName, ref recordError, false, 
                                          RecordSettings.m_AndroidMediaStoreMode, p.m_ClipDurationOr0, (int)p.m_FinishAction);
                        if (res == null)
                        {
                            ServiceTools.Log("Start record error! (in engine): " + fileName);
                        }
                        else
                        {
                            ServiceTools.Log("Start record: " + fileName);
                        }

                    }
                }
                else
                {
                    ServiceTools.Log("Error! channel not opened!");
                }
            }


            _RecordSessionsManager.OnAfterStartRecord(item, res);

            if (res == null)
            {
                ICommandPerformance_EngineControl(false);
            }

            return res;
        }

        /// <summary>
        /// Returns the configured record folder, or null after logging when it does not exist on
        /// disk.
        /// </summary>
        public static string GetRecordDirectory()
        {
            var recordDir = EnginesSettings.Record.m_Folder;
            if (System.IO.Directory.Exists(recordDir) == false)
            {
                ServiceTools.Log("Path for record not exists! " + recordDir);
                return null;
            }

            return recordDir;
        }

        public void ICommandPerformance_OnError(int ItemID, EErrors err)
        {

        }

        /// <summary>
        /// On start, launches the engine if needed and stops it again on failure to clear any
        /// partial start; an already running engine only reloads its settings from the ini files.
        /// On stop, the engine keeps running while sessions are open. Returns false only when a
        /// start fails.
        /// </summary>
        public bool ICommandPerformance_EngineControl(bool start)
        {
            if (start)
            {
                ServiceTools.Log("Start engine ------");
                if (IsEngineStarted == false)
                {
                    if (_EngineAndProvidersManager.StartProgDvbEngine(_RecordSessionsManager) == false)
                    {
                        _EngineAndProvidersManager.StopProgDvbEngine();
                        return false;
                    }
                }
                else
                {
                    EnginesSettings.Load2(ServiceTools.UI_OsIni, ServiceTools.UI_CommonIni, "");
                }
            }
            else
            {
                if (_RecordSessionsManager.IsEmpty)
                {
                    ServiceTools.Log("Stop engine ------");
                    _EngineAndProvidersManager.StopProgDvbEngine();
                }
            }
            return true;
        }

        public bool AddMsSchedulerJob(SchedulerItem item)
        {

            return true;
        }

        public bool DeleteMsSchedulerJob(SchedulerItem item)
        {
            return true;
        }


        public void ResetAllProgSchedulerItems()
        {

        }
        #endregion


    }
}
