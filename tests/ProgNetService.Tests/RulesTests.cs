/*
 * Checks the service's rules in process with no engine: how the INI reader parses a file, how a
 * record file name is built and how SchedulerProcessor handles a schedule. Performance and OsJobs
 * take the place of the recording program and the operating system scheduler and log what the
 * scheduler asks of them. Start writes a schedule file into a fresh folder, installs a new OsJobs
 * as the global platform API and starts the scheduler. The tests then drive it with OnTimer and
 * AfterStopRecord and read the states it writes back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BaseEngine;
using BaseTypes;
using CPC.PlatformDepended;
using CPC.Scheduler;
using NoPCLImp;
using Tools;
using Xunit;

namespace ProgNetService.Tests
{
	public class RulesTests
	{
		[Fact]
		public void IniFileReadsSectionsAndKeysWithoutCaseAndFallsBackToDefaults()
		{
			string f = Path.GetTempFileName();
			File.WriteAllText(f, "; comment\n[Options]\n LogLevel = 2 \nDualTunerEnabled=1\n[AVManager_Record]\nRecordFormat=%title%\nbroken line\n");
			// The reader is expected to skip the comment and the line without an equals sign, trim
			// spaces around keys and values, and match section and key names regardless of case.
			NetIniFile ini = new NetIniFile(new PclFileImp(f), true);
			Assert.Equal(2, ini.ReadInt("options", "LOGLEVEL", 1));
			Assert.True(ini.ReadBool("Options", "DualTunerEnabled", false));
			Assert.Equal("%title%", ini.ReadString("AVManager_Record", "RecordFormat", "x"));
			Assert.Equal("x", ini.ReadString("Options", "RecordFormat", "x"));
			// A file that does not exist yields the default value.
			Assert.Equal(7, new NetIniFile(new PclFileImp(f + ".none"), false).ReadInt("Options", "LogLevel", 7));
			File.Delete(f);
		}

		[Fact]
		public void RecordNameTakesChannelTitleAndTimeTokens()
		{
			Channel ch = new Channel { m_Caption = "Das Erste" };
			RecordFileNameGenerator.EpgParams epg = new RecordFileNameGenerator.EpgParams { m_Title = "News: 20/15" };
			DateTime t = new DateTime(2026, 12, 10, 20, 5, 9);
			// The slash in the title becomes an underscore while the colon stays; the date is
			// written yyyy-MM-dd and the time HH-mm-ss.
			Assert.Equal("News: 20_15 (Das Erste) 2026-12-10 20-05-09", RecordFileNameGenerator._m.Make("%title% (%channel%) %date% %time%", ch, epg, t));
			// With no EPG the title is empty, and the separating space does not remain in the
			// name.
			Assert.Equal("Das Erste", RecordFileNameGenerator._m.Make("%title% %channel%", ch, null, t));
		}

		// Plays the recording program: records what the scheduler asks of it.
		class Performance : ICommandPerformance
		{
			internal List<string> Calls = new List<string>();
			internal bool SetChannelFails;

			public bool ICommandPerformance_EngineControl(bool start)
			{
				Calls.Add("engine " + start);
				return true;
			}

			public GraphID ICommandPerformance_SetChannel(SchedulerItem item, DateTime utcStartTime, SSetChannelParams p, out bool isError)
			{
				Calls.Add("channel " + item.m_ID + " " + p.m_ChannelID);
				isError = SetChannelFails;
				return new GraphID(1);
			}

			public RecordProcessID ICommandPerformance_StartRecord(SchedulerItem item, ChannelID chID, SRecordStartParams p)
			{
				// The duration is rounded to the nearest 10 seconds: 597 seconds becomes (597 + 5)
				// / 10 * 10 = 600, so a few seconds spent in the test don't change the entry.
				Calls.Add("record " + item.m_ID + " " + (p.m_ClipDurationOr0 + 5) / 10 * 10 + " " + (int)p.m_FinishAction);
				// The returned ID pairs graph and item, and AfterStopRecord is later given the
				// same pair.
				return new RecordProcessID(p.m_GraphID, item.m_ID);
			}

			public void ICommandPerformance_OnError(int ItemID, EErrors err)
			{
				Calls.Add("error " + ItemID + " " + err);
			}
		}

		// Plays the OS scheduler: the items that it is given a wake-up job for.
		class OsJobs : ISchedulerPlatformApi
		{
			internal List<int> Added = new List<int>();

			public override bool AddSchedulerJobInOs(SchedulerItem item)
			{
				Added.Add(item.m_ID);
				return true;
			}

			public override bool DeleteSchedulerJobInOS(SchedulerItem item)
			{
				return true;
			}
		}

		static OsJobs g_OsJobs;

		static string Line(int id, int startMinutes, int minutes, string cmdAndState)
		{
			// Builds id|Name|channel|local start|duration, and cmdAndState supplies the last two
			// fields, finish command and state; 30 minutes prints as 00:30:00.
			return id + "|Item" + id + "|1:11778:100" + id + "|" + DateTime.Now.AddMinutes(startMinutes).ToString("yyyy-MM-dd HH:mm:ss") + "|" + TimeSpan.FromMinutes(minutes) + "|" + cmdAndState;
		}

		static string[] States(string dir)
		{
			return File.ReadAllLines(Path.Combine(dir, SchedulerProcessor.ScheduleFileName)).Select(l => l.Split('|')[6]).ToArray();
		}

		static SCreateInstanceParams2 Start(Performance perf, params string[] lines)
		{
			// Each start gets a fresh OsJobs, so Added holds only the jobs of this schedule.
			ISchedulerPlatformApi.g_Api = g_OsJobs = new OsJobs();
			string dir = Path.Combine(Path.GetTempPath(), "progsched-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			File.WriteAllLines(Path.Combine(dir, SchedulerProcessor.ScheduleFileName), lines);
			SCreateInstanceParams2 p = new SCreateInstanceParams2 { m_DataPath = new PclFolderImp(dir), m_pCommandPerformance = perf };
			Assert.True(SchedulerProcessor.Start(p));
			return p;
		}

		[Fact]
		public void SchedulerRecordsOnlyDueItemsAndEachOnlyOnce()
		{
			Performance perf = new Performance();
			// Item 1 starts in an hour, item 2 started a minute ago and runs 11 minutes, item 3
			// ended 110 minutes ago and item 4 is already Done.
			SCreateInstanceParams2 p = Start(perf, Line(1, 60, 30, "|"), Line(2, -1, 11, "Shut|"), Line(3, -120, 10, "|"), Line(4, -1, 30, "|Done"));
			string dir = p.m_DataPath.GetPath();
			// Every item that is not yet Done gets a wake-up job in the OS, including the one
			// already over.
			Assert.Equal(new[] { 1, 2, 3 }, g_OsJobs.Added);
			SchedulerProcessor.OnTimer();
			SchedulerProcessor.OnTimer();
			// Only item 2 is due: it records its remaining 600 seconds with finish action 1, the
			// value of Shut, while item 3 is marked Done without recording.
			Assert.Equal(new[] { "engine True", "channel 2 1:11778:1002", "record 2 600 1" }, perf.Calls);
			Assert.Equal(new[] { "Waiting", "Waiting", "Done", "Done" }, States(dir));

			// Reporting the stop of graph 1, item 2 marks the item Done, and the next tick
			// switches the engine off.
			SchedulerProcessor.AfterStopRecord(new RecordProcessID(new GraphID(1), 2), null);
			SchedulerProcessor.OnTimer();
			Assert.Equal("engine False", perf.Calls.Last());
			Assert.Equal(new[] { "Waiting", "Done", "Done", "Done" }, States(dir));

			perf.Calls.Clear();
			// Starting again with the same data folder reads back the written states, so nothing
			// is recorded a second time.
			Assert.True(SchedulerProcessor.Start(p));
			SchedulerProcessor.OnTimer();
			Assert.Empty(perf.Calls);
			SchedulerProcessor.Stop();
		}

		[Fact]
		public void SchedulerReportsAFailedChannelAndDoesNotRetryIt()
		{
			Performance perf = new Performance { SetChannelFails = true };
			SCreateInstanceParams2 p = Start(perf, Line(5, -1, 30, "|"));
			SchedulerProcessor.OnTimer();
			SchedulerProcessor.OnTimer();
			// A failed tune is reported as a SetChannel error and the engine is switched off; the
			// second tick does not retry the item.
			Assert.Equal(new[] { "engine True", "channel 5 1:11778:1005", "error 5 SetChannel", "engine False" }, perf.Calls);
			Assert.Equal(new[] { "Error" }, States(p.m_DataPath.GetPath()));
			SchedulerProcessor.Stop();
		}
	}
}
