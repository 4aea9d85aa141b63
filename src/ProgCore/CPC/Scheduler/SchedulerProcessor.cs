/*
 * Runs the recording schedule. Start loads the items and registers the waiting ones with the OS
 * scheduler. Each OnTimer starts the items that are due, as far as tuners allow, and stops the
 * engine once nothing records. Finish marks an item Done or Error, removes its OS job and rewrites
 * the whole file. AfterStopRecord is how a finished recording reaches its item.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BaseEngine;
using CPC.PlatformDepended;
using NoPCL;
using Tools;

namespace CPC.Scheduler
{
	// Runs the schedule (Scheduler.txt in the data folder): each item is recorded once, when its time has come.
	public static class SchedulerProcessor
	{
		public const string ScheduleFileName = "Scheduler.txt";

		public static Log g_Log;

		static SCreateInstanceParams2 g_Params;
		static List<SchedulerItem> g_Items = new List<SchedulerItem>();
		/// <summary>
		/// True once Record has started the engine; OnTimer stops the engine and clears this when
		/// no item is recording.
		/// </summary>
		static bool g_bEngineStarted;

		public static void InitLog(PclFolder folder, bool enabled)
		{
			g_Log = new Log(folder, "Scheduler.log", enabled);
		}

		public static void Log(string text)
		{
			if (g_Log != null)
				g_Log.Write(text);
		}

		static string FileName(SCreateInstanceParams2 p)
		{
			return p.m_DataPath.OpenFileInfo(ScheduleFileName).GetPath();
		}

		public static bool Start(SCreateInstanceParams2 p)
		{
			// Any unreadable line fails the whole start and leaves the previous schedule in place.
			List<SchedulerItem> items = new List<SchedulerItem>();
			try
			{
				if (File.Exists(FileName(p)))
					items = File.ReadAllLines(FileName(p)).Where(l => l.Trim().Length > 0).Select(SchedulerItem.Parse).ToList();
			}
			catch (Exception e)
			{
				Log("Schedule error: " + e.Message);
				return false;
			}
			g_Params = p;
			g_Items = items;
			g_bEngineStarted = false;
			// Only items still Waiting get an OS job that wakes the machine.
			foreach (SchedulerItem item in items.Where(i => i.m_State == SchedulerItem.EState.Waiting))
				ISchedulerPlatformApi.g_Api.AddSchedulerJobInOs(item);
			Log(String.Format("Scheduler started: {0} items", items.Count));
			return true;
		}

		public static void Stop()
		{
			// The engine and any running recordings are left as they are; OnTimer does nothing
			// until the next Start.
			g_Params = null;
			g_Items = new List<SchedulerItem>();
		}

		public static void OnTimer()
		{
			if (g_Params == null)
				return;
			DateTime now = DateTime.UtcNow;
			foreach (SchedulerItem item in g_Items.ToArray())
			{
				// Items that are finished, already recording, or not yet due are skipped.
				if (item.m_State != SchedulerItem.EState.Waiting || item.m_RecordID != null || item.m_UtcStart > now)
					continue;
				// The whole window has passed, so the item is closed without a recording.
				if (item.UtcEnd <= now)
				{
					Log("Ended before it was recorded: " + item.m_Name);
					Finish(item, SchedulerItem.EState.Done);
				}
				else if (g_Params.m_PipMode || !g_Items.Exists(i => i.m_RecordID != null && (i.m_ChannelID.m_DevID.m_ID != item.m_ChannelID.m_DevID.m_ID
					|| i.m_ChannelID.m_TransponderID != item.m_ChannelID.m_TransponderID)))
					Record(item, now); // one tuner receives one transponder: without dual tuner mode the item waits
			}
			// Checked after the loop, so an engine started for an item that failed this pass is
			// stopped again.
			if (g_bEngineStarted && g_Params != null && !g_Items.Exists(i => i.m_RecordID != null))
			{
				g_bEngineStarted = false;
				g_Params.m_pCommandPerformance.ICommandPerformance_EngineControl(false);
			}
		}

		static void Record(SchedulerItem item, DateTime now)
		{
			ICommandPerformance cp = g_Params.m_pCommandPerformance;
			Log("Record: " + item);
			// Asked for each item; an engine that cannot start fails the item with EngineStart.
			if (!cp.ICommandPerformance_EngineControl(true))
			{
				Fail(item, EErrors.EngineStart);
				return;
			}
			// Set before the channel change, so a failure in the next steps still lets OnTimer
			// stop the engine.
			g_bEngineStarted = true;
			bool isError;
			GraphID gr = cp.ICommandPerformance_SetChannel(item, now, new SSetChannelParams { m_ChannelID = item.m_ChannelID }, out isError);
			if (isError)
			{
				Fail(item, EErrors.SetChannel);
				return;
			}
			SRecordStartParams p = new SRecordStartParams
			{
				m_GraphID = gr,
				m_ClipDurationOr0 = (int)Math.Ceiling((item.UtcEnd - now).TotalSeconds),
				m_FinishAction = item.m_FinishCommand
			};
			item.m_RecordID = cp.ICommandPerformance_StartRecord(item, item.m_ChannelID, p);
			// A null id means the record did not start.
			if (item.m_RecordID == null)
				Fail(item, EErrors.StartRecord);
		}

		static void Fail(SchedulerItem item, EErrors err)
		{
			Log("Error " + err + ": " + item.m_Name);
			g_Params.m_pCommandPerformance.ICommandPerformance_OnError(item.m_ID, err);
			Finish(item, SchedulerItem.EState.Error);
		}

		static void Finish(SchedulerItem item, SchedulerItem.EState state)
		{
			// Clearing the id lets OnTimer's recording checks see the tuner as free again.
			item.m_RecordID = null;
			item.m_State = state;
			if (ISchedulerPlatformApi.g_Api != null)
				ISchedulerPlatformApi.g_Api.DeleteSchedulerJobInOS(item);
			if (g_Params != null)
				File.WriteAllLines(FileName(g_Params), g_Items.Select(i => i.ToString()));
		}

		// The engine has ended the recording: its item is done.
		public static void AfterStopRecord(RecordProcessID id, string errorOrNull)
		{
			// Recordings not started by the schedule match no item and are ignored.
			SchedulerItem item = g_Items.Find(i => i.m_RecordID != null && i.m_RecordID.IsSame(id));
			if (item == null)
				return;
			Log("Recorded: " + item.m_Name + (errorOrNull == null ? "" : " " + errorOrNull));
			// The item becomes Done even when an error text came with it; the text only goes to
			// the log.
			Finish(item, SchedulerItem.EState.Done);
		}
	}
}
