/*
 * Provides the Win32 platform pieces that a playback engine asks for. Engine creation is passed
 * straight to the base class, and no UI player implementation is produced. The manager built for a
 * ProgDvbGraph leaves most hooks empty. Only pause, volume and equalizer lookup reach the engine
 * platform API.
 */
using CommonWin32;

using BaseEngine;
using CPC.Engines;
using CPC.Engines.ProgEngine;
using UIC.Engines.ProgEngine.UIPlayerForProgEngine.MediaPlayerPlus;
using CPC.PlatformDepended;


namespace ProgDVBPlatformDependedCode
{
	class Win32PlaybackEnginesCreator : IPlaybackEnginesCreator
	{
		public override IBaseEngine Engines_CreatePlaybackEngine(GraphID graphID, EPlaybackEngineType way, ref string error)
		{
			return base.Engines_CreatePlaybackEngine(graphID, way, ref error);
		}
		public override BaseUIPlayerImplementation IMediaPlayerPlusOwner_CreatePlayerImplementation(MediaPlayerOwnerForEngine owner)
		{
            // Callers always get null here, so no UI player implementation exists on this platform
            // path.
            return null;
		}

		public override IUIPlayerForProgEngineManager CreatePlayerForProgEngineManager(ProgDvbGraph en, IEnginePlatformApi api)
		{
			// The graph is stored in the manager, but none of the manager's methods read it back.
			return new ProgDVBUIPlayerForProgEngineManager(en);
		}

		public class ProgDVBUIPlayerForProgEngineManager : IUIPlayerForProgEngineManager
		{
			ProgDvbGraph _ProgDvbGraph;

			public ProgDVBUIPlayerForProgEngineManager(ProgDvbGraph en)
			{
				this._ProgDvbGraph = en;
			}
			public bool IsPipSupported()
			{
				return true;
			}
			public void BeforeSetChannel(BaseTypes.EPlayerWay mode, int setChannelID, BaseTypes.Channel ch)
			{
			}
			public void PlayUrl(int setChannelID, string url, bool froceStop)
			{
			}
			public void SetSurface(MySurfaceWrapper s, string debugStr)
			{
			}
			public void OnStopChannel()
			{
			}
			public bool Engine_Pause(GraphID id)
			{
				// Pause goes to the default platform API's OS wrapper for the given graph, not to
				// the stored graph, and its result is returned as is.
				return EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi.OsWrapper.EnAPI_Graph_Pause(id);
			}
			public void Engine_StopBeforUseTimeShift()
			{				
			}
			public void SetVideoPanelInterface(IVideoPanelOfPlayer ipi)
			{
			}
			public void ChangePlaybackMode(int setChID, BaseTypes.EPlayerWay mode)
			{
			}
			public void SetVolume(float volumeLog, float volumeLine)
			{
				// Only the linear volume is used. It is scaled to a whole percent and truncated,
				// so 0.755 becomes 75. volumeLog is ignored.
				IEnginePlatformApi.g_EnginePlatformApi.EnAPI_SetVolume_loc((int)(volumeLine * 100));
			}
			public IEqualizerImplementation Engine_GetEqualizer(bool force, out bool isPossibleNow, IEqualizerImplementation engineApi)
			{
				// isPossibleNow is true only in the ST_PLUGIN state. Null is returned only for
				// NOT_SUPPORTED. Every other state returns the caller's engineApi unchanged, even
				// when it is not usable now.
				IEnginePlatformApi.EAPState ap = IEnginePlatformApi.g_EnginePlatformApi.EnAPI_AP_IsPressent();
				isPossibleNow = ap == IEnginePlatformApi.EAPState.ST_PLUGIN;
				switch (ap)
				{
					case IEnginePlatformApi.EAPState.NOT_SUPPORTED:
						return null;
					default: 
						break;
				}
				return engineApi;
			}
		}
	}
}
