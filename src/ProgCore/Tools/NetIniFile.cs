using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using NoPCL;

namespace Tools
{
	// Windows-style ini file: [Section] and key=value lines, names without case.
	public class NetIniFile
	{
		Dictionary<string, string> m_Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		// The service only reads its ini files: readOnly is true or false alike. A missing file reads as empty.
		public NetIniFile(PclFile file, bool readOnly, Encoding encodingOrNull = null)
		{
			string path = file.GetPath();
			if (!File.Exists(path))
				return;
			string section = "";
			foreach (string raw in File.ReadAllLines(path, encodingOrNull ?? Encoding.UTF8))
			{
				string line = raw.Trim();
				if (line.StartsWith("[") && line.EndsWith("]"))
					section = line.Substring(1, line.Length - 2).Trim();
				else if (line.Length > 0 && line[0] != ';' && line.IndexOf('=') > 0)
				{
					int eq = line.IndexOf('=');
					m_Values[section + "\n" + line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
				}
			}
		}

		public string ReadString(string section, string key, string def)
		{
			string v;
			return m_Values.TryGetValue(section + "\n" + key, out v) ? v : def;
		}

		public int ReadInt(string section, string key, int def)
		{
			int v;
			return int.TryParse(ReadString(section, key, null), out v) ? v : def;
		}

		public bool ReadBool(string section, string key, bool def)
		{
			string v = ReadString(section, key, null);
			if (v == null)
				return def;
			v = v.ToLowerInvariant();
			return v == "1" || v == "true" || v == "yes";
		}
	}
}
