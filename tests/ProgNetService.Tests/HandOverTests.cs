/*
 * Checks the file handshake through which a UI client takes control from a running service. The
 * client's presence is marked by ProgService.client, a request is written to ProgService.request,
 * and the service deletes that file and answers in ProgService.answer. An idle service hands over
 * and takes control back when the client leaves. A recording service answers busy and writes its
 * current item to ProgService.status until a force request makes it stop the engine.
 */
using System;
using System.IO;
using Xunit;

namespace ProgNetService.Tests
{
	public class HandOverTests
	{
		static void Request(ServiceHost h, string what, string answer)
		{
			// A stale answer is deleted first, so the wait cannot succeed on an answer from an
			// earlier request.
			File.Delete(h.Data + "ProgService.answer");
			File.WriteAllText(h.Data + "ProgService.request", what);
			ServiceHost.WaitFor(() => h.Read("ProgService.answer") == answer + "\n", 10);
			// The service consumes the request file once it has answered.
			Assert.False(File.Exists(h.Data + "ProgService.request"));
		}

		[Fact]
		public void IdleServiceGivesControlToTheUiAndTakesItBack()
		{
			using (ServiceHost h = new ServiceHost())
			{
				h.Start();
				File.WriteAllText(h.Data + "ProgService.client", "");
				Request(h, "take", "ui");
				Assert.Contains("Try take control. ToUI", h.Log);

				File.Delete(h.Data + "ProgService.client");
				// With the client marker gone, the service takes control back on its own and
				// restarts its scheduler.
				ServiceHost.WaitFor(() => h.Read("ProgService.answer") == "service\n", 10);
				// Two "StartScheduler OK" lines split the log into three parts: one from the first
				// start and one from taking control back.
				ServiceHost.WaitFor(() => h.Log.Split(new[] { "StartScheduler OK" }, StringSplitOptions.None).Length == 3, 5);
				h.Stop();
			}
		}

		[Fact]
		public void RecordingServiceRefusesAndWritesStatusButYieldsToForce()
		{
			using (ServiceHost h = new ServiceHost())
			{
				// The item starts now and lasts one minute, so the service is recording when the
				// UI asks.
				File.WriteAllText(h.Data + "Scheduler.txt", "7|Match|1:11778:1002|" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "|00:01:00||\n");
				h.Start("Start record");
				File.WriteAllText(h.Data + "ProgService.client", "");
				Request(h, "take", "busy");
				// The status line carries the item's ID and name, the channel caption ZDF looked
				// up for 1:11778:1002, and the duration and state at its end.
				Assert.StartsWith("7|Match|ZDF|", h.Read("ProgService.status"));
				Assert.EndsWith("|00:01:00|Recording\n", h.Read("ProgService.status"));

				Request(h, "force", "ui");
				Assert.Contains("StopProgDvbEngine", h.Log);
				h.Stop();
			}
		}
	}
}
