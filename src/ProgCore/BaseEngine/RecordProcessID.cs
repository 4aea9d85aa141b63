/*
 * Identifies one recording by the pair of graph id and engine record number, and keeps a
 * process-wide list of the recordings currently running. Graph adds to that list when a recording
 * starts. StaticEngineEvents removes from it when a recording completes or fails.
 */
using System;
using System.Collections.Generic;
using CPC.Engines.ProgEngine;

namespace BaseEngine
{
	// One recording of the engine: its graph and the engine's record number.
	public class RecordProcessID
	{
		/// <summary>
		/// Locked on itself by every reader and writer here and in Graph.IsAnyRecordingInGraph.
		/// </summary>
		internal static List<RecordProcessID> g_Active = new List<RecordProcessID>();

		GraphID m_GraphID;
		internal readonly int m_RecordID;

		public RecordProcessID(GraphID graphID, int recordID)
		{
			m_GraphID = graphID;
			m_RecordID = recordID;
		}

		public GraphID GetGraphID()
		{
			return m_GraphID;
		}

		public bool IsSame(RecordProcessID id)
		{
			return id != null && id.m_GraphID.m_ID == m_GraphID.m_ID && id.m_RecordID == m_RecordID;
		}

		public ERecordStatus GetStatus()
		{
			ERecordStatus st;
			string s = EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi.OsWrapper.EnAPI_Record_GetState(m_GraphID, m_RecordID);
			// The engine reports the state as text, parsed case-insensitively; any text that is
			// not an ERecordStatus name gives None.
			return Enum.TryParse(s, true, out st) ? st : ERecordStatus.None;
		}

		public static bool IsAnyRecording()
		{
			lock (g_Active)
				return g_Active.Count > 0;
		}

		internal static void SetActive(RecordProcessID id, bool active)
		{
			lock (g_Active)
			{
				// Clearing equal ids first keeps at most one entry per recording, even when it is
				// marked active twice.
				g_Active.RemoveAll(id.IsSame);
				if (active)
					g_Active.Add(id);
			}
		}
	}
}
