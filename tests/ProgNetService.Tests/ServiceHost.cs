/*
 * ServiceHost copies the built service into a temporary folder of its own, points it at a data
 * folder through Installation.ini and runs it with mono-service. Tests create a host, put schedule
 * and channel files into Data, call Start and poll the service's files through Read and WaitFor,
 * then call Stop. Stop repeats TERM signals until the process exits. Dispose kills a process still
 * running and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProgNetService.Tests
{
	// The built ProgNetService.exe in a folder of its own, its data folder set by Installation.ini, run by mono-service.
	class ServiceHost : IDisposable
	{
		public readonly string Dir, Data;
		Process m_Service;

		public ServiceHost(string winIni = "")
		{
			Dir = Path.Combine(Path.GetTempPath(), "progsvc-" + Guid.NewGuid().ToString("N"));
			Data = Path.Combine(Dir, "data") + "/";
			Directory.CreateDirectory(Data + "Channels");
			// The service is started from this copy, so its Installation.ini lookup finds the file
			// written beside it.
			File.Copy(typeof(NetSchedulerService.Service1).Assembly.Location, Path.Combine(Dir, "ProgNetService.exe"));
			File.WriteAllText(Path.Combine(Dir, "Installation.ini"), "[Main]\nStoreType=Path\nStorePath=" + Data + "\n");
			File.WriteAllText(Data + "ProgTV.win.ini", winIni);
			// Two channels on one transponder; tests append others when they need them.
			File.WriteAllText(Data + "Channels/ChannelList.txt", "1:11778:1001|Das Erste|DVBS|\n1:11778:1002|ZDF|DVBS|\n");
		}

		public string Log { get { return Read("Logs/Service/Scheduler.log"); } }

		public string Read(string name)
		{
			string f = Data + name;
			if (!File.Exists(f))
				return "";
			// Sharing ReadWrite and Delete lets the service keep writing or removing the file
			// while a test reads it.
			using (StreamReader r = new StreamReader(new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
				return r.ReadToEnd();
		}

		public static string Run(string file, string args, string dir)
		{
			ProcessStartInfo si = new ProcessStartInfo(file, args) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true };
			using (Process p = Process.Start(si))
			{
				// Standard output is read to the end before waiting, so the child cannot block on
				// a full pipe.
				string output = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return output;
			}
		}

		public void Start(string waitFor = "Begin RunThread")
		{
			m_Service = Process.Start(new ProcessStartInfo("mono-service", "--no-daemon -l:" + Dir + "/svc.lock ProgNetService.exe") { WorkingDirectory = Dir, UseShellExecute = false });
			// The service is up once ProgService.server exists; a null waitFor skips the log
			// check.
			WaitFor(() => File.Exists(Data + "ProgService.server") && (waitFor == null || Log.Contains(waitFor)), 20);
		}

		// mono-service catches TERM only after OnStart has returned, and misses one that comes before it waits: send TERM until the service ends.
		public void Stop()
		{
			WaitFor(CatchesTerm, 20);
			// Up to 20 TERMs, each followed by a wait of up to a second.
			for (int i = 0; i < 20 && !m_Service.HasExited; i++)
			{
				Run("kill", "-TERM " + m_Service.Id, Dir);
				m_Service.WaitForExit(1000);
			}
			Assert.True(m_Service.HasExited, "the service did not end");
			m_Service = null;
		}

		bool CatchesTerm()
		{
			// SigCgt in /proc is a hexadecimal mask of the signals the process catches; bit 14
			// stands for signal 15, SIGTERM.
			string status = File.ReadAllText("/proc/" + m_Service.Id + "/status");
			int i = status.IndexOf("SigCgt:\t") + 8;
			return (Convert.ToUInt64(status.Substring(i, 16), 16) & (1UL << 14)) != 0;
		}

		public static void WaitFor(Func<bool> done, int seconds)
		{
			// Polls every 100 ms, so 5 seconds means at most 50 checks, and then one last check
			// decides.
			for (int i = 0; i < seconds * 10 && !done(); i++)
				Thread.Sleep(100);
			Assert.True(done(), "waited " + seconds + " s in vain");
		}

		public void Dispose()
		{
			// A service still running after a failed test is killed, so the folder can be deleted.
			if (m_Service != null && !m_Service.HasExited)
				m_Service.Kill();
			Directory.Delete(Dir, true);
		}
	}
}
