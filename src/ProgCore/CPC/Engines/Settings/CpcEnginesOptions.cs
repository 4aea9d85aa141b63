/*
 * Loads the engine log options from the platform ini and the common ini, once per process.
 */
using Tools;

namespace CPC.Engines.Settings
{
	// [Options] LogLevel (0 off, 1 on, 2 full) and LogPath, from ProgTV.win.ini, else ProgTV.ini.
	public static class CpcEnginesOptions
	{
		static bool g_bLoaded;
		static string g_LogPath = "";

		public static ELoggingLevel LogEnabled = ELoggingLevel.Normal;

		public static void LoadSettingsIfFirstTime(NetIniFile os, NetIniFile common)
		{
			// Later calls, even with other files, change nothing.
			if (g_bLoaded)
				return;
			g_bLoaded = true;
			// The platform file's value wins, the common file's value is its default, and Normal
			// applies when neither has the key.
			LogEnabled = (ELoggingLevel)os.ReadInt("Options", "LogLevel", common.ReadInt("Options", "LogLevel", (int)ELoggingLevel.Normal));
			g_LogPath = os.ReadString("Options", "LogPath", common.ReadString("Options", "LogPath", ""));
		}

		public static string GetConfigLogPath()
		{
			return g_LogPath;
		}
	}
}
