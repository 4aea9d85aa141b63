/*
 * Reads the engine's device list, makes a provider for each device, starts the devices, and at
 * startup adds each of those providers to ProvidersManager when its device has no provider yet. It
 * also finds a channel's provider, by device first and then by tuner type, and lists the providers
 * that share a device. StartDevicesAndUpdateTuners must run before the startup method, which only
 * walks the devices read here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseTypes;
using CPC.Engines.ProgEngine;
using Providers;

namespace ProvidersEngine
{
	// The engine's devices and the providers made for them.
	public class TvSourcesManager
	{
		public static TvSourcesManager _m = new TvSourcesManager();

		List<Provider> m_Devices = new List<Provider>();

		// Starts the engine's devices: a line "id|name|tuner type" each.
		public void StartDevicesAndUpdateTuners(MyDialogOwner ownerOrNull)
		{
			IEnginePlatformApi api = EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi.OsWrapper;
			string list = api.EnAPI_Devices_GetList(EModuleListType.Devices);
			// Clearing first makes a second call replace the devices instead of appending to them.
			m_Devices.Clear();
			foreach (string line in list.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] a = line.Split('|');
				ETunerType t;
				// A tuner type that does not parse leaves t at the enum's default value. A line
				// with fewer than three fields, or a non-numeric id, throws.
				Enum.TryParse(a[2], true, out t);
				m_Devices.Add(new Provider(new DeviceID(uint.Parse(a[0])), a[1], t));
			}
			api.EnAPI_Devices_StartDevices(list);
		}

		// Each device gets a provider when it has none.
		public void StartupInitSettingsAndUpdateProvidersIfNeed_FromStartApplication(MyDialogOwner owner)
		{
			foreach (Provider d in m_Devices)
			{
				if (ProvidersManager._m.FindProviderForDeviceID(d.m_Params.m_DevID) == null)
					ProvidersManager._m.m_List.Add(d);
			}
		}

		public Provider FlexyFindProviderForChannelID(ChannelID id, ETunerType tunerType, TvSourceItem.EObjectFindMode mode)
		{
			Provider p = ProvidersManager._m.FindProviderForDeviceID(id.m_DevID);
			// With no provider on the channel's device, the fallback is the first provider of the
			// requested tuner type, which may sit on another device.
			if (p == null && mode == TvSourceItem.EObjectFindMode.OBJECT_MODE_ALL)
				p = ProvidersManager._m.m_List.Find(x => x.m_TunerType == tunerType);
			return p;
		}

		// The providers on the same device tree as the provider.
		public List<ProviderParams> FindSameDiseqTreeItems(Provider provider, ChannelID id)
		{
			if (provider == null)
				return new List<ProviderParams>();
			// Matches on device ID number only, so the result also holds the given provider's own
			// params when that provider is in the list.
			return ProvidersManager._m.m_List.Where(x => x.m_Params.m_DevID.m_ID == provider.m_Params.m_DevID.m_ID).Select(x => x.m_Params).ToList();
		}
	}
}
