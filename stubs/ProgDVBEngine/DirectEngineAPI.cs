// Stand-in for the native ProgDVB engine (the C++ DVB engine) and its P/Invoke binding.
// It offers one virtual tuner, device 1 (DVB-S), that receives any channel of it, tunes by handing out graph ids, and records:
// it writes MPEG-TS null packets (RateBytesPerSecond a second) for the duration it is given, then
// reports completion through DirectEngineApiBackApi, as the native engine does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using BaseEngine;
using BaseTypes;
using CPC.Engines.ProgEngine;
using CPC.Engines.Settings;

namespace EngineWrapper.ProgEngine
{
	public class DirectEngineAPI : EmptyDirectEngineAPI
	{
		public const int PacketsPerSecond = 100;
		public const int RateBytesPerSecond = PacketsPerSecond * 188;

		class Record
		{
			internal int m_GraphID, m_ID, m_Seconds, m_Duration, m_FinishAction;
			internal string m_FileName;
			internal FileStream m_File;
			internal Timer m_Timer;
		}

		static object g_Lock = new object();
		static bool g_bStarted;
		static int g_LastGraphID, g_CurrentGraphID, g_LastRecordID;
		static Dictionary<int, string> g_Graphs = new Dictionary<int, string>();
		static List<Record> g_Records = new List<Record>();
		static byte[] g_Packets = MakeNullPackets();

		public DirectEngineAPI(EngineBackApiOwner owner, string logPath, ELoggingLevel logLevel)
		{
			BackApiOwner = owner;
		}

		static byte[] MakeNullPackets()
		{
			byte[] b = new byte[RateBytesPerSecond];
			for (int i = 0; i < b.Length; i += 188)
			{
				b[i] = 0x47;
				b[i + 1] = 0x1F;
				b[i + 2] = 0xFF;
				b[i + 3] = 0x10;
			}
			return b;
		}

		public static void FreeBitmap(IntPtr bmp)
		{
			Marshal.FreeHGlobal(bmp);
		}

		public override bool EnAPI_Preinit(bool bNoGraphMode, string configPath, bool bRestartApplication, bool bEnableCrashReport, bool bServiceMode,
			int customMode, string customParams, bool isProgDVB, bool asyncThreadMode)
		{
			DirectEngineApiBackApi.Owner = (IDirectEngineApiBackApiOwner)BackApiOwner;
			return true;
		}

		public override bool EnAPI_Start()
		{
			g_bStarted = true;
			return true;
		}

		public override void EnAPI_Stop()
		{
			lock (g_Lock)
			{
				foreach (int id in g_Graphs.Keys.ToList())
					EnAPI_Graph_Close(new GraphID(id));
				g_bStarted = false;
			}
		}

		public override string EnAPI_Devices_GetList(EModuleListType listtype)
		{
			return "1|Virtual DVB tuner|DVBS\n";
		}

		public override string EnAPI_ThGetState(uint graphIDOrDeviceID, EStateMode sm)
		{
			return g_bStarted ? "Locked" : "Stopped";
		}

		// Current (-1) retunes the current graph unless it records; then, and for no graph, a new graph is made.
		public override GraphID EnAPI_SetChannel(GraphID graphID, string chParams, string provParams, string extFields, long utcStartTime,
			ESetChildChannelMode setmode, int forcePlaybackMode, int IDOfSetChannelOperation, out bool isChannelChanged)
		{
			isChannelChanged = false;
			lock (g_Lock)
			{
				if (!g_bStarted)
					return GraphID.Invalid();
				Channel0.Parse(chParams);
				int id = graphID.m_ID;
				if (id == GraphID.Current().m_ID)
					id = g_Graphs.ContainsKey(g_CurrentGraphID) && !g_Records.Exists(r => r.m_GraphID == g_CurrentGraphID) ? g_CurrentGraphID : 0;
				if (!g_Graphs.ContainsKey(id))
					id = ++g_LastGraphID;
				string old;
				isChannelChanged = !g_Graphs.TryGetValue(id, out old) || old != chParams;
				g_Graphs[id] = chParams;
				g_CurrentGraphID = id;
				return new GraphID(id);
			}
		}

