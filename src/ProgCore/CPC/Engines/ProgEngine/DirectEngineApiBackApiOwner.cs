/*
 * Implements the engine's callback interface for the service. It maps the few callbacks the
 * service needs onto the host owner, the EPG storage and the shared engine events, and leaves the
 * rest empty. Callbacks that change record state or the dynamic url are queued on NetServiceSync
 * instead of being handled on the engine's calling thread.
 */
using System;
using BaseEngine;
using BaseTypes;
using CPC.Scheduler;
using EPG;
using ProgDVBPlatformDependedCode;

namespace CPC.Engines.ProgEngine
{
	// Takes the engine's calls into the service. Record and url changes run on the service's thread
	// (NetServiceSync); video, subtitles, surfaces and the other player calls have no screen in a service.
	public class DirectEngineApiBackApiOwner : EngineBackApiOwner, IDirectEngineApiBackApiOwner
	{
		public void OnNotSupportedChannel(string url, string type, int operation, bool permanent)
		{
			// The type is matched against "ac3" case-insensitively, and an empty type is passed on
			// as null.
			CpcApi2.Owner.Dlg_NotSupportError(string.Equals(type, "ac3", StringComparison.OrdinalIgnoreCase), string.IsNullOrEmpty(type) ? null : type);
		}

		public void OnAddEpgEvent(int sid, UInt64 transponderID, uint devID, int tid, int nid, int content, Int64 utcTime, int duration, string text)
		{
			// utcTime is read as seconds after 1970-01-01 UTC and duration as seconds. For
			// example, 86400 and 3600 give a one-hour event starting 1970-01-02 00:00 UTC.
			EpgInstance.MainStorage.AddEvent(new EpgEvent
			{
				m_ChannelID = new ChannelID { m_DevID = new DeviceID(devID), m_TransponderID = transponderID, m_SID = sid },
				m_UtcStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(utcTime),
				m_Duration = TimeSpan.FromSeconds(duration),
				m_Title = text
			});
		}

		public void OnUpdateRecordState(RecordProcessID id, string fnameOrNull, ERecordUpdateType type, ESchedulerCommand finalAction)
		{
			// Queuing keeps updates to the active-record list and the record-state handlers on the
			// service's thread.
			NetServiceSync.Add(() => StaticEngineEvents.OnUpdateRecordState(id, type, fnameOrNull, finalAction));
		}

		public void OnUpdateDynamicUrl(GraphID graphID, string channel)
		{
			// With no channel text, the graph's current channel is asked from the engine. Parsing
			// happens here, before queuing, so malformed text throws on the engine's thread.
			Channel0 ch = Channel0.Parse(channel ?? EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi.OsWrapper.EnAPI_Graph_GetChannel(graphID));
			NetServiceSync.Add(() => UpdateDynamicUrl(graphID, ch));
		}

		public void OnPlaybackFinished(GraphID graphID, int framesOrMinus, int durationMS, int scale100ms)
		{
			// A non-negative frame count reports a speed measurement; a negative one means file
			// playback ended.
			if (framesOrMinus >= 0)
				CpcApi2.Owner.Dlg_SpeedResult(framesOrMinus, durationMS, scale100ms);
			else
				CpcApi2.Owner.OnFinishFilePlayback(graphID);
		}

		public void OnRemoteControlKey(string key)
		{
			CpcApi2.Owner.SendRemoteControlKey(key);
		}

		public void UiCall(bool async)
		{
			// Async queues the engine's UI call on the service thread; otherwise it runs at once
			// on the calling thread.
			if (async)
				NetServiceSync.Add(() => EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi.OsWrapper.EnAPI_UIThreadCall());
			else
				EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi.OsWrapper.EnAPI_UIThreadCall();
		}

		/// <summary>
		/// The remaining callbacks are accepted and ignored.
		/// </summary>
		public void OnVideoSize(int graphid, int w, int h, int ratioX, int ratioY) { }
		public void OnGraphEvent(int eventID, int graphID, ulong param) { }
		public void OnChangeTunerState(GraphID graphID, int state, int bufferLevel, int peers) { }
		public void OnMediaProperties(GraphID graphID, string mt) { }
		public void OnAfterScanTransponder(bool locked) { }
		public void OnTextSubtitles(GraphID graphID, int charsPerLine, string text) { }
		public void OnBitmapSubtitles(GraphID graphID, BitmapSubtitlesParams p) { }
		public void OnOnUiCommand(int cmd, uint uiParam, string data) { }
		public void OnChannelTextInfo(ChannelTextInfo info, string channel) { }
		public void OnMPOpenUrl(GraphID graphID, int setChID, string url) { }
		public void OnChangePlaybackMode(GraphID graphID, int setChID, int mode) { }
		public void OnMosaicImage(Mosaic.EResult result, string chID, IntPtr hBmp) { }
		public void OnRequestRecreateOfSurface(GraphID graphID) { }
		public void OnOnChangeSpdifOverPcmMode(bool spdif) { }
	}
}
