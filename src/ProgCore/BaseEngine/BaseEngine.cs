/*
 * Defines the shared vocabulary between the core and the playback engine: record update kinds,
 * results and states, graph identifiers, graph descriptions, and the parameters of a channel
 * change. IBaseEngine is the contract that ProgEngineManager fulfils and that Main.Engines.Current
 * holds.
 */
using System;
using System.Collections.Generic;
using BaseTypes;
using CPC.Engines;
using Providers;

namespace BaseEngine
{
	public enum ERecordUpdateType { STARTED, COMPLITED, ERROR }

	public enum ERecordResult { OK, RecordError }

	public enum ERecordStatus { None, Recording, Complited }

	public enum ESetChildChannelMode { NoChildID, STREAM_CHANNEL_CHANGE_BY_QUALITY }

	// 0 is no graph, -1 the current one; the engine numbers its graphs from 1.
	public struct GraphID
	{
		public int m_ID;

		public GraphID(int id)
		{
			m_ID = id;
		}

		public static GraphID Invalid() { return new GraphID(0); }
		public static GraphID Current() { return new GraphID(-1); }
		public bool IsInvalid { get { return m_ID == 0; } }
		/// <summary>
		/// Current() (-1) is neither invalid nor good, so only an id that the engine actually
		/// numbered passes here. ProgEngineManager creates a Graph only for such ids.
		/// </summary>
		public bool IsGood { get { return m_ID > 0; } }
	}

	public class GraphDescription
	{
		public GraphID m_GraphID;
		public ChannelID m_ChannelID;
	}

	public class GraphDescriptionList
	{
		public List<GraphDescription> m_List = new List<GraphDescription>();
	}

	public class BaseEngineSetChannelParams
	{
		public ESetChildChannelMode Mode;
		public GraphID GraphID;
		public Channel Channel;
		public List<ProviderParams> ProviderParams;
		/// <summary>
		/// Passed to the engine as Ticks, so its value in UTC is what counts.
		/// </summary>
		public DateTime UtcStartTime;

		public BaseEngineSetChannelParams(ESetChildChannelMode mode)
		{
			Mode = mode;
		}
	}

	public interface IBaseEngine
	{
		GraphID Engine_SetChannel(BaseEngineSetChannelParams p);
		GraphDescriptionList Engine_GetGraphDescriptionList();
		Graph GetGraph(GraphID id);
	}
}
