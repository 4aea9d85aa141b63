/*
 * Adapts the native engine to IBaseEngine. It keeps one Graph object per graph id the engine hands
 * back from a channel change. Graphs are created here and removed by Graph.Close. CloseAll closes
 * them through that same path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseEngine;
using BaseTypes;

namespace CPC.Engines.ProgEngine
{
	// The playback engine over the native ProgDVB engine.
	public class ProgEngineManager : IBaseEngine
	{
		/// <summary>
		/// Keyed by GraphID.m_ID; holds only good ids.
		/// </summary>
		internal Dictionary<int, Graph> m_Graphs = new Dictionary<int, Graph>();
		int m_SetChannelOperation;

		static IEnginePlatformApi Api { get { return EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi.OsWrapper; } }

		public GraphID Engine_SetChannel(BaseEngineSetChannelParams p)
		{
			// Provider parameters go as one ';'-joined string, and an empty string when there are
			// none.
			string prov = p.ProviderParams == null ? "" : string.Join(";", p.ProviderParams.Select(x => x.ToString()));
			bool changed;
			// Each call gets a new operation number, starting at 1. p.GraphID may be Current() to
			// change the channel of the current graph.
			GraphID id = Api.EnAPI_SetChannel(p.GraphID, p.Channel.ToString(), prov, "", p.UtcStartTime.Ticks, p.Mode, 0, ++m_SetChannelOperation, out changed);
			if (id.IsGood)
			{
				Graph g;
				// An id the engine returns again reuses its Graph, so recordings found by graph
				// number stay tied to it; only the channel is updated.
				if (!m_Graphs.TryGetValue(id.m_ID, out g))
					m_Graphs[id.m_ID] = g = new Graph(this, id);
				g.m_Channel = p.Channel;
			}
			return id;
		}

		// The engine's graphs: a line "graph id|channel" each.
		public GraphDescriptionList Engine_GetGraphDescriptionList()
		{
			GraphDescriptionList dl = new GraphDescriptionList();
			foreach (string line in Api.EnAPI_GraphsGetList().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int i = line.IndexOf('|');
				// Each line is split at its first '|'. For example, "3|1:5:100|News|DVBS" gives
				// graph 3 and channel 1:5:100.
				dl.m_List.Add(new GraphDescription { m_GraphID = new GraphID(int.Parse(line.Substring(0, i))), m_ChannelID = Channel0.Parse(line.Substring(i + 1)).m_ID });
			}
			return dl;
		}

		public Graph GetGraph(GraphID id)
		{
			Graph g;
			return m_Graphs.TryGetValue(id.m_ID, out g) ? g : null;
		}

		internal void CloseAll()
		{
			// The values are copied first because Graph.Close removes each graph from m_Graphs
			// while the loop runs.
			foreach (Graph g in m_Graphs.Values.ToList())
				g.Close();
		}
	}
}
