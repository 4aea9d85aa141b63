using System;
using System.IO;
using NoPCL;

namespace Tools
{
	// A text log file in a folder; a log without a folder writes to the console.
	public class Log
	{
		public static Log _m; // the first log made: the program's own

		string m_FileName;
		bool m_bEnabled;

		public Log(PclFolder folderOrNull, string fname, bool enabled)
		{
			m_FileName = folderOrNull == null ? null : folderOrNull.OpenFileInfo(fname).GetPath();
			m_bEnabled = enabled;
			if (_m == null)
				_m = this;
		}

		public void Write(string text)
		{
			string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + text;
			if (m_FileName == null)
			{
				Console.WriteLine(text);
				return;
			}
			if (!m_bEnabled)
				return;
			lock (this)
			{
				try
				{
					File.AppendAllText(m_FileName, line + Environment.NewLine);
				}
				catch (Exception)
				{
				}
			}
		}
	}

	// Startups.log: one line for each start of the program.
	public class StartupLog : Log
	{
		public static StartupLog _mWR;

		public StartupLog(PclFolder folder, string fname, bool enabled)
			: base(folder, fname, enabled)
		{
			Write("Start of " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name);
		}
	}
}
