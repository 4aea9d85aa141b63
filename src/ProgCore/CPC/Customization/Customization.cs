/*
 * Holds process-wide switches for platform, codecs and engine modes.
 */
using System;

namespace CPC.Customization
{
	public enum ECpcPlatform { Win }

	/// <summary>
	/// Values are combined into EngineModeMask, which is passed to the engine's preinit as an int.
	/// </summary>
	[Flags]
	public enum EEngineCustomMode
	{
		DVB = 1,
		CAN_SWITCH_AUDIO_ONLY_WITHOUT_VIDEO_CHANGE = 2,
		WMV_DVB_MUSIC_SPLITTER = 4
	}

	public static class GlobalCPC
	{
		public const string AppFolderName = "ProgDVB";
		public static ECpcPlatform CpcPlatform;
		public static bool IsWinCodecsMode;
		public static string ApplicationName;
	}

	public static class CpcEnginesCustomManager
	{
		public static EEngineCustomMode EngineModeMask;
	}
}
