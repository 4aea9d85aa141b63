/*
 * Reads and writes one schedule line. Times are local in the file and UTC in memory. A record id
 * is held only while the item records and is never written out.
 */
using System;
using System.Globalization;
using BaseEngine;
using BaseTypes;

namespace CPC.Scheduler
{
	// One line of the schedule: "id|name|channel id|local start yyyy-MM-dd HH:mm:ss|duration hh:mm:ss|finish command|state".
	public class SchedulerItem
	{
		public enum EState { Waiting, Done, Error }

		const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

		public int m_ID;
		public string m_Name;
		public ChannelID m_ChannelID;
		public DateTime m_UtcStart;
		public TimeSpan m_Duration;
		public ESchedulerCommand m_FinishCommand;
		public EState m_State;
		internal RecordProcessID m_RecordID;

		public DateTime UtcEnd { get { return m_UtcStart + m_Duration; } }

		public static SchedulerItem Parse(string line)
		{
			string[] a = line.Split('|');
			SchedulerItem item = new SchedulerItem
			{
				m_ID = int.Parse(a[0]),
				m_Name = a[1].Trim(),
				m_ChannelID = ChannelID.Parse(a[2]),
				m_UtcStart = DateTime.ParseExact(a[3].Trim(), TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal).ToUniversalTime(),
				m_Duration = TimeSpan.Parse(a[4].Trim(), CultureInfo.InvariantCulture)
			};
			// An empty or missing finish command stays None, and an empty or missing state stays
			// Waiting.
			if (a.Length > 5 && a[5].Trim().Length > 0)
				item.m_FinishCommand = (ESchedulerCommand)Enum.Parse(typeof(ESchedulerCommand), a[5].Trim(), true);
			if (a.Length > 6 && a[6].Trim().Length > 0)
				item.m_State = (EState)Enum.Parse(typeof(EState), a[6].Trim(), true);
			return item;
		}

		public override string ToString()
		{
			// The "c" duration form is one TimeSpan.Parse reads back, so a written line parses to
			// the same item.
			return string.Join("|", m_ID, m_Name, m_ChannelID, m_UtcStart.ToLocalTime().ToString(TimeFormat, CultureInfo.InvariantCulture),
				m_Duration.ToString("c"), m_FinishCommand, m_State);
		}
	}
}
