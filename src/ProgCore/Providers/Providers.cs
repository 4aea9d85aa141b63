using System;
using BaseEngine;
using BaseTypes;

namespace Providers
{
	public class MetaProvider { }

	public class TvSourceItem
	{
		public enum EObjectFindMode { OBJECT_MODE_ALL }
	}

	// What the engine needs of a provider to tune: its device.
	public class ProviderParams
	{
		public DeviceID m_DevID;
		public string m_Name;

		public override string ToString()
		{
			return m_DevID.m_ID + ":" + m_Name;
		}
	}
}

namespace Providers.Satellite.Objects
{
	public class Lnb { }
	public class Positioner { }
	public class Switch { }
}

namespace Providers.OTTBase
{
	public class GetUrlBaseParams
	{
		public Channel m_Channel;

		// The provider checks the channel to open; the graph, source channel, time and way are the caller's context.
		public GetUrlBaseParams(GraphID graphID, Channel channel, Channel sourceChannel, DateTime utcTime, EPlayerWay way)
		{
			m_Channel = channel;
		}
	}
}
