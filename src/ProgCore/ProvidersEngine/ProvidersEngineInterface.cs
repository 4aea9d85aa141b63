using ChList;
using Providers;
using Tools;

namespace ProvidersEngine
{
	// The providers engine: the channel list, the providers and the folders the program hands on.
	public static class ProvidersEngineInterface
	{
		public static InitParameters g_Params;

		public static void Init(InitParameters para, MyDialogOwner ownerOrNull, string commandLine)
		{
			g_Params = para;
			ChannelList._m = para.ChannelList;
			MyFolders.g_LogsPath = para.LogsPath;
			MyFolders.g_ApplicationDataPath = para.ApplicationDataPath;
			MyFolders.g_ApplicationPath = para.ApplicationRootPath;
		}

		// The UI is up: the channels of the providers are there to use.
		public static void AfterInitOfUI()
		{
			CPC.Scheduler.SchedulerProcessor.Log(string.Format("{0} providers for {1}", ProvidersManager._m.m_List.Count, g_Params.ApplicationDataPath.GetPath()));
		}

		public static void Done()
		{
			ProvidersManager._m.m_List.Clear();
			g_Params = null;
		}
	}
}
