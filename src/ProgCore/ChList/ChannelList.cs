/*
 * Loads the channel list into memory from a text file in a folder and finds channels by ID.
 * ProvidersEngineInterface.Init stores the list the program hands it in the static _m.
 */
using System.Collections.Generic;
using System.IO;
using BaseTypes;
using NoPCL;

namespace ChList
{
	public class Node
	{
	}

	public class ChannelTree
	{
	}

	// The channel list: Channels/ChannelList.txt, one channel a line in Channel0's text form.
	public class ChannelList
	{
		public static ChannelList _m;

		List<Channel> m_Channels = new List<Channel>();

		public ChannelList(string folder)
		{
			string fname = Path.Combine(folder, "ChannelList.txt");
			// A missing file leaves the list empty instead of failing.
			if (!File.Exists(fname))
				return;
			foreach (string line in File.ReadAllLines(fname))
			{
				if (line.Trim().Length > 0)
					m_Channels.Add(Channel0.Parse(line).ToNormalChannel());
			}
		}

		public static string GetDefaultChannelsPath2(PclFolder dataFolder)
		{
			return Path.Combine(dataFolder.GetPath(), "Channels");
		}

		public Channel FindChannel(ChannelID id)
		{
			// Returns the first channel whose ID compares equal, or null when none matches.
			return m_Channels.Find(c => c.m_ID.CompareIDes(id) == 0);
		}

		public void Unload()
		{
			m_Channels.Clear();
		}
	}
}
