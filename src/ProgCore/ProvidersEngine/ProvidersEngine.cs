/*
 * Declares what the program hands the providers engine at start: the channel list, the dialogs it
 * may show, the logs, data and root folders, and version facts.
 */
using System;
using System.Collections.Generic;
using BaseTypes;
using ChList;
using NoPCL;
using Providers;
using Providers.Satellite.Objects;

namespace ProvidersEngine
{
	public class MyDialogOwner { }

	public class DialogResultAction
	{
		public Action<bool> Action;
	}

	// The dialogs that the providers engine may ask the program for.
	public interface IDialogsInterface
	{
		void ProviderPropertiesDlg(MyDialogOwner owner, Provider provider, DeviceID baseDeviceID, DialogResultAction result_action, string err);
		/// <summary>
		/// Returns a bool, while most of the dialogs here report their outcome through a
		/// DialogResultAction.
		/// </summary>
		bool ScannerReportDlg(MyDialogOwner parent, List<Channel> new_channel_list, List<Channel> old_channel_list);
		void LnbSettingDlg(MyDialogOwner owner, Lnb lnb, DialogResultAction result_action);
		void DiseqPositionerDlg(MyDialogOwner owner, Positioner obj, DialogResultAction result_action);
		void SwitchSettingsDlg(MyDialogOwner owner, Switch sw, DialogResultAction action);
		void AskParentPasswordDlgIfNeed(MyDialogOwner owner, DialogResultAction result_action);
		bool ChannelListPropertiesDlg(MyDialogOwner parent, ChannelTree tree, bool new_form);
	}

	public class InitParameters
	{
		/// <summary>
		/// ProvidersEngineInterface.Init stores this list as ChannelList._m.
		/// </summary>
		public ChannelList ChannelList;
		public IDialogsInterface DialogsApi;
		public string m_HistoryFileUri;
		/// <summary>
		/// Init copies this folder and the next two into MyFolders, where the rest of the core
		/// reads them.
		/// </summary>
		public PclFolder LogsPath;
		public PclFolder ApplicationDataPath;
		public PclFolder ApplicationRootPath;
		public string ApplicationVersion;
		public bool bIsProVersion;
		public string LastVersionOnSiteCfgPrefix;
	}

	public class PEMain
	{
		public static PEMain st = new PEMain();

		public bool g_bCommandLinePresent;
	}
}
