// Stand-in for the Windows Task Scheduler: it logs the request and answers true.
using CPC.Scheduler;

namespace CommonWin32
{
	public static class Win32TaskScheduler
	{
		public static bool DeleteSchedulerJobInOS(SchedulerItem item)
		{
			SchedulerProcessor.Log("Win32TaskScheduler stand-in: delete job " + item.m_ID);
			return true;
		}
	}
}
