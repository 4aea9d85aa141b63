/*
 * Hands out the folders that ProvidersEngineInterface.Init sets. Before Init they are null, except
 * the application folder, which falls back to the running assembly's directory through API.Owner.
 */
using System.IO;
using System.Reflection;
using NoPCL;

namespace Tools
{
	// The program's folders, as ProvidersEngineInterface.Init hands them on.
	public static class MyFolders
	{
		internal static PclFolder g_LogsPath;
		internal static PclFolder g_ApplicationPath;
		internal static PclFolder g_ApplicationDataPath;

		public static PclFolder GetLogsPath()
		{
			return g_LogsPath;
		}

		internal static PclFolder GetApplicationDataPath()
		{
			return g_ApplicationDataPath;
		}

		public static PclFolder GetApplicationPath()
		{
			return g_ApplicationPath ?? API.Owner.Folder_FromPath(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
		}
	}
}
