// Stand-in for Windows power control: it logs the request and never powers this machine off.
using CPC.Scheduler;

namespace CommonWin32
{
	public static class SleepControl
	{
		public static void PowerOff(bool force)
		{
			Request("Power off" + (force ? " (forced)" : ""));
		}

		public static void Sleep(bool hibernate)
		{
			Request(hibernate ? "Hibernate" : "Sleep");
		}

		static void Request(string what)
		{
			SchedulerProcessor.Log("SleepControl stand-in: " + what + " requested");
		}
	}
}
