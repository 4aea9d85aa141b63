using BaseEngine;
using CPC.Engines;
using CPC.Engines.ProgEngine;
using CPC.Scheduler;
using UIC.Engines.ProgEngine.UIPlayerForProgEngine.MediaPlayerPlus;

namespace CPC.PlatformDepended
{
	// What each platform makes for the playback engines; the platform's code registers it.
	public abstract class IPlaybackEnginesCreator
	{
		public static IPlaybackEnginesCreator g_Creator;

		public virtual IBaseEngine Engines_CreatePlaybackEngine(GraphID graphID, EPlaybackEngineType way, ref string error)
		{
			if (way == EPlaybackEngineType.ENGINE_TYPE_PROGENGINE)
				return new ProgEngineManager();
			error = "No engine " + way;
			return null;
		}

		public abstract BaseUIPlayerImplementation IMediaPlayerPlusOwner_CreatePlayerImplementation(MediaPlayerOwnerForEngine owner);
		public abstract IUIPlayerForProgEngineManager CreatePlayerForProgEngineManager(ProgDvbGraph en, IEnginePlatformApi api);
	}

	// The operating system's own scheduler, which wakes the machine for a recording.
	public abstract class ISchedulerPlatformApi
	{
		public static ISchedulerPlatformApi g_Api;

		public abstract bool AddSchedulerJobInOs(SchedulerItem item);
		public abstract bool DeleteSchedulerJobInOS(SchedulerItem item);
	}
}
