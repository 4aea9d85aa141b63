/*
 * Starts and stops the native engine, raises record-state events, and reads tuner state.
 */
using BaseEngine;
using BaseTypes;
using CPC.Scheduler;

namespace CPC.Engines.ProgEngine
{
	public delegate void UpdateRecordStateHandler(RecordProcessID id, ERecordUpdateType updateType, string fname, ESchedulerCommand finishComand);

	public static class StaticEngine
	{
		static IEnginePlatformApi Api { get { return EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi.OsWrapper; } }

		public static void Start()
		{
			Api.EnAPI_Start();
		}

		// Closes every graph (their recordings end) and stops the engine.
		public static void Stop()
		{
			// Graphs are closed only when the current engine is a ProgEngineManager.
			ProgEngineManager engine = Main.Engines.Current as ProgEngineManager;
			if (engine != null)
				engine.CloseAll();
			// Cleared before the engine stops, so the next CreatePlaybackWayEngineIfNeedHelper
			// builds a new engine.
			Main.Engines.Current = null;
			Api.EnAPI_Stop();
		}
	}

	public static class StaticEngineEvents
	{
		public static event UpdateRecordStateHandler UpdateRecordState;

		internal static void OnUpdateRecordState(RecordProcessID id, ERecordUpdateType type, string fname, ESchedulerCommand finalAction)
		{
			// STARTED leaves the recording active, while COMPLITED and ERROR take it off the
			// active list before the handlers run.
			if (type != ERecordUpdateType.STARTED)
				RecordProcessID.SetActive(id, false);
			// The local copy guards against a handler being removed between the null check and the
			// call.
			UpdateRecordStateHandler h = UpdateRecordState;
			if (h != null)
				h(id, type, fname, finalAction);
		}
	}

	public static class StaticDevice
	{
		public static string GetTunerState(DeviceID devID)
		{
			return EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi.OsWrapper.EnAPI_ThGetState(devID.m_ID, EStateMode.Tuner);
		}
	}
}
