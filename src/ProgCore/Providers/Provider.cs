using BaseTypes;
using CPC.Engines;
using Providers.OTTBase;

namespace Providers
{
	// A TV source: one device of the engine and the channels it receives.
	public class Provider
	{
		public ProviderParams m_Params;
		public ETunerType m_TunerType;

		public Provider(DeviceID devID, string name, ETunerType tunerType)
		{
			m_Params = new ProviderParams { m_DevID = devID, m_Name = name };
			m_TunerType = tunerType;
		}

		// A channel opens through its own device, or one of its tuner type.
		public bool UpdateDynamicUrlBeforeOpenChannel(GetUrlBaseParams p, GetUrlBaseCommandResultImpl result, bool isUrlUpdate)
		{
			return p.m_Channel != null && (p.m_Channel.m_ID.m_DevID.m_ID == m_Params.m_DevID.m_ID || p.m_Channel.m_TunerType == m_TunerType);
		}
	}
}
