using System.IO;
using Tools;

namespace CPC.Engines.Settings
{
	public class RecordSettings
	{
		public string m_Folder;

		// The engine hands the recorded stream to the program, which writes the file.
		public static bool m_AndroidMediaStoreMode;
	}

	// [AVManager_Record] Folder (default: Record in the data folder) and AndroidMediaStoreMode, ProgTV.win.ini before ProgTV.ini.
	public static class EnginesSettings
	{
		public static RecordSettings Record = new RecordSettings();

		public static void Load2(NetIniFile os, NetIniFile common, string prefix)
		{
			string def = Path.Combine(MyFolders.GetApplicationDataPath().GetPath(), "Record");
			Record.m_Folder = os.ReadString(prefix + "AVManager_Record", "Folder", common.ReadString(prefix + "AVManager_Record", "Folder", def));
			RecordSettings.m_AndroidMediaStoreMode = os.ReadBool(prefix + "AVManager_Record", "AndroidMediaStoreMode", common.ReadBool(prefix + "AVManager_Record", "AndroidMediaStoreMode", false));
		}
	}
}
