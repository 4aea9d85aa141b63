/*
 * Holds the current playback engine and creates it through the registered IPlaybackEnginesCreator.
 */
using BaseEngine;
using CPC.PlatformDepended;
using CPC.Scheduler;

namespace CPC.Engines
{
	// The playback engine of the program and its graphs.
	public static class Main
	{
		public static class Engines
		{
			public static IBaseEngine Current;
		}

		public static Graph GetGraph(GraphID id)
		{
			IBaseEngine e = Engines.Current;
			return e == null ? null : e.GetGraph(id);
		}

		public static bool CreatePlaybackWayEngineIfNeedHelper(EPlaybackEngineType type, bool force)
		{
			// An existing engine is kept unless force is set.
			if (Engines.Current != null && !force)
				return true;
			string err = "";
			// IPlaybackEnginesCreator.g_Creator must be registered first. On failure, the
			// creator's error text goes to the scheduler log and false is returned.
			Engines.Current = IPlaybackEnginesCreator.g_Creator.Engines_CreatePlaybackEngine(GraphID.Invalid(), type, ref err);
			if (Engines.Current == null)
				SchedulerProcessor.Log("Create engine error: " + err);
			return Engines.Current != null;
		}
	}
}
