/*
 * Gives the two-letter ISO code of the current system region.
 */
using System.Globalization;

namespace CommonWin32
{
	public static class NetServiceLocalization
	{
		public static string Win32GetLocalRegion()
		{
			return RegionInfo.CurrentRegion.TwoLetterISORegionName;
		}
	}
}