		public override string EnAPI_Graph_GetChannel(GraphID graphID)
		{
			lock (g_Lock)
			{
				string ch;
				return g_Graphs.TryGetValue(graphID.m_ID, out ch) ? ch : null;
			}
		}

		public override string EnAPI_GraphsGetList()
		{
			lock (g_Lock)
				return string.Concat(g_Graphs.Select(g => g.Key + "|" + g.Value + "\n"));
		}

		public override bool EnAPI_Graph_Close(GraphID graphID)
		{
			lock (g_Lock)
			{
				foreach (Record r in g_Records.Where(x => x.m_GraphID == graphID.m_ID).ToList())
					EndRecord(r);
				return g_Graphs.Remove(graphID.m_ID);
			}
		}

		// Returns the record number, or "" when the graph or the file's folder is missing.
		public override string EnAPI_Record_ThStart(GraphID graphID, string filename, bool isManual, int durationSecondsOrMinus, int finishAction, bool useUiReceiver)
		{
			lock (g_Lock)
			{
				if (!g_Graphs.ContainsKey(graphID.m_ID) || !Directory.Exists(Path.GetDirectoryName(filename)))
					return "";
				Record r = new Record { m_GraphID = graphID.m_ID, m_ID = ++g_LastRecordID, m_Duration = durationSecondsOrMinus, m_FinishAction = finishAction, m_FileName = filename };
				if (useUiReceiver)
				{
					if (!CallWithStrings(p => DirectEngineApiBackApi.OnUiRecordStartStop(r.m_ID, p[0], p[1]), filename, "video/mp2t"))
						return "";
				}
				else
					r.m_File = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.Read);
				g_Records.Add(r);
				r.m_Timer = new Timer(OnSecond, r, 1000, 1000);
				return r.m_ID.ToString();
			}
		}

		static void OnSecond(object state)
		{
			Record r = (Record)state;
			lock (g_Lock)
			{
				if (!g_Records.Contains(r))
					return;
				if (r.m_File != null)
					r.m_File.Write(g_Packets, 0, g_Packets.Length);
				else
				{
					IntPtr p = Marshal.AllocHGlobal(g_Packets.Length);
					Marshal.Copy(g_Packets, 0, p, g_Packets.Length);
					DirectEngineApiBackApi.OnUiRecordTraffic(r.m_ID, p, g_Packets.Length);
					Marshal.FreeHGlobal(p);
				}
				if (++r.m_Seconds < r.m_Duration || r.m_Duration <= 0)
					return;
				EndRecord(r);
			}
			CallWithStrings(p => { DirectEngineApiBackApi.OnUpdateRecordState(r.m_GraphID, r.m_ID, p[0], (int)ERecordUpdateType.COMPLITED, r.m_FinishAction); return true; }, r.m_FileName);
		}

		static void EndRecord(Record r)
		{
			r.m_Timer.Dispose();
			g_Records.Remove(r);
			if (r.m_File != null)
				r.m_File.Dispose();
			else
				DirectEngineApiBackApi.OnUiRecordStartStop(r.m_ID, IntPtr.Zero, IntPtr.Zero);
		}

		// Strings go to the back API as native UTF-16 pointers, as from the engine.
		internal static T CallWithStrings<T>(Func<IntPtr[], T> call, params string[] s)
		{
			IntPtr[] p = s.Select(Marshal.StringToHGlobalUni).ToArray();
			try
			{
				return call(p);
			}
			finally
			{
				foreach (IntPtr x in p)
					Marshal.FreeHGlobal(x);
			}
		}

		public override void EnAPI_Record_ThStop(GraphID graphID, int recordID)
		{
			lock (g_Lock)
			{
				Record r = g_Records.Find(x => x.m_GraphID == graphID.m_ID && x.m_ID == recordID);
				if (r != null)
					EndRecord(r);
			}
		}

		public override string EnAPI_Record_GetState(GraphID graphID, int recordID)
		{
			lock (g_Lock)
				return g_Records.Exists(x => x.m_GraphID == graphID.m_ID && x.m_ID == recordID) ? "Recording" : "Complited";
		}
	}
}
