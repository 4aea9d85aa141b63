namespace ExchangeHub
{
	public class TaskManagerStartParams { }

	// Background tasks of the program (update checks); the service queues none.
	public class TaskManager
	{
		public static TaskManager _m = new TaskManager();

		public TaskManagerStartParams m_Params;

		public void Start(TaskManagerStartParams p)
		{
			m_Params = p;
		}
	}
}

namespace ExchangeHub.AppUpdate
{
	public class VersionParams { }

	public static class HistoryDownloaderTask
	{
		public static string g_Localization;

		public static void SetLocalization(string lang)
		{
			g_Localization = lang;
		}
	}
}
