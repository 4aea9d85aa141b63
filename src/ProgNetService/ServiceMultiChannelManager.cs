/*
 * Multi-channel manager for the service, which has no UI. Its page factories return null, so no
 * background record, PiP or video pages are created. The panel, last-graph and OSD hooks do
 * nothing.
 */
using CPC.Engines.MultiChannel;

using BaseEngine;
using CPC.Engines;

namespace NetSchedulerService
{
	class ServiceMultiChannelManager : MultiChannelManagerBase
	{
		public override CPC.Engines.MultiChannel.IBackgroundRecordPage IMultiChannelCreator_CreateBackgroundRecordPage(MultiChannelManagerBase m, BackgroundPageStatic recStatic)
		{
			return null;
		}
		public override CPC.Engines.MultiChannel.IPipPanelsPage IMultiChannelCreator_CreatePipPanelsPage(MultiChannelManagerBase m, PipPanelsPageStatic pipStatic)
		{
			return null;
		}
		public override IVideoPage IMultiChannelCreator_ChannelVideoPage(MultiChannelManagerBase m, BaseEngine.GraphID id, string caption)
		{
			return null;
		}
		public override void RemoveEmptyBlackPanel()
		{
		}

		protected override void OnRemoveOfLastPlaybackGraph()
		{
		}

		protected override void ChangeCurrentGraphForOSD(GraphID currentGraphID)
		{
		}
	}
}
