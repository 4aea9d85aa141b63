/*
 * Holds the engine binding that the whole core reaches through
 * g_DefaultEnginePlatformApi.OsWrapper. It preinitializes the engine at most once per process
 * after a successful attempt.
 */
using CPC.Customization;

namespace CPC.Engines.ProgEngine
{
	// The core's hold on the engine binding.
	public class EnginePlatformApiCPCImp
	{
		/// <summary>
		/// Graph, ProgEngineManager, StaticEngine and RecordProcessID dereference this, so it must
		/// be set before any of them is used.
		/// </summary>
		public static EnginePlatformApiCPCImp g_DefaultEnginePlatformApi;

		static bool g_bPreinited;

		public IEnginePlatformApi OsWrapper { get; private set; }
		public EngineBackApiOwner _BackApi { get { return OsWrapper.BackApiOwner; } }

		public EnginePlatformApiCPCImp(IEnginePlatformApi api)
		{
			OsWrapper = api;
			// Also sets the binding's own static, so the most recently constructed instance is the
			// one both places hold.
			IEnginePlatformApi.g_EnginePlatformApi = api;
		}

		// The engine is preinitialized once a process, in service mode.
		public bool PreinitIfNeed(EngineInitParams param, string logPath, ELogMode logMode, ref string err)
		{
			// The flag is only set on success, so a call after a failed preinit tries again.
			if (g_bPreinited)
				return true;
			// Logging is switched on before preinit, so the preinit is logged too.
			OsWrapper.EnAPI_EnableLog(logPath, logMode == ELogMode.ENABLED ? 1 : 0);
			g_bPreinited = OsWrapper.EnAPI_Preinit(false, param.configPath, false, false, true, (int)CpcEnginesCustomManager.EngineModeMask, "", true, false);
			if (!g_bPreinited)
				err = OsWrapper.GetErrorMessageText() ?? "Engine preinit failed";
			return g_bPreinited;
		}
	}
}
