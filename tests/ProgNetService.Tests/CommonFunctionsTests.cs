/*
 * Drives CommonFunctions.LookApplicationDataPath through each Installation.ini StoreType by
 * writing that file into the test's own root folder, calling the lookup and deleting the file
 * again. It also checks portable mode, where loose data files beside the exe are moved into data/.
 * It checks TryFindProgDVBPath, which reaches an Installation.ini through the ProgDVB uninstall
 * registry key.
 */
using System;
using System.IO;
using CommonWin32;
using Microsoft.Win32;
using Xunit;

namespace ProgNetService.Tests
{
	// LookApplicationDataPath reads Installation.ini beside the exe, here the test's own copy.
	public class CommonFunctionsTests
	{
		static readonly string Root = CommonFunctions.GetMyRootPath();

		/// <summary>
		/// Installation.ini is removed in the finally block even when the lookup throws, so one
		/// case cannot leak its StoreType into the next lookup.
		/// </summary>
		static string Look(string installation)
		{
			File.WriteAllText(Root + "Installation.ini", installation);
			try
			{
				return CommonFunctions.LookApplicationDataPath();
			}
			finally
			{
				File.Delete(Root + "Installation.ini");
			}
		}

		[Fact]
		public void StoreTypeChoosesTheDataFolder()
		{
			// A unique folder that does not exist yet, so the test can see that the Path store
			// type creates it together with its subfolders.
			string path = Path.Combine(Path.GetTempPath(), "progdata-" + Guid.NewGuid().ToString("N")) + "/";
			// StorePath is written without the trailing slash, and the answer is expected to add
			// it back.
			Assert.Equal(path, Look("[Main]\nStoreType=Path\nStorePath=" + path.TrimEnd('/')));
			Assert.True(Directory.Exists(path + "Record") && Directory.Exists(path + "ts") && Directory.Exists(path + "Channels"));
			Directory.Delete(path, true);
			// All maps to the common application data folder and User to the per-user local one,
			// each with ProgDVB/ appended.
			Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/ProgDVB/", Look("[Main]\nStoreType=All\n"));
			Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/ProgDVB/", Look("[Main]\nStoreType=User\n"));
		}

		[Fact]
		public void PortableModeMovesTheDataFilesIntoDataBesideTheExe()
		{
			File.WriteAllText(Root + "ProgTV.ini", "[Options]\n");
			File.WriteAllText(Root + "Scheduler.txt", "");
			Directory.CreateDirectory(Root + "Channels");
			File.WriteAllText(Root + "Channels/ChannelList.txt", "");
			try
			{
				// Before this call ProgTV.ini, Scheduler.txt and Channels lie beside the exe; the
				// portable lookup must answer data/ and move them into it.
				Assert.Equal(Root + "data/", Look("[Main]\nStoreType=Portable\n"));
				Assert.True(File.Exists(Root + "data/ProgTV.ini") && File.Exists(Root + "data/Scheduler.txt") && File.Exists(Root + "data/Channels/ChannelList.txt"));
				Assert.False(File.Exists(Root + "ProgTV.ini") || Directory.Exists(Root + "Channels"));
				// Installation.ini itself stays beside the exe and is not carried into data/.
				Assert.False(File.Exists(Root + "data/Installation.ini"));

				// A second portable lookup finds data/ already present, must still answer data/,
				// and is expected to leave data/test.file there.
				Assert.Equal(Root + "data/", Look("[Main]\nStoreType=Portable\n"));
				Assert.True(File.Exists(Root + "data/test.file"));
			}
			finally
			{
				Directory.Delete(Root + "data", true);
			}

			// data/ can't be made: the common folder serves instead
			File.WriteAllText(Root + "data", "");
			try
			{
				Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/ProgDVB/", Look("[Main]\nStoreType=Portable\n"));
			}
			finally
			{
				// The blocking file is removed so that later runs can create data/ again.
				File.Delete(Root + "data");
			}
		}

		[Fact]
		public void ProgDvbPathComesFromTheUninstallKey()
		{
			// TryFindProgDVBPath reads InstallDir from this key, then reads Installation.ini in
			// that folder and answers its StorePath.
			const string key = "Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\ProgDVB";
			string install = Path.Combine(Path.GetTempPath(), "proginst-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(install);
			File.WriteAllText(Path.Combine(install, "Installation.ini"), "[Main]\nStoreType=Path\nStorePath=/srv/progdvb/\n");
			using (RegistryKey k = Registry.LocalMachine.CreateSubKey(key))
				k.SetValue("InstallDir", install);
			try
			{
				Assert.Equal("/srv/progdvb/", CommonFunctions.TryFindProgDVBPath());
			}
			finally
			{
				Registry.LocalMachine.DeleteSubKeyTree(key);
				Directory.Delete(install, true);
			}
			// Once the key is gone there is no install folder to look in, and the answer is null.
			Assert.Null(CommonFunctions.TryFindProgDVBPath());
		}
	}
}
