using System.Collections.Generic;
using BaseTypes;
using Providers;

namespace Tools
{
	// A channel url may carry packed options after '^' ("url^option=value"): the engine gets the url alone.
	public static class PackedUrlInfo
	{
		public static Channel CopyOfChannelWithUnpackedUrl2(Channel ch, List<ProviderParams> p)
		{
			if (ch == null)
				return null;
			Channel copy = ch.ToNormalChannel();
			// Cuts at the first '^': "u^a=1^b=2" gives "u". A url without '^' stays whole.
			int i = copy.m_Url.IndexOf('^');
			if (i >= 0)
				copy.m_Url = copy.m_Url.Substring(0, i);
			return copy;
		}
	}
}
