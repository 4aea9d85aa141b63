/*
 * Lists every call the native engine makes into the program. DirectEngineApiBackApiOwner
 * implements it for the service.
 */
using System;
using BaseEngine;
using CPC.Scheduler;

namespace CPC.Engines.ProgEngine
{
	// Receives the native engine's calls (EngineWrapper.ProgEngine.DirectEngineApiBackApi).
	public interface IDirectEngineApiBackApiOwner
	{
		void OnVideoSize(int graphid, int w, int h, int ratioX, int ratioY);
		void OnGraphEvent(int eventID, int graphID, ulong param);
		void OnChangeTunerState(GraphID graphID, int state, int bufferLevel, int peers);
		void OnNotSupportedChannel(string url, string type, int operation, bool permanent);
		void OnMediaProperties(GraphID graphID, string mt);
		/// <summary>
		/// DirectEngineApiBackApiOwner reads utcTime as Unix seconds and duration as seconds.
		/// </summary>
		void OnAddEpgEvent(int sid, UInt64 transponderID, uint devID, int tid, int nid, int content, Int64 utcTime, int duration, string text);
		void OnAfterScanTransponder(bool locked);
		/// <summary>
		/// The type says whether the recording started, completed or failed; finalAction is what
		/// the machine should do afterwards.
		/// </summary>
		void OnUpdateRecordState(RecordProcessID id, string fnameOrNull, ERecordUpdateType type, ESchedulerCommand finalAction);
		void OnTextSubtitles(GraphID graphID, int charsPerLine, string text);
		void OnBitmapSubtitles(GraphID graphID, BitmapSubtitlesParams p);
		void OnUpdateDynamicUrl(GraphID graphID, string channel);
		/// <summary>
		/// A non-negative framesOrMinus carries a speed measurement; a negative one marks the end
		/// of file playback.
		/// </summary>
		void OnPlaybackFinished(GraphID graphID, int framesOrMinus, int durationMS, int scale100ms);
		void OnOnUiCommand(int cmd, uint uiParam, string data);
		void OnRemoteControlKey(string key);
		void OnChannelTextInfo(ChannelTextInfo info, string channel);
		void OnMPOpenUrl(GraphID graphID, int setChID, string url);
		void OnChangePlaybackMode(GraphID graphID, int setChID, int mode);
		/// <summary>
		/// async asks for the engine's UI-thread call to be queued rather than run at once.
		/// </summary>
		void UiCall(bool async);
		void OnMosaicImage(Mosaic.EResult result, string chID, IntPtr hBmp);
		void OnRequestRecreateOfSurface(GraphID graphID);
		void OnOnChangeSpdifOverPcmMode(bool spdif);
	}
}
