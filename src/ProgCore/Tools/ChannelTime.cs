using System;
using BaseTypes;

namespace Tools
{
	// The time the open channel plays: now, or the start that was asked for when it was opened.
	public static class ChannelTime
	{
		static DateTime g_UtcStart = DateTime.MinValue;

		public static void OnChangeChannel(DateTime utcStartOrMin, Channel ch)
		{
			g_UtcStart = utcStartOrMin;
		}

		public static DateTime GetTimeForOtt()
		{
			return g_UtcStart == DateTime.MinValue ? DateTime.UtcNow : g_UtcStart;
		}
	}
}
