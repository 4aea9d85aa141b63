using CPC.Engines.Settings;

namespace CPC.Engines.ProgEngine
{
	public static class ProgDvbEngineSettings
	{
		// Hands the record settings to the engine; the service plays nothing, so it asks for no codecs.
		public static void ApplySettingsAndCodecs()
		{
			IEnginePlatformApi api = EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi.OsWrapper;
			string rec = "Folder=" + EnginesSettings.Record.m_Folder + "\nUiReceiver=" + (RecordSettings.m_AndroidMediaStoreMode ? 1 : 0);
			api.EnAPI_SetSettings(rec, "", "", "", "", "");
			api.EnAPI_SetCodecs(0, "", false, false);
		}
	}
}
