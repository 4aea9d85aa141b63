/*
 * Holds the shared list of providers and finds the first one whose device ID number matches, or
 * null.
 */
using System.Collections.Generic;
using BaseTypes;

namespace Providers
{
	public class ProvidersManager
	{
		public static ProvidersManager _m = new ProvidersManager();

		public List<Provider> m_List = new List<Provider>();

		public Provider FindProviderForDeviceID(DeviceID devID)
		{
			return m_List.Find(p => p.m_Params.m_DevID.m_ID == devID.m_ID);
		}
	}
}
