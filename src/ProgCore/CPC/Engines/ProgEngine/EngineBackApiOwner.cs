/*
 * Holds the handlers that engine callbacks end in, and lets subclasses raise them. Subscriptions
 * made through any instance land in the same static delegates.
 */
using BaseEngine;
using BaseTypes;

namespace CPC.Engines.ProgEngine
{
	public delegate void UpdateDynamicUrlHandler(GraphID graphID, Channel0 ch);
	public delegate void RequestDownloadClipInPlaceOfRecordHandler(GraphID graphID, bool closeGraph);

	// The events that the engine's calls end in. There is one native engine a process: the handlers are shared.
	public class EngineBackApiOwner
	{
		/// <summary>
		/// Static, so adding a handler through one instance makes it fire for calls raised through
		/// every instance.
		/// </summary>
		static UpdateDynamicUrlHandler g_UpdateDynamicUrl;
		static RequestDownloadClipInPlaceOfRecordHandler g_RequestDownloadClipInPlaceOfRecord;

		public void UpdateDynamicUrl_AddEvent(UpdateDynamicUrlHandler h) { g_UpdateDynamicUrl += h; }
		public void UpdateDynamicUrl_RemoveEvent(UpdateDynamicUrlHandler h) { g_UpdateDynamicUrl -= h; }
		public void RequestDownloadClipInPlaceOfRecord_AddEvent(RequestDownloadClipInPlaceOfRecordHandler h) { g_RequestDownloadClipInPlaceOfRecord += h; }
		public void RequestDownloadClipInPlaceOfRecord_RemoveEvent(RequestDownloadClipInPlaceOfRecordHandler h) { g_RequestDownloadClipInPlaceOfRecord -= h; }

		protected void UpdateDynamicUrl(GraphID graphID, Channel0 ch)
		{
			// Copying to a local first means a handler removed on another thread between the check
			// and the call cannot leave a null delegate to invoke.
			UpdateDynamicUrlHandler h = g_UpdateDynamicUrl;
			if (h != null)
				h(graphID, ch);
		}
	}
}
