/*
 * Checks the service process from the outside: installing and uninstalling through its own command
 * line, starting and stopping under mono-service, keeping earlier logs, and running with logging
 * switched off.
 */
using System.IO;
using Xunit;

namespace ProgNetService.Tests
{
	public class ServiceTests
	{
		[Fact]
		public void InstallAndUninstallRunProjectInstaller()
		{
			using (ServiceHost h = new ServiceHost())
			{
				// Each command runs the copied exe with mono and must print its done line.
				Assert.Contains("Install done: ", ServiceHost.Run("mono", "ProgNetService.exe install", h.Dir));
				Assert.Contains("Uninstall done: ", ServiceHost.Run("mono", "ProgNetService.exe uninstall", h.Dir));
			}
		}

		[Fact]
		public void StartsAndStopsUnderMonoServiceAndStepsLogHistory()
		{
			using (ServiceHost h = new ServiceHost())
			{
				h.Start();
				Assert.Contains("CComunication OK", h.Log);
				Assert.Contains("StartScheduler OK", h.Log);
				Assert.Contains("Start of ProgNetService", h.Read("Logs/Service/Startups.log"));
				h.Stop();
				Assert.Contains("Stoped", h.Log);
				// A clean stop removes the ProgService.server marker.
				Assert.False(File.Exists(h.Data + "ProgService.server"));

				string first = h.Log;
				h.Start();
				h.Stop();
				// Each start moves the previous log one step down: the first run's log is in prev1
				// after the second run.
				Assert.Equal(first, h.Read("Logs/Service/prev1/Scheduler.log"));
				string second = h.Log;
				for (int i = 0; i < 3; i++)
				{
					h.Start();
					h.Stop();
				}
				// The second run's log moves from prev1 to prev3 over three more runs, and no
				// prev4 is kept.
				Assert.Equal(second, h.Read("Logs/Service/prev3/Scheduler.log"));
				Assert.False(Directory.Exists(h.Data + "Logs/Service/prev4"));
			}
		}

		[Fact]
		public void RunsWithoutLogFilesWhenLogsAreOff()
		{
			using (ServiceHost h = new ServiceHost("[Options]\nLogLevel=0\n"))
			{
				// With LogLevel=0 the log never says Begin RunThread, so Start waits only for the
				// server marker.
				h.Start(null);
				h.Stop();
				Assert.Empty(Directory.GetFiles(h.Data + "Logs", "*", SearchOption.AllDirectories));
			}
		}
	}
}
