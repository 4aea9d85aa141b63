/*
 * Holds the basic device and channel types together with their text forms. The text forms carry
 * channels through the engine API and the schedule file. ChannelID.Parse and Channel0.Parse read
 * back what the matching ToString writes.
 */
using System;
using System.Globalization;

namespace BaseTypes
{
	public enum EPlayerWay { PLAYBACK }

	public enum ETunerType { Unknown, DVBS, DVBT, DVBC, IPTV }

	public struct DeviceID
	{
		public static readonly DeviceID Empty = new DeviceID();
		public uint m_ID;

		public DeviceID(uint id)
		{
			m_ID = id;
		}
	}

	public class DeviceIDWT
	{
	}

	// A channel is found by its device, transponder and service id; text form "dev:transponder:sid".
	public class ChannelID
	{
		public DeviceID m_DevID;
		public ulong m_TransponderID;
		public int m_SID;

		/// <summary>
		/// Orders by device, then transponder, then service id; any ChannelID sorts after null,
		/// which gives 1.
		/// </summary>
		public int CompareIDes(ChannelID id)
		{
			if (id == null)
				return 1;
			int r = m_DevID.m_ID.CompareTo(id.m_DevID.m_ID);
			if (r == 0)
				r = m_TransponderID.CompareTo(id.m_TransponderID);
			return r != 0 ? r : m_SID.CompareTo(id.m_SID);
		}

		public override string ToString()
		{
			return m_DevID.m_ID + ":" + m_TransponderID + ":" + m_SID;
		}

		public static ChannelID Parse(string text)
		{
			// The text needs at least three ':' parts. For example, "1:5:100" gives device 1,
			// transponder 5 and sid 100.
			string[] a = text.Trim().Split(':');
			return new ChannelID
			{
				m_DevID = new DeviceID(uint.Parse(a[0], CultureInfo.InvariantCulture)),
				m_TransponderID = ulong.Parse(a[1], CultureInfo.InvariantCulture),
				m_SID = int.Parse(a[2], CultureInfo.InvariantCulture)
			};
		}
	}

	// The channel as the engine knows it; text form "id|caption|tuner type|url".
	public class Channel0
	{
		public ChannelID m_ID;
		public string m_Caption = "";
		public ETunerType m_TunerType;
		public string m_Url = "";

		public Channel ToNormalChannel()
		{
			return new Channel { m_ID = m_ID, m_Caption = m_Caption, m_TunerType = m_TunerType, m_Url = m_Url };
		}

		public override string ToString()
		{
			return m_ID + "|" + m_Caption + "|" + m_TunerType + "|" + m_Url;
		}

		public static Channel0 Parse(string text)
		{
			// Only the id part is required. A missing caption or url becomes "", and a missing or
			// unknown tuner type becomes Unknown. For example, "1:5:100|News|dvbs" gives caption
			// News and DVBS, because the type is matched case-insensitively.
			string[] a = text.Split('|');
			ETunerType t;
			return new Channel0
			{
				m_ID = ChannelID.Parse(a[0]),
				m_Caption = a.Length > 1 ? a[1].Trim() : "",
				m_TunerType = a.Length > 2 && Enum.TryParse(a[2].Trim(), true, out t) ? t : ETunerType.Unknown,
				m_Url = a.Length > 3 ? a[3].Trim() : ""
			};
		}
	}

	/// <summary>
	/// Adds nothing to Channel0; ToNormalChannel copies the four fields into one.
	/// </summary>
	public class Channel : Channel0
	{
	}
}
