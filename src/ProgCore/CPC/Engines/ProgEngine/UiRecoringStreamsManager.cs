/*
 * Writes recordings whose data the engine passes to the program. One open file per record number
 * lives in a locked dictionary from StartRecording until StopRecording.
 */
using System.Collections.Generic;
using System.IO;

namespace CPC.Engines.ProgEngine
{
	// Recordings that the engine streams through the program (useUiReceiver): the program writes the file.
	public static class UiRecoringStreamsManager
	{
		static Dictionary<int, FileStream> g_Streams = new Dictionary<int, FileStream>();

		public static bool StartRecording(int recordID, string fname, string mime)
		{
			try
			{
				lock (g_Streams)
					g_Streams[recordID] = new FileStream(fname, FileMode.Create, FileAccess.Write, FileShare.Read);
				return true;
			}
			catch (IOException)
			{
				// Only I/O errors are turned into false; other exceptions propagate.
				return false;
			}
		}

		/// <summary>
		/// Returns the bytes written, or 0 when no file is open for the id.
		/// </summary>
		public static int ReceiveTRaffic(int recordID, byte[] data)
		{
			FileStream fs;
			lock (g_Streams)
			{
				if (!g_Streams.TryGetValue(recordID, out fs))
					return 0;
				// Writing under the lock keeps StopRecording from disposing the stream in the
				// middle of a write.
				fs.Write(data, 0, data.Length);
			}
			return data.Length;
		}

		public static void StopRecording(int recordID)
		{
			lock (g_Streams)
			{
				FileStream fs;
				if (g_Streams.TryGetValue(recordID, out fs))
				{
					fs.Dispose();
					g_Streams.Remove(recordID);
				}
			}
		}
	}
}
