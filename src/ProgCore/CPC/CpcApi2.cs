/*
 * Holds the host program's callbacks and the locale settings as static state. The engine callbacks
 * in DirectEngineApiBackApiOwner use Owner.
 */
using BaseEngine;

namespace CPC
{
	// What the core asks of the program that hosts it (dialogs, sounds, playback results).
	public static class CpcApi2
	{
		public enum EOptionsPages { General }

		public interface ICpcOwnerApi
		{
			void Dlg_NotSupportError(bool ac3, string typeOrNull);
			void Dlg_SpeedResult(int frames, int durationMS, int scale100ms);
			void SendRemoteControlKey(string key);
			void OnFinishFilePlayback(GraphID graphID);
			void ErrorBeep();
		}

		/// <summary>
		/// Read without a null check by the engine callbacks, so Init has to run before the engine
		/// starts calling back.
		/// </summary>
		public static ICpcOwnerApi Owner;

		public static void Init(ICpcOwnerApi owner)
		{
			Owner = owner;
		}
	}

	public static class Loc
	{
		public static string g_CountryCode;
		public static string g_Locale;

		public static void InitWithoutUIC(string countryCode, string locale)
		{
			g_CountryCode = countryCode;
			g_Locale = locale;
		}
	}
}
