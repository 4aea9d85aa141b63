/*
 * Starts and stops the engine and provider stack inside the service, and reacts to engine events.
 * StartProgDvbEngine stores itself and the session manager in statics, then runs
 * EnginePreinitialization and Start. Start creates the platform API, loads settings and
 * localization, starts the engine, providers and devices, and subscribes three handlers.
 * StopProgDvbEngine unsubscribes those same handlers and unloads the channel list and EPG.
 * Finished recordings are reported to the session manager and scheduler, and may close the graph
 * or run a shutdown-style system command. SetCurrentChannel resolves a channel's providers and URL
 * before asking the current engine to switch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using BaseEngine;
using BaseTypes;
using ChList;
using CommonWin32;
using CPC.Customization;
using CPC.Engines;
using CPC.Engines.MultiChannel;
using CPC.Engines.ProgEngine;
using CPC.Engines.Settings;
using CPC.Scheduler;
using Providers;
using ProvidersEngine;
using Tools;
using NoPCLImp;
using NoPCL;
using ProgDVBPlatformDependedCode;

namespace NetSchedulerService
{
	class EngineAndProvidersManager
	{
		#region internal API

		#region inherited

        /// <summary>
        /// Owner callbacks registered by PreinitCPC through CpcApi2.Init. Both limit checks return
        /// true. Error and message texts go to the service log, several calls only print a console
        /// note, and the rest do nothing.
        /// </summary>
        private class CDCPCOwner : CPC.CpcApi2.ICpcOwnerApi
        {
            public bool CheckAndShowLimitMessage()
            {
                return true;
            }
            public bool CheckAndShowLimitMessage(bool dvb)
            {
                return true;
            }
            public void Dlg_OnRecordErrorMessag(ERecordResult rr, string fname)
            {
                System.Console.WriteLine("Dlg_OnRecordErrorMessag not impl!");
            }
            public void Dlg_SpeedResult(int frames, int durationMS, int scale100ms)
            {
                System.Console.WriteLine("Dlg_SpeedResult not impl!");
            }
            public void Dlg_ErrorText(string error)
            {
                ServiceTools.Log("ErrorMessageBox: " + error);
            }
            public void Dlg_MessageBox(string caption, string text, NoPCL.SimpleEventHandler ev)
            {
                ServiceTools.Log("MessageBox: " + caption + "\r\n" + text);
            }
            public void Dlg_NotSupportError(bool ac3, string typeOrNull)
            {
                ServiceTools.Log("Dlg_NotSupportErrorlayerForProgEngineManager not impl!");
            }
            public void Dlg_OnReminder(SReminderParams p)
            {
                System.Console.WriteLine("Dlg_OnReminder not impl!");
            }
            public void Dlg_OnNewNetworkChannel(Channel channel)
            {
                System.Console.WriteLine("Dlg_OnNewNetworkChannel not impl!");
            }
            public bool GetUIChListStateIsAllChannels()
            {
                System.Console.WriteLine("GetUIChListStateIsAllChannels not impl!");
                return false;
            }
            public ChList.Node FindNodeInTrees(Channel ch)
            {             
                System.Console.WriteLine("FindNodeInTrees not impl!");
                return null;
            }
            public void SendRemoteControlKey(string key)
            {
                System.Console.WriteLine("SendRemoteControlKey not impl!");
            }
            public void OnFinishFilePlayback(GraphID graphID)
            {
            }
            public void ErrorBeep()
            {
            }
            public void Dlg_OnClipDownload(string url)
            {
            }
            public void AddCustomMetaProviders(System.Collections.Generic.List<MetaProvider> list)
            {
            }
            public void GetForcedDevices(System.Collections.Generic.List<BaseTypes.DeviceIDWT> forceEnabledList)
            {
            }
            public void DoScanProviders(List<Provider> providers)
            {
            }
            public void ShowOptionsAfterError(CPC.CpcApi2.EOptionsPages page)
            {
            }
            public void Dlg_PopupNewVersionNotificator2_Do(ExchangeHub.AppUpdate.VersionParams vp)
            {
            }
        }
		#endregion

		#region fields

		/// <summary>
		/// Set by StartProgDvbEngine and reset to null by StopProgDvbEngine; no code in this class
		/// reads it.
		/// </summary>
		static EngineAndProvidersManager g_EngineAndProvidersManager = null;
		#endregion

		#region properties
        public bool IsStarted { get { return _bIsStarted; } }

        /// <summary>
        /// Static, and replaced on every start. FromEngine_Record_UpdateStatus uses it to drop
        /// finished sessions.
        /// </summary>
        static RecordSessionsManager _RecordSessionsManager;
        /// <summary>
        /// Set to true only after every step of Start has run. It gates StopProgDvbEngine and the
        /// tuner polling in OnTimer.
        /// </summary>
        bool _bIsStarted;
		#endregion


		#region methods

		internal bool StartProgDvbEngine(RecordSessionsManager gm)
		{
			ServiceTools.Log("Starting Engine");
			g_EngineAndProvidersManager = this;
			_RecordSessionsManager = gm;

			// The preinitialization result is not checked; Start runs whatever it returns.
			this.EnginePreinitialization();
		
            bool ret = this.Start();
			if (ret == true)
			{
				// GetTotalMemory gives bytes, and the right shift by 10 gives kilobytes, so
				// 5,242,880 bytes is logged as 5120 Kb.
				int netMemory = (int)(System.GC.GetTotalMemory(false) >> 10);
				ServiceTools.Log(String.Format("Started. {0} Kb net", netMemory));
			}

			return ret;
		}

		internal bool StopProgDvbEngine()
		{
			// A stop without a successful start, or a second stop, only returns true.
			if (!_bIsStarted)
				return true;
			ServiceTools.Log("StopProgDvbEngine");
			// The flag is cleared before teardown, so OnTimer stops polling even if a later step
			// throws.
			_bIsStarted = false;
			// An exception skips the remaining teardown steps. It is logged, and the method still
			// returns true.
			try
			{
				StaticEngine.Stop();
				ProvidersEngineInterface.Done();
                // These remove the same delegates that Start added, so the back API and engine
                // events no longer call into this instance.
                EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi._BackApi.UpdateDynamicUrl_RemoveEvent(OnUpdateDynamicUrlProc);
				EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi._BackApi.RequestDownloadClipInPlaceOfRecord_RemoveEvent(OnRequestDownloadClipInPlaceOfRecord);
				StaticEngineEvents.UpdateRecordState -= FromEngine_Record_UpdateStatus;
				ChannelList._m.Unload();
                EPG.EpgInstance.MainStorage.Unload();
				g_EngineAndProvidersManager = null;
				NetServiceSync.Clear();
				System.GC.Collect();
			}
			catch (Exception exc)
			{
				ServiceTools.Log("Stop engine crash:  " + exc.ToString());
			}
			{
				// Runs after the try block, so the memory line is logged whether teardown
				// succeeded or not.
				int netMemory = (int)(System.GC.GetTotalMemory(false) >> 10);
				ServiceTools.Log(String.Format("Stoped. {0} Kb net", netMemory));
			}
			return true;
		}

		internal	void OnTimer()
		{
			// Polls tuner state with an empty DeviceID on each tick, only while started. The
			// result is discarded.
			if (_bIsStarted)
				StaticDevice.GetTunerState(BaseTypes.DeviceID.Empty);
		}
		#endregion

		#region implementation
		/// <summary>
		/// The common ini file and the Windows-specific ini file both sit in the application data
		/// folder. They are passed as OS file first, then common file.
		/// </summary>
		static string GetConfigCommonName()
		{
			return Path.Combine(ServiceTools.GetApplicationDataPath(), "ProgTV.ini");
		}
		static string GetConfigOsName()
		{
			return Path.Combine(ServiceTools.GetApplicationDataPath(), "ProgTV.win.ini");
		}

		/// <summary>
		/// Static setup: runs platform preinit, turns on native logging if the platform API already
		/// exists, registers CDCPCOwner, and loads engine options from the two ini files.
		/// </summary>
		public static void PreinitCPC()
		{
			Win32PlatformDependedCode.Win32PlatformDependedCodeManager.PreInit();
            // The platform API is created only by EnginePreinitialization or Start, so it can
            // still be null here. Logging is passed as 1 or 0 from ServiceTools.IsLogsEnabled.
            if (EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi != null)
                EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi.OsWrapper.EnAPI_EnableLog(ServiceTools.GetLogsDirectoryPathAndRemeveOld(""), ServiceTools.IsLogsEnabled() ? 1 : 0);
            CPC.CpcApi2.Init(new CDCPCOwner());

			CpcEnginesOptions.LoadSettingsIfFirstTime(
				new Tools.NetIniFile(new PclFileImp(GetConfigOsName()), false, null),
				new Tools.NetIniFile(new PclFileImp(GetConfigCommonName()), false, null)
                );							
		}
		/// <summary>
		/// Sets the engine mode mask, creates the platform API over DirectEngineAPI, and preloads
		/// FFmpeg from the application folder. It then returns the result of PreinitIfNeed with the
		/// config path and log mode.
		/// </summary>
		private bool EnginePreinitialization()
		{
			Win32PlatformDependedCode.Win32PlatformDependedCodeManager.PreInit();
			ServiceTools.Log("EnginePreinitialization");
			CpcEnginesCustomManager.EngineModeMask = EEngineCustomMode.DVB | EEngineCustomMode.CAN_SWITCH_AUDIO_ONLY_WITHOUT_VIDEO_CHANGE
				| EEngineCustomMode.WMV_DVB_MUSIC_SPLITTER;

			EngineInitParams param = new EngineInitParams();
			param.configPath = ServiceTools.GetApplicationDataPath();


			EngineBackApiOwner dest_owner = new DirectEngineApiBackApiOwner();
			NoPCL.PclFolder logsFolder = Tools.MyFolders.GetLogsPath();
			EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi = new EnginePlatformApiCPCImp(
				new EngineWrapper.ProgEngine.DirectEngineAPI(dest_owner, logsFolder == null ? "" : logsFolder.GetPath(),
					  CPC.Engines.Settings.CpcEnginesOptions.LogEnabled));
			WinApiWrapper.PreloadFFmpeg(Tools.MyFolders.GetApplicationPath().GetPath());
			string err = "";
			bool ret = EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi.PreinitIfNeed(param, ServiceTools.GetLogsDirectoryPathAndRemeveOld(""),
							ServiceTools.IsLogsEnabled() ? ELogMode.ENABLED : ELogMode.DISABLED, ref err);
			ServiceTools.Log("EnginePreinitialization result=" + ret.ToString());
			return ret;
		}


		/// <summary>
		/// Brings the service stack up in a fixed sequence. Settings and localization come first,
		/// then the multi-channel manager, then the engine, then providers, then devices and event
		/// handlers. Provider startup settings, engine settings and the ProgEngine playback way
		/// follow, and codecs are applied last. It returns true in every case where it does not
		/// throw.
		/// </summary>
		private bool Start()
		{
			ServiceTools.Log("Strating");
			ExchangeHub.AppUpdate.HistoryDownloaderTask.SetLocalization(System.Threading.Thread.CurrentThread.CurrentUICulture.Parent.Name);
			GlobalCPC.IsWinCodecsMode = true;
			EngineBackApiOwner dest_owner = new DirectEngineApiBackApiOwner();
			NoPCL.PclFolder logsFolder = Tools.MyFolders.GetLogsPath();
			// Replaces the platform API instance that EnginePreinitialization created with a new
			// one.
			EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi = new EnginePlatformApiCPCImp(
				new EngineWrapper.ProgEngine.DirectEngineAPI(dest_owner, logsFolder == null ? "" : logsFolder.GetPath(),
					  CPC.Engines.Settings.CpcEnginesOptions.LogEnabled));

			CpcEnginesOptions.LoadSettingsIfFirstTime(ServiceTools.UI_OsIni, ServiceTools.UI_CommonIni);

            string countryCode = NetServiceLocalization.Win32GetLocalRegion();
            string locale = System.Threading.Thread.CurrentThread.CurrentUICulture.Parent.EnglishName;
            CPC.Loc.InitWithoutUIC(countryCode, locale);

			// The global must be assigned before InitEvents, which is called through that same
			// global.
			CPC.Engines.MultiChannel.MultiChannelManagerBase.g_MultiChannelManagerBase = new ServiceMultiChannelManager();
			MultiChannelManagerBase.g_MultiChannelManagerBase.InitEvents();

			StaticEngine.Start();
			ServiceTools.Log("after start");
			this.ProvidersEngine();			
			
			TvSourcesManager._m.StartDevicesAndUpdateTuners(null);
			EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi._BackApi.UpdateDynamicUrl_AddEvent(OnUpdateDynamicUrlProc);
			EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi._BackApi.RequestDownloadClipInPlaceOfRecord_AddEvent(OnRequestDownloadClipInPlaceOfRecord);
			StaticEngineEvents.UpdateRecordState += FromEngine_Record_UpdateStatus;
			TvSourcesManager._m.StartupInitSettingsAndUpdateProvidersIfNeed_FromStartApplication(new MyDialogOwner());
			ProvidersEngineInterface.AfterInitOfUI();
			CPC.Engines.Settings.EnginesSettings.Load2(ServiceTools.UI_OsIni, ServiceTools.UI_CommonIni, "");
			Main.CreatePlaybackWayEngineIfNeedHelper(CPC.Engines.EPlaybackEngineType.ENGINE_TYPE_PROGENGINE, false);
			ProgDvbEngineSettings.ApplySettingsAndCodecs();

			// Set only here, at the end. An exception from any earlier step leaves it false and
			// reaches StartProgDvbEngine's caller.
			_bIsStarted = true;

			ServiceTools.Log("Started");
			return true;
		}

		/// <summary>
		/// Builds InitParameters with the service channel list, the UI-less dialogs and folders
		/// from ServiceTools. It then initializes the provider engine and starts the ExchangeHub
		/// task manager.
		/// </summary>
		private void ProvidersEngine()
		{
			GlobalCPC.ApplicationName = "ProgScheduler";
			InitParameters para = new InitParameters();
            para.ChannelList = new ChannelListService();
            para.DialogsApi = new CServiceDialogsInterface();
			PEMain.st.g_bCommandLinePresent = true;
			para.m_HistoryFileUri = "http://updates.example/history.txt";
			para.LogsPath = NoPCL.API.Owner.Folder_FromPath(ServiceTools.GetLogsDirectoryPathAndRemeveOld(""));
			para.ApplicationDataPath = NoPCL.API.Owner.Folder_FromPath(ServiceTools.GetApplicationDataPath());
            para.ApplicationRootPath = NoPCL.API.Owner.Folder_FromPath(ServiceTools.GetMyRootPath());
			para.ApplicationVersion = "1.0";
			para.bIsProVersion = true;
			para.LastVersionOnSiteCfgPrefix = "service";
			
			ProvidersEngineInterface.Init(para, null, "");

            ExchangeHub.TaskManager._m.Start(new ExchangeHub.TaskManagerStartParams());
		}

		#endregion


		#region private implementation

        /// <summary>
        /// Reacts only to COMPLITED and ERROR. Both remove the session and notify the scheduler.
        /// Only COMPLITED can close the graph, and then only when no recording remains on it.
        /// Example: if two recordings share a graph and one completes, IsAnyRecordingInGraph is not
        /// null, so the graph stays open.
        /// </summary>
        void FromEngine_Record_UpdateStatus(RecordProcessID id, ERecordUpdateType updateType, string fname, ESchedulerCommand finishComand)
        {
            if (updateType == ERecordUpdateType.COMPLITED || updateType == ERecordUpdateType.ERROR)
            {
                ServiceTools.Log("CGraphManager::FromEngine_Record_UpdateStatus- Complited");

                _RecordSessionsManager.OnAfterStopRecord(id);
                SchedulerProcessor.AfterStopRecord(id, null);                

                if (updateType == ERecordUpdateType.COMPLITED)
                {
                    Graph graph = CPC.Engines.Main.GetGraph(id.GetGraphID());
                    if (graph != null)
                    {
                        if (graph.IsAnyRecordingInGraph() == null)
                        {
                            graph.Close();
                            // The system command runs only when no recording remains anywhere and
                            // the finish command is SHUTDOWN, HIBERNATE or STANDBY.
                            if (!RecordProcessID.IsAnyRecording() && (finishComand == ESchedulerCommand.SHUTDOWN || finishComand == ESchedulerCommand.HIBERNATE || finishComand == ESchedulerCommand.STANDBY))
                            {
                                ServiceSchedulerManager.DoSystemCommands(finishComand);
                            }
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Subscribed in Start and removed in StopProgDvbEngine; it does nothing.
		/// </summary>
		private void OnRequestDownloadClipInPlaceOfRecord(BaseEngine.GraphID gr, bool closeGraph)
		{
		}


		/// <summary>
		/// Finds the provider by the channel's device ID and logs and returns if there is none. It
		/// prefers the channel list entry, otherwise converting ch2. If the provider reports a URL
		/// update, the channel is set again on the same graph in STREAM_CHANNEL_CHANGE_BY_QUALITY
		/// mode.
		/// </summary>
		private void OnUpdateDynamicUrlProc(BaseEngine.GraphID graphID, Channel0 ch2)
		{
			Provider provider = ProvidersManager._m.FindProviderForDeviceID(ch2.m_ID.m_DevID);
			if (provider == null)
			{
				ServiceTools.Log("OnUpdateDynamicUrl Error! No provider!");
				return;
			}

			Channel ch = ChannelList._m.FindChannel(ch2.m_ID);
			if (ch == null)
				ch = ch2.ToNormalChannel();

			List<ProviderParams> p = TvSourcesManager._m.FindSameDiseqTreeItems(provider, ch.m_ID);
			// Taken once, so the URL request and the new channel parameters use the same UTC time.
			DateTime utcTime = ChannelTime.GetTimeForOtt();
			if (provider.UpdateDynamicUrlBeforeOpenChannel(
				new Providers.OTTBase.GetUrlBaseParams(graphID, ch, ch, utcTime, EPlayerWay.PLAYBACK),
				new CPC.Engines.GetUrlBaseCommandResultImpl(),
                true
				))
			{
				BaseEngineSetChannelParams para = new BaseEngineSetChannelParams(ESetChildChannelMode.STREAM_CHANNEL_CHANGE_BY_QUALITY);
				para.GraphID = graphID;
				para.Channel = ch;
				para.ProviderParams = p;
				para.UtcStartTime = utcTime;
				Main.Engines.Current.Engine_SetChannel(para);
			}
		}



		/// <summary>
		/// Looks the channel up in the channel list and finds its provider and matching tree items.
		/// The provider is asked to update the URL on an unpacked copy of the channel, and only if
		/// it agrees is the current engine told to switch.
		/// </summary>
		internal static BaseEngine.GraphID SetCurrentChannel(BaseEngine.GraphID graphID, BaseTypes.ChannelID channelID, ESetChildChannelMode mode)
		{
			Channel ch = ChannelList._m.FindChannel(channelID);
			List<ProviderParams> p = new List<ProviderParams>();
			Provider provider = null;
			if (ch != null)
			{
				provider = TvSourcesManager._m.FlexyFindProviderForChannelID(ch.m_ID, ch.m_TunerType, Providers.TvSourceItem.EObjectFindMode.OBJECT_MODE_ALL);
				p = TvSourcesManager._m.FindSameDiseqTreeItems(provider, ch.m_ID);
				// The log counts a null provider list as 0.
				ServiceTools.Log(String.Format("Set channel {0}. {1} prividers", ch.m_Caption, p == null ? 0 : p.Count));
			}
			else
			{
				ServiceTools.Log("Channel not found!");
			}
			Channel chWithurlSettings = Tools.PackedUrlInfo.CopyOfChannelWithUnpackedUrl2(ch, p);
			{
				// Compared with OnUpdateDynamicUrlProc, this call passes DateTime.MinValue and
				// false. The unpacked copy goes first and the list channel second.
				if (provider != null && provider.UpdateDynamicUrlBeforeOpenChannel(
					new Providers.OTTBase.GetUrlBaseParams(graphID, chWithurlSettings, ch, DateTime.MinValue, EPlayerWay.PLAYBACK),
					new CPC.Engines.GetUrlBaseCommandResultImpl(),
                    false
					))
				{
					BaseEngineSetChannelParams para = new BaseEngineSetChannelParams(mode);
					para.GraphID = graphID;
					para.Channel = chWithurlSettings;
					para.ProviderParams = p;
					// The engine returns the graph that plays the channel, which is what the
					// caller receives.
					GraphID newGraphID = CPC.Engines.Main.Engines.Current.Engine_SetChannel(para);
					ChannelTime.OnChangeChannel(DateTime.MinValue, ch);
					return newGraphID;
				}
			}
			// Reached when the channel or provider is not found, or when the provider does not
			// update the URL.
			return GraphID.Invalid();
		}

		#endregion

		#endregion
	}
}
