/*
 * Channel list whose default file path is built from the service's application data folder.
 */
using ChList;

namespace NetSchedulerService
{
	public class ChannelListService : ChannelList
	{
		internal ChannelListService()
			: base(ChannelList.GetDefaultChannelsPath2(ServiceTools.GetApplicationDataPathFolder()))
		{
		}
	}
}
