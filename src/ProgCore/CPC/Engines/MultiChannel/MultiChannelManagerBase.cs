using BaseEngine;
using CPC.Engines.ProgEngine;

namespace CPC.Engines.MultiChannel
{
	public interface IBackgroundRecordPage { }
	public interface IPipPanelsPage { }
	public interface IVideoPage { }
	public class BackgroundPageStatic { }
	public class PipPanelsPageStatic { }

	// The pages that show a program's graphs; the program says how each is made.
	public abstract class MultiChannelManagerBase
	{
		public static MultiChannelManagerBase g_MultiChannelManagerBase;
		static UpdateRecordStateHandler g_OnRecordEnd;

		public abstract IBackgroundRecordPage IMultiChannelCreator_CreateBackgroundRecordPage(MultiChannelManagerBase m, BackgroundPageStatic recStatic);
		public abstract IPipPanelsPage IMultiChannelCreator_CreatePipPanelsPage(MultiChannelManagerBase m, PipPanelsPageStatic pipStatic);
		public abstract IVideoPage IMultiChannelCreator_ChannelVideoPage(MultiChannelManagerBase m, GraphID id, string caption);
		public abstract void RemoveEmptyBlackPanel();
		protected abstract void OnRemoveOfLastPlaybackGraph();
		protected abstract void ChangeCurrentGraphForOSD(GraphID currentGraphID);

		// When a recording ends with no other left, the last graph goes. The newest manager gets the event.
		public void InitEvents()
		{
			// Removing the previous handler first keeps one subscription however often InitEvents
			// runs, and only the newest manager keeps it. Without this, each call would add a
			// handler and OnRemoveOfLastPlaybackGraph would run once per call.
			StaticEngineEvents.UpdateRecordState -= g_OnRecordEnd;
			g_OnRecordEnd = (id, type, fname, cmd) =>
			{
				// Any update but STARTED counts as an end. The last graph goes only once
				// IsAnyRecording is false, so one recording ending while another runs removes
				// nothing.
				if (type != ERecordUpdateType.STARTED && !RecordProcessID.IsAnyRecording())
					OnRemoveOfLastPlaybackGraph();
			};
			StaticEngineEvents.UpdateRecordState += g_OnRecordEnd;
		}
	}
}
