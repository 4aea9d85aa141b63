/*
 * Thin wrapper that passes control handover and client checks straight to the ProgSchedulerWrapper
 * server functions; it holds no state.
 */
using BaseEngine;
using CommonWin32;
using CommonWin32.ProgDvbExtAPI;
using CPC.Engines.MultiChannel;
using CPC.Engines.ProgEngine;
using CPC.Scheduler;
using ProvidersEngine;
using ChList;

namespace NetSchedulerService
{
	class NetServiceCommunication
	{
		#region API

        internal void Server_ControlToUI()
        {
            CommonWin32.ProgService.ProgSchedulerWrapper.Server_ControlToUI();
        }
        internal void Server_CancelTakeControl()
        {
            CommonWin32.ProgService.ProgSchedulerWrapper.Server_CancelTakeControl();
        }
        internal bool Server_CheckClient()
        {
            return CommonWin32.ProgService.ProgSchedulerWrapper.Server_CheckClient();
        }

        internal bool Server_ControlToService()
        {
            return CommonWin32.ProgService.ProgSchedulerWrapper.Server_ControlToService();
        }
		#endregion
	}
}
