/*
 * Declares the engine-binding types the core passes around. Many are empty placeholders that only
 * satisfy signatures; the few with members carry preinit, subtitle and channel-info data.
 */
using System;
using BaseEngine;
using BaseTypes;

namespace CPC.Engines.ProgEngine
{
	/// <summary>
	/// PreinitIfNeed turns ENABLED into 1 and anything else into 0.
	/// </summary>
	public enum ELogMode { DISABLED, ENABLED }
	public enum EApplicationState { }
	public enum EStateMode { Tuner }
	public enum ENetworkConnectionStatus { }
	public enum EModuleListType { Devices }
	public enum EDiseq12PositionerCmd { }
	public enum EVideoRenderCaps { None }
	public enum EVideoParamID { }
	public enum EEngineCodecsCaps { None }
	public enum EObjectType { }
	public enum EScannerMode { }
	public enum ECIMenuCmd { }
	public enum EDialogResult { Cancel }

	public class MySurfaceWrapper { }
	public class GraphPlaybackInfo { }
	public class TimeShiftStatus { }
	public class ModuleInfo { }
	public class TransponderInfo { }
	public class ProgDvbGraph { }
	public interface IUIPlayerForProgEngineManager { }
	public interface IVideoPanelOfPlayer { }
	public interface IEqualizerImplementation { }

	public class DeviceInfo
	{
		public enum EAttributes { }
	}

	public class Mosaic
	{
		public enum EResult { }
	}

	/// <summary>
	/// Passed to the engine's preinit as its configuration path.
	/// </summary>
	public class EngineInitParams
	{
		public string configPath;
	}

	public class BitmapSubtitlesParams
	{
		/// <summary>
		/// Nullable, so a subtitle may come without a native bitmap handle.
		/// </summary>
		public IntPtr? NativeBitmap;
		public int DataSize;
		public bool ext, last;
		public float Left, Top, Right, Bottom;
		public int DisplayWidth, DisplayHeight;
	}

	public class ChannelTextInfo
	{
		public GraphID m_GraphID;
		public Channel0 m_Channel0;
		/// <summary>
		/// Fields named OrMinus use a negative value for "not known".
		/// </summary>
		public int m_AudioPresentOrMinus, m_VideoPresentOrMinus, m_BitrateBPS;
		public bool m_bFirstMarkOnChannel, m_bIsHtmlLink, m_bIsTsTransport, m_bNotHttpRedirect, m_bTimeShiftOverNetModule;
		public TimeSpan m_ContectDuration;
		public long m_ContectSize;
		public string m_Name, m_Genre, m_WebSite, m_Description;
	}
}
