/*
 * Builds a recording file name by filling placeholders in a format, then replaces characters that
 * a file name cannot hold.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BaseTypes;

namespace Tools
{
	// Names a recording from a format: %channel%, %title% (the EPG event), %date% and %time% (the start).
	public class RecordFileNameGenerator
	{
		public class EpgParams
		{
			public string m_Title;
		}

		public static RecordFileNameGenerator _m = new RecordFileNameGenerator();

		public List<string> Examples = new List<string> { "%channel% %date% %time%", "%title% (%channel%) %date%" };

		public string Make(string format, Channel ch, EpgParams epg, DateTime time)
		{
			// Replacement is case-sensitive, and a null channel or EPG leaves its placeholder
			// empty, so "%title% (%channel%)" with no EPG gives "(Name)".
			string name = format
				.Replace("%channel%", ch == null ? "" : ch.m_Caption)
				.Replace("%title%", epg == null ? "" : epg.m_Title)
				.Replace("%date%", time.ToString("yyyy-MM-dd"))
				.Replace("%time%", time.ToString("HH-mm-ss"));
			// Bad characters may come from the format, the channel caption or the title. For
			// example, the title "A/B" becomes "A_B".
			foreach (char c in Path.GetInvalidFileNameChars())
				name = name.Replace(c, '_');
			return name.Trim();
		}
	}
}
