/*
 * Installs or uninstalls the service by loading the program's exe, collecting its installer
 * classes that are marked to run, and running them in one transaction. Each step is logged through
 * Log._m, which must be set before the call.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;
using Tools;

namespace CommonWin32.ProgDvbExtAPI
{
	public static class NtService
	{
		// Runs the exe's installers ([RunInstaller(true)]: ProjectInstaller) to install or uninstall the service.
		// Mono's AssemblyInstaller finds no installers, so they are made here.
		public static bool InstallProgService(bool uninstall)
		{
			string exe = CommonFunctions.GetMyExeName();
			string what = uninstall ? "Uninstall" : "Install";
			try
			{
				using (TransactedInstaller ti = new TransactedInstaller())
				{
					foreach (Type t in Assembly.LoadFrom(exe).GetTypes())
					{
						// A type without the attribute yields null, which does not equal Yes, so
						// it is skipped.
						if (typeof(Installer).IsAssignableFrom(t) && RunInstallerAttribute.Yes.Equals(t.GetCustomAttribute<RunInstallerAttribute>()))
						{
							ti.Installers.Add((Installer)Activator.CreateInstance(t));
							Log._m.Write(what + ": " + t.FullName);
						}
					}
					// The installers receive the exe's path through the assemblypath argument.
					ti.Context = new InstallContext(null, new[] { "/assemblypath=" + exe });
					if (uninstall)
						ti.Uninstall(null);
					else
						ti.Install(new Hashtable());
				}
				Log._m.Write(what + " done: " + exe);
				return true;
			}
			catch (Exception e)
			{
				// Any failure is logged and reported as false rather than thrown to the caller.
				Log._m.Write(what + " error: " + e.Message);
				return false;
			}
		}
	}
}
