/*
 * Win32 scheduler hook: adding a job to the OS always reports false, while deleting a job is
 * passed on to Win32TaskScheduler.
 */
using CommonWin32;
using CPC.PlatformDepended;
using Microsoft.Win32;

namespace ProgDVBPlatformDependedCode
{
	class Win32SchedulerPlatformApi:ISchedulerPlatformApi
	{
		#region ISchedulerPlatformApi Members

        public override bool AddSchedulerJobInOs(CPC.Scheduler.SchedulerItem item)
		{
            return false;
		}

		public override bool DeleteSchedulerJobInOS(CPC.Scheduler.SchedulerItem item)
		{
			return Win32TaskScheduler.DeleteSchedulerJobInOS(item);
		}

		#endregion
	}
}
