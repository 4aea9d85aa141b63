/*
 * Wraps one engine graph and tracks the recordings on it in RecordProcessID's shared active list.
 * StartRecord registers a recording there when it starts. Close stops each recording the graph
 * still has, raises an ERROR update for it, then closes the graph in the engine and removes it
 * from ProgEngineManager.
 */
using System.IO;
using BaseEngine;
using BaseTypes;
using CPC.Engines.ProgEngine;
using CPC.Engines.Settings;
using CPC.Scheduler;

namespace CPC.Engines
{
	// One graph of the engine: a tuned channel and its recordings.
	public class Graph
	{
		ProgEngineManager m_Engine;
		GraphID m_ID;
		internal Channel m_Channel;

		static IEnginePlatformApi Api { get { return EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi.OsWrapper; } }

		internal Graph(ProgEngineManager engine, GraphID id)
		{
			m_Engine = engine;
			m_ID = id;
		}

		public Channel GetCurrentChannel()
		{
			return m_Channel;
		}

		// Records into EnginesSettings.Record.m_Folder; fname is the whole file name.
		public RecordProcessID StartRecord(string name, out string fname, ref ERecordResult result, bool isManual, bool useUiReceiver, int durationSecondsOrMinus, int finishAction)
		{
			// For example, folder "D:\Rec" and name "News" give "D:\Rec\News.ts".
			fname = Path.Combine(EnginesSettings.Record.m_Folder, name + ".ts");
			int recordID;
			// The engine returns the new record number as text. Text that is not an integer counts
			// as failure: nothing is marked active and null is returned.
			if (!int.TryParse(Api.EnAPI_Record_ThStart(m_ID, fname, isManual, durationSecondsOrMinus, finishAction, useUiReceiver), out recordID))
			{
				result = ERecordResult.RecordError;
				return null;
			}
			result = ERecordResult.OK;
			RecordProcessID id = new RecordProcessID(m_ID, recordID);
			// Registering makes IsAnyRecording true and lets IsAnyRecordingInGraph and Close find
			// this recording.
			RecordProcessID.SetActive(id, true);
			return id;
		}

		public RecordProcessID IsAnyRecordingInGraph()
		{
			lock (RecordProcessID.g_Active)
				return RecordProcessID.g_Active.Find(r => r.GetGraphID().m_ID == m_ID.m_ID);
		}

		// Ends the graph's recordings (reported as errors) and closes it in the engine.
		public void Close()
		{
			// Re-queried on each pass; the ERROR update calls SetActive(r, false), which is what
			// removes r and lets the loop move on.
			for (RecordProcessID r = IsAnyRecordingInGraph(); r != null; r = IsAnyRecordingInGraph())
			{
				Api.EnAPI_Record_ThStop(m_ID, r.m_RecordID);
				StaticEngineEvents.OnUpdateRecordState(r, ERecordUpdateType.ERROR, null, ESchedulerCommand.None);
			}
			Api.EnAPI_Graph_Close(m_ID);
			// Afterwards ProgEngineManager.GetGraph returns null for this id.
			m_Engine.m_Graphs.Remove(m_ID.m_ID);
		}
	}
}
