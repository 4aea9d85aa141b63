/*
 * Entry point. After NoPCL is initialized, a single argument of install or uninstall, in any
 * letter case, registers or removes the service and exits. Any other command line runs Service1
 * under the service control manager.
 */
using System;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Configuration.Install;
using Tools;
using NoPCL;
using NoPCLImp;
using CommonWin32.ProgDvbExtAPI;

namespace NetSchedulerService
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static void Main()
		{
            NoPCLImp.NoPLCImpementation.Init(null);

            string[] cmdl = Environment.GetCommandLineArgs();
			if (cmdl != null && cmdl.Length == 2)
			{
				if (cmdl[1].ToLower() == "install")
				{
					Log log = new Log(null, "", false);
					NtService.InstallProgService(false);

					return;
				}
				else if (cmdl[1].ToLower() == "uninstall")
				{
					Log log = new Log(null, "", false);
					NtService.InstallProgService(true);
					return;
				}
			}
            ServiceBase.Run(new Service1());
        }
    }
}
