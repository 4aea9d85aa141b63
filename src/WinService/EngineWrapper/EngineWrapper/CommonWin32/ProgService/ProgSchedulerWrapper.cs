using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using BaseEngine;
using BaseTypes;
using Tools;

namespace CommonWin32.ProgService
{
	public class RecordServiceStatus
	{
		public int m_SchedulerID;
		public string m_Name;
		public Channel m_Channel;
		public DateTime m_UtcStartTime;
		public TimeSpan m_Duration;
		public ERecordStatus m_RecordStatus;
	}

	// The service's side of its link with the ProgDVB UI, through files in the data folder:
	//   ProgService.server   written by the service while it runs: its process id and exe
	//   ProgService.request  written by the UI: "take" or "force"; the service answers it once and deletes it
	//   ProgService.answer   written by the service: "ui" (control given), "busy" (refused), "service" (control back)
	//   ProgService.client   made by the UI: there while the UI holds control
	//   ProgService.status   written by the service: a line for each recording
	public static class ProgSchedulerWrapper
	{
		/// <summary>
		/// Returned when no request arrives in time, so it must not collide with 0 (take) or 1
		/// (force).
		/// </summary>
		const int WAIT_TIMEOUT = 258;

		static string g_Folder;
		static Log g_Log;

		static string FileName(string ext)
		{
			return Path.Combine(g_Folder, "ProgService." + ext);
		}

		public static bool Server_ConnectionInit(string exePath, Log log)
		{
			g_Log = log;
			try
			{
				g_Folder = CommonFunctions.LookApplicationDataPath();
				// Clears a request and answer left from an earlier run, so a stale "take" isn't
				// acted on at start and the UI doesn't read an old answer.
				File.Delete(FileName("request"));
				File.Delete(FileName("answer"));
				// The first line holds the process id and the second the exe path, each ending in
				// a newline.
				File.WriteAllText(FileName("server"), Process.GetCurrentProcess().Id + "\n" + exePath + "\n");
				return true;
			}
			catch (Exception e)
			{
				if (log != null)
					log.Write("Connection: " + e.Message);
				return false;
			}
		}

		public static void Server_ConnectionDone()
		{
			// The answer file is left in place, and client belongs to the UI, so neither is
			// deleted here.
			foreach (string ext in new[] { "server", "request", "status" })
				File.Delete(FileName(ext));
		}

		// 0: the UI asks for control, 1: it forces it, WAIT_TIMEOUT: nothing came in ms.
		public static int Wait_TryControlEvent_ForceControlEvent_WinMsgCicle(int ms)
		{
			DateTime end = DateTime.UtcNow.AddMilliseconds(ms);
			while (true)
			{
				string req = null;
				try
				{
					if (File.Exists(FileName("request")))
					{
						// Trim and lower-casing make "Take\r\n" count as take. Deleting the file
						// after reading answers each request once, and unknown text is dropped.
						req = File.ReadAllText(FileName("request")).Trim().ToLowerInvariant();
						File.Delete(FileName("request"));
					}
				}
				catch (IOException)
				{
				}
				if (req == "take" || req == "force")
				{
					if (g_Log != null)
						g_Log.Write("UI request: " + req);
					return req == "take" ? 0 : 1;
				}
				// The deadline is checked only after one look for a request, so ms = 0 still
				// checks once.
				int left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
				if (left <= 0)
					return WAIT_TIMEOUT;
				// Polls every 20 ms at most and never sleeps past the deadline.
				Thread.Sleep(Math.Min(left, 20));
			}
		}

		static void Answer(string text)
		{
			File.WriteAllText(FileName("answer"), text + "\n");
		}

		public static void Server_ControlToUI()
		{
			Answer("ui");
		}

		public static void Server_CancelTakeControl()
		{
			Answer("busy");
		}

		public static bool Server_ControlToService()
		{
			Answer("service");
			return true;
		}

		public static bool Server_CheckClient()
		{
			return File.Exists(FileName("client"));
		}

		// A line for each recording: "scheduler id|name|channel|UTC start|duration|record status".
		public static bool Server_SendStatus(List<RecordServiceStatus> list)
		{
			// The duration is written as TimeSpan text ("00:01:00"), the start time in 24-hour
			// form, and a channel of null as an empty field. An empty list writes an empty file.
			File.WriteAllLines(FileName("status"), list.Select(s => string.Join("|", s.m_SchedulerID, s.m_Name,
				s.m_Channel == null ? "" : s.m_Channel.m_Caption, s.m_UtcStartTime.ToString("yyyy-MM-dd HH:mm:ss"), s.m_Duration, s.m_RecordStatus)));
			return true;
		}
	}
}
