using System.IO;
using NoPCL;

namespace Tools
{
	public static class ExportImport
	{
		// Moves the data files (ini files but Installation.ini, the schedule, the Channels folder) into another data folder.
		public static void MoveDataFiles(PclFolder from, PclFolder to)
		{
			string src = from.GetPath(), dst = to.GetPath();
			foreach (string f in Directory.GetFiles(src))
			{
				string name = Path.GetFileName(f);
				bool ini = Path.GetExtension(name).ToLowerInvariant() == ".ini" && name.ToLowerInvariant() != "installation.ini";
				if (ini || name == CPC.Scheduler.SchedulerProcessor.ScheduleFileName)
					File.Move(f, Path.Combine(dst, name));
			}
			if (Directory.Exists(Path.Combine(src, "Channels")))
				Directory.Move(Path.Combine(src, "Channels"), Path.Combine(dst, "Channels"));
		}
	}
}
