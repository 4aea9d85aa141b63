/*
 * Sets the core's static slots for making playback engines and for the scheduler's platform API to
 * Windows implementations.
 */
using CPC.PlatformDepended;
using ProgDVBPlatformDependedCode;

namespace Win32PlatformDependedCode
{
	public static class Win32PlatformDependedCodeManager
	{
		// Registers the Windows parts of the core.
		public static void PreInit()
		{
			IPlaybackEnginesCreator.g_Creator = new Win32PlaybackEnginesCreator();
			ISchedulerPlatformApi.g_Api = new Win32SchedulerPlatformApi();
		}
	}
}
