/*
 * Runs the scheduler service inside the test process with its engine started, then feeds it
 * callbacks as the native engine would deliver them. StartedEngine is an xunit class fixture, so
 * every test in EngineEventsTests shares one started service, one data folder and one tuned
 * session. The tests cover dynamic URL updates, EPG events, UI recordings, unsupported channels
 * and a missing record folder. They check the results through the graph, the files written and the
 * service log.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using BaseEngine;
using BaseTypes;
using CPC.Engines.ProgEngine;
using CPC.Engines.Settings;
using CPC.Scheduler;
using EngineWrapper.ProgEngine;
using NetSchedulerService;
using Xunit;

namespace ProgNetService.Tests
{
	// The service started in this process (data folder from Installation.ini beside the exe), its engine on.
	public class StartedEngine : IDisposable
	{
		/// <summary>
		/// Unique data folder; Installation.ini points the service here through StoreType=Path.
		/// </summary>
		internal readonly string Data = Path.Combine(Path.GetTempPath(), "progsvc-" + Guid.NewGuid().ToString("N")) + "/";
		internal readonly ServiceSchedulerManager Service = new ServiceSchedulerManager();
		/// <summary>
		/// The service looks for Installation.ini beside its own assembly, so the fixture writes it
		/// there and deletes it in Dispose.
		/// </summary>
		readonly string m_Installation = Path.Combine(Path.GetDirectoryName(typeof(Service1).Assembly.Location), "Installation.ini");

		public StartedEngine()
		{
			Directory.CreateDirectory(Data + "Channels");
			File.WriteAllText(m_Installation, "[Main]\nStoreType=Path\nStorePath=" + Data + "\n");
			// RecordFormat=%title% makes a recording's file name equal to its EPG title, which the
			// EPG test relies on.
			File.WriteAllText(Data + "ProgTV.win.ini", "[AVManager_Record]\nRecordFormat=%title%\n");
			File.WriteAllText(Data + "Channels/ChannelList.txt", "1:11778:1001|Das Erste|DVBS|\n");
			// Start(false) must succeed before the engine can be switched on, and the first tune
			// opens a session that later Tune calls reuse.
			Assert.True(Service.Start(false));
			Assert.True(Service.ICommandPerformance_EngineControl(true));
			Tune(new SchedulerItem { m_Name = "open session" });
		}

		internal GraphID Tune(SchedulerItem item)
		{
			bool isError;
			// Every tune goes to the single channel in ChannelList.txt; isError must come back
			// false or the calling test fails.
			GraphID gr = Service.ICommandPerformance_SetChannel(item, DateTime.UtcNow, new SSetChannelParams { m_ChannelID = ChannelID.Parse("1:11778:1001") }, out isError);
			Assert.False(isError);
			return gr;
		}

		internal string Log { get { return File.ReadAllText(Data + "Logs/Service/Scheduler.log"); } }

		public void Dispose()
		{
			// Stop2 shuts the service down before its Installation.ini and data folder are
			// deleted.
			Service.Stop2();
			File.Delete(m_Installation);
			Directory.Delete(Data, true);
		}
	}

	public class EngineEventsTests : IClassFixture<StartedEngine>
	{
		readonly StartedEngine m_Engine;

		public EngineEventsTests(StartedEngine engine)
		{
			m_Engine = engine;
		}

		// The engine's strings come as native UTF-16.
		static T Native<T>(Func<IntPtr[], T> call, params string[] s)
		{
			// CallWithStrings turns each managed string into a native pointer, in the same order,
			// for the callback to pass on as p[0], p[1] and so on.
			return DirectEngineAPI.CallWithStrings(call, s);
		}

		[Fact]
		public void DynamicUrlRequestRetunesTheGraph()
		{
			GraphID gr = m_Engine.Tune(new SchedulerItem());
			string ch = "1:11778:5000|Extra|DVBS|http://127.0.0.1/live2";
			// The new channel line carries a URL, and the graph's channel must become exactly this
			// string within 5 seconds.
			Native(p => { DirectEngineApiBackApi.OnUpdateDynamicUrl(gr.m_ID, p[0]); return 0; }, ch);
			ServiceHost.WaitFor(() => EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi.OsWrapper.EnAPI_Graph_GetChannel(gr) == ch, 5);
		}

		[Fact]
		public void EpgEventFromTheEngineNamesTheRecording()
		{
			// Seconds since the Unix epoch in UTC; the event starts a minute ago and lasts an
			// hour, so it covers the recording made below.
			long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
			// The leading 1001 and 11778 match the tuned channel 1:11778:1001, so its current
			// program becomes "Quiz".
			Native(p => { DirectEngineApiBackApi.OnAddEpgEvent(1001, 11778, 1, 0, 0, 0, now - 60, 3600, p[0]); return 0; }, "Quiz");
			SchedulerItem item = new SchedulerItem();
			// With RecordFormat=%title% and a one-second clip, the recording must land in
			// Record/Quiz.ts.
			RecordProcessID id = m_Engine.Service.ICommandPerformance_StartRecord(item, null, new SRecordStartParams { m_GraphID = m_Engine.Tune(item), m_ClipDurationOr0 = 1 });
			Assert.NotNull(id);
			Assert.True(File.Exists(m_Engine.Data + "Record/Quiz.ts"));
		}

		[Fact]
		public void UiReceiverRecordingHoldsExactlyTheBytesSent()
		{
			string fname = m_Engine.Data + "Record/ui.ts";
			// a holds 300 bytes that run 0 to 255 and then wrap to 0 to 43 through the byte cast;
			// b begins with 0x47.
			byte[] a = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray(), b = { 0x47, 1, 2 };
			// Recorder 90 is opened with a file name and a MIME type; the later traffic and stop
			// calls use the same number.
			Assert.True(Native(p => DirectEngineApiBackApi.OnUiRecordStartStop(90, p[0], p[1]), fname, "video/mp2t"));
			foreach (byte[] data in new[] { a, b })
			{
				IntPtr p = Marshal.AllocHGlobal(data.Length);
				Marshal.Copy(data, 0, p, data.Length);
				// Each traffic call must report that it took every byte it was given, and the
				// buffer is freed only after the call returns.
				Assert.Equal(data.Length, DirectEngineApiBackApi.OnUiRecordTraffic(90, p, data.Length));
				Marshal.FreeHGlobal(p);
			}
			// Zero pointers in place of the name and type stop recorder 90, and after that the
			// file must hold a then b and nothing more.
			Assert.True(DirectEngineApiBackApi.OnUiRecordStartStop(90, IntPtr.Zero, IntPtr.Zero));
			Assert.Equal(a.Concat(b), File.ReadAllBytes(fname));
		}

		[Fact]
		public void UnsupportedChannelReachesTheServiceLog()
		{
			Native(p => { DirectEngineApiBackApi.OnNotSupportedChannel(p[0], p[1], 0, false); return 0; }, "http://127.0.0.1/x", "AC3");
			// The dialog is not available in the service, so the only trace the callback leaves is
			// this log line.
			Assert.Contains("Dlg_NotSupportErrorlayerForProgEngineManager not impl!", m_Engine.Log);
		}

		[Fact]
		public void MissingRecordFolderIsLoggedAndRecordsNothing()
		{
			// Record settings are static and shared by the fixture, so the folder is restored
			// after the attempt for later tests.
			string folder = EnginesSettings.Record.m_Folder;
			EnginesSettings.Record.m_Folder = m_Engine.Data + "missing";
			SchedulerItem item = new SchedulerItem();
			// A folder that does not exist makes StartRecord return null instead of a process id.
			Assert.Null(m_Engine.Service.ICommandPerformance_StartRecord(item, null, new SRecordStartParams { m_GraphID = m_Engine.Tune(item), m_ClipDurationOr0 = 1 }));
			EnginesSettings.Record.m_Folder = folder;
			Assert.Contains("Path for record not exists! " + m_Engine.Data + "missing", m_Engine.Log);
			// The service reports the missing folder but does not create it.
			Assert.False(Directory.Exists(m_Engine.Data + "missing"));
		}
	}
}
