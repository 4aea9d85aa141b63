/*
 * Dialog callbacks for running without any UI. Each dialog does nothing, and dialogs that return
 * bool return false. The parental password request completes its callback at once with false, so
 * nothing waits for user input.
 */
using System;
using System.Collections.Generic;

using BaseTypes;
using ChList;
using Providers;
using Providers.Satellite.Objects;
using ProvidersEngine;

namespace NetSchedulerService
{
	public class CServiceDialogsInterface : IDialogsInterface
	{
		public void ProviderPropertiesDlg(MyDialogOwner owner, Provider provider, DeviceID baseDeviceID, DialogResultAction result_action, string err)
		{
		}
		public bool ScannerReportDlg(MyDialogOwner parent, List<Channel> new_channel_list, List<Channel> old_channel_list)
		{
			return false;
		}
		public void LnbSettingDlg(MyDialogOwner owner, Lnb lnb, DialogResultAction result_action)
		{
		}
		public void DiseqPositionerDlg(MyDialogOwner owner, Positioner obj, DialogResultAction result_action)
		{
		}
		public void SwitchSettingsDlg(MyDialogOwner owner, Switch sw, DialogResultAction action)
		{
		}
		public void AskParentPasswordDlgIfNeed(MyDialogOwner owner, DialogResultAction result_action)
		{
			// The callback is invoked right away rather than left pending, so code waiting on this
			// dialog goes on with a false answer.
			result_action.Action(false);
		}
		public bool ChannelListPropertiesDlg(MyDialogOwner parent, ChannelTree tree, bool new_form)
		{
			return false;
		}
	}
}
