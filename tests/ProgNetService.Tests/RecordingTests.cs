/*
 * Runs the built service under mono-service against a schedule file and checks the recordings it
 * leaves in Record, the state written back to each schedule line and the log. The first test
 * covers file naming from EPG and channel, unknown channels, past items and finish commands. The
 * theory shows that without dual tuner mode an item on a second transponder waits until the first
 * recording ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace ProgNetService.Tests
{
	public class RecordingTests
	{
		static string At(int seconds)
		{
			// Schedule lines hold local time, so starts are given in seconds from now.
			return DateTime.Now.AddSeconds(seconds).ToString("yyyy-MM-dd HH:mm:ss");
		}

		static void AssertSize(string file, int seconds)
		{
			long size = new FileInfo(file).Length;
			Assert.True(size == seconds * 18800 || size == (seconds - 1) * 18800, file + ": " + size);
		}

		// News (Shut) ends while Film records: its power-off is held back. Late (Sleep) ends last: one Sleep.
		[Fact]
		public void ServiceRecordsTheScheduleAndDoesTheLastFinishCommand()
		{
			using (ServiceHost h = new ServiceHost("[AVManager_Record]\nRecordFormat=%title% %channel% %time%\n"))
			{
				// The EPG line covers channel 1001 from one minute ago for 30 minutes, so News is
				// named Tagesschau and Film on 1002 has no title.
				File.WriteAllText(h.Data + "Channels/Epg.txt", "1:11778:1001|" + DateTime.UtcNow.AddMinutes(-1).ToString("yyyy-MM-dd HH:mm") + "|30|Tagesschau\n");
				File.WriteAllLines(h.Data + "Scheduler.txt", new[]
				{
					"1|News|1:11778:1001|" + At(5) + "|00:00:03|Shut|",
					"2|Film|1:11778:1002|" + At(6) + "|00:00:05||",
					"3|Nothing|1:11778:9999|" + At(5) + "|00:00:03||",
					"4|Late|1:11778:1002|" + At(12) + "|00:00:02|Sleep|",
					"5|Gone|1:11778:1001|" + At(-60) + "|00:00:10||"
				});
				h.Start();
				ServiceHost.WaitFor(() => h.Log.Contains("Recorded: Late"), 30);
				ServiceHost.WaitFor(() => h.Log.Contains("Stop engine ------"), 5);
				h.Stop();

				// Three files are expected: Nothing has an unknown channel and Gone ended before
				// the service started, so neither records.
				string[] files = Directory.GetFiles(h.Data + "Record").Select(Path.GetFileName).OrderBy(f => f).ToArray();
				Assert.Equal(3, files.Length);
				Assert.Matches(@"^Tagesschau Das Erste \d\d-\d\d-\d\d\.ts$", files[0]);
				// Without an EPG title the name begins with the channel caption.
				Assert.StartsWith("ZDF ", files[1]);
				AssertSize(h.Data + "Record/" + files[0], 3);
				AssertSize(h.Data + "Record/" + files[1], 5);
				AssertSize(h.Data + "Record/" + files[2], 2);
				// The seventh field of each schedule line is its state, which the service writes
				// back: Error only for the unknown channel.
				Assert.Equal(new[] { "Done", "Done", "Error", "Done", "Done" }, File.ReadAllLines(h.Data + "Scheduler.txt").Select(l => l.Split('|')[6]));
				Assert.Contains("Channel not found!", h.Log);
				// Only one finish command reaches the sleep control, the Sleep from Late, which
				// ends last.
				Assert.Single(Regex.Matches(h.Log, "SleepControl stand-in: .*"));
				Assert.Contains("SleepControl stand-in: Sleep requested", h.Log);
			}
		}

		// One tuner receives one transponder: without dual tuner mode Film (another transponder) waits for News to end.
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void DualTunerModeDecidesWhetherOtherTranspondersRecordAtOnce(bool dual)
		{
			using (ServiceHost h = new ServiceHost(dual ? "[Options]\nDualTunerEnabled=1\n" : ""))
			{
				File.AppendAllText(h.Data + "Channels/ChannelList.txt", "1:12109:2001|Arte|DVBS|\n");
				File.WriteAllLines(h.Data + "Scheduler.txt", new[]
				{
					"1|News|1:11778:1001|" + At(6) + "|00:00:04||",
					"2|Film|1:12109:2001|" + At(7) + "|00:00:06||"
				});
				h.Start();
				ServiceHost.WaitFor(() => h.Log.Contains("Recorded: Film"), 30);
				h.Stop();

				// Without dual mode, Film's record command appears in the log only after News has
				// finished.
				Assert.Equal(!dual, h.Log.IndexOf("Record: 2|Film") > h.Log.IndexOf("Recorded: News"));
				string[] files = Directory.GetFiles(h.Data + "Record").OrderBy(f => f).ToArray();
				// Film is expected as the first file: in dual mode it records all 6 seconds;
				// otherwise it starts after News ends at +10 s and still ends at +13 s, which
				// leaves 3.
				AssertSize(files[0], dual ? 6 : 3);
				AssertSize(files[1], 4);
			}
		}
	}
}
