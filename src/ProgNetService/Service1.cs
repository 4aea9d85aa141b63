/*
 * Windows service whose start and stop are forwarded to one static ServiceSchedulerManager.
 * OnStart calls Start(false) and OnStop calls Stop2.
 */
using System.ServiceProcess;
using System.Configuration.Install;

using CommonWin32.ProgDvbExtAPI;
using NoPCLImp;
namespace NetSchedulerService
{
	public class Service1 : ServiceBase
	{
		#region inherited

		public Service1()
		{
			InitializeComponent();
		}
		

		protected override void OnStart(string[] args)
		{
            _service.Start(false);
		}

        protected override void OnStop()
        {
            _service.Stop2();
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		private void InitializeComponent()
		{
			this.ServiceName = "ProgNetScheduler";
		}

		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Static, so every Service1 instance in the process shares this one manager.
		/// </summary>
		private static ServiceSchedulerManager _service = new ServiceSchedulerManager();
	}
}
