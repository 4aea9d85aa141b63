// Stand-in for FFmpeg DLL preloading: the engine stand-in needs no FFmpeg, so there is nothing to preload.
using CPC.Scheduler;

namespace CommonWin32
{
	public static class WinApiWrapper
	{
		public static void PreloadFFmpeg(string appPath)
		{
			SchedulerProcessor.Log("WinApiWrapper stand-in: no FFmpeg to preload from " + appPath);
		}
	}
}
