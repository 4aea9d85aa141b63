/*
 * Keeps EPG events in memory, loaded from a pipe-separated file or added one at a time, and finds
 * the event on air on a channel at a UTC instant. AddEvent replaces any event with the same
 * channel and start, so adding the same event again does not duplicate it. Every access to the
 * list takes a lock, so threads can add events while others look them up. EpgInstance exposes one
 * shared storage and turns a found event into the EPG parameters used for recording names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using BaseTypes;
using Tools;

namespace EPG
{
	public class EpgEvent
	{
		public ChannelID m_ChannelID;
		public DateTime m_UtcStart;
		public TimeSpan m_Duration;
		public string m_Title;
	}

	// EPG events: Channels/Epg.txt ("channel id|UTC start yyyy-MM-dd HH:mm|minutes|title") and what the engine adds.
	public class EpgStorage
	{
		List<EpgEvent> m_Events = new List<EpgEvent>();

		public void InitAndLoad(string channelsFolder)
		{
			string fname = Path.Combine(channelsFolder, "Epg.txt");
			if (!File.Exists(fname))
				return;
			foreach (string line in File.ReadAllLines(fname))
			{
				string[] a = line.Split('|');
				// Lines with fewer than four fields are skipped, but a malformed date or minute
				// count still throws.
				if (a.Length < 4)
					continue;
				AddEvent(new EpgEvent
				{
					m_ChannelID = ChannelID.Parse(a[0]),
					m_UtcStart = DateTime.SpecifyKind(DateTime.ParseExact(a[1].Trim(), "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture), DateTimeKind.Utc),
					m_Duration = TimeSpan.FromMinutes(int.Parse(a[2])),
					m_Title = a[3].Trim()
				});
			}
		}

		public void AddEvent(EpgEvent ev)
		{
			lock (m_Events)
			{
				m_Events.RemoveAll(e => e.m_ChannelID.CompareIDes(ev.m_ChannelID) == 0 && e.m_UtcStart == ev.m_UtcStart);
				m_Events.Add(ev);
			}
		}

		public EpgEvent FindEvent(ChannelID id, DateTime utc)
		{
			// The end is exclusive: an event starting at 20:00 that lasts 30 minutes matches 20:00
			// up to 20:29:59 but not 20:30. When events overlap, the first match in list order
			// wins.
			lock (m_Events)
				return m_Events.Find(e => e.m_ChannelID.CompareIDes(id) == 0 && e.m_UtcStart <= utc && utc < e.m_UtcStart + e.m_Duration);
		}

		public int GetTotalEventsCount()
		{
			lock (m_Events)
				return m_Events.Count;
		}

		public void Unload()
		{
			lock (m_Events)
				m_Events.Clear();
		}
	}

	public static class EpgInstance
	{
		public static EpgStorage MainStorage = new EpgStorage();

		// The event on air on that channel at that time, or null.
		public static RecordFileNameGenerator.EpgParams GetEpgItemForRecord(ChannelID id, DateTime utc)
		{
			EpgEvent e = MainStorage.FindEvent(id, utc);
			return e == null ? null : new RecordFileNameGenerator.EpgParams { m_Title = e.m_Title };
		}
	}
}
