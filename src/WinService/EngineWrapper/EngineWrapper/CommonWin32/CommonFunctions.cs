/*
 * Works out where the application lives and where it keeps its data, and adds a few small process
 * helpers. The data location comes from an Installation.ini in an install folder.
 * LookApplicationDataPath and TryFindProgDVBPath both pass through DetectProgDVBDataFolder: the
 * first uses the running assembly's own folder, the second an install folder read from the machine
 * registry. Returned folder paths end with a directory separator, so callers append names by plain
 * concatenation. Most failures are caught and turned into fallback paths, null or empty results.
 */
using System;
using System.IO;
using System.Reflection;
using Tools;
using Microsoft.Win32;
using NoPCL;
using NoPCLImp;
using CPC.Customization;

namespace CommonWin32
{
    public class CommonFunctions
    {
        public static string GetMyRootPath()
        {
            // The trailing separator lets callers write GetMyRootPath() + "name" without
            // Path.Combine.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + Path.DirectorySeparatorChar;
        }

        public static string GetMyExeName()
        {
            string fname = Assembly.GetExecutingAssembly().Location;
            // The extension test ignores case, so ".DLL" also matches. Only the last three
            // characters are swapped and the dot stays, so "C:\App\Tool.dll" becomes
            // "C:\App\Tool.exe"; any other path comes back unchanged.
            if (Path.GetExtension(fname).ToLower() == ".dll")
            {
                fname = fname.Substring(0, fname.Length - 3) + "exe";
            }

            return fname;
        }

        public static string[] GetCommandLineArgsWithoutApp()
        {
            // Element 0 is the program path. With no further arguments an empty array is returned,
            // not null.
            string[] a = Environment.GetCommandLineArgs();
            if (a.Length <= 1) return new string[0];

            string[] b = new string[a.Length - 1];
            Array.Copy(a, 1, b, 0, b.Length);
            return b;
        }

        public static string LookApplicationDataPath()
        {
            // Subfolders are created under the resolved path. Creation failures are ignored, so
            // the path is returned even when it cannot be written to.
            string path = DetectProgDVBDataFolder(GetMyRootPath());
            try
            {
                System.IO.Directory.CreateDirectory(path + "Record");
                System.IO.Directory.CreateDirectory(path + "ts");
                System.IO.Directory.CreateDirectory(path + "Channels");
            }
            catch
            {
            }
            return path;
        }

        private static string DetectProgDVBDataFolder(string approot)
        {
            // These defaults stand when Installation.ini is missing or cannot be read: mode "all"
            // and the given root. If reading StorePath throws after mode "path" was read, the root
            // folder becomes the store path.
            string sMode = "all";
            string sPath = approot;

            try
            {
                NetIniFile f = new NetIniFile(new PclFolderImp(approot).OpenFileInfo("Installation.ini"), true);
                // The mode is lowercased, so "Path", "ALL" and "User" all match the tests below.
                sMode = f.ReadString("Main", "StoreType", "All").ToLower();
                if (sMode == "path") sPath = f.ReadString("Main", "StorePath", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
            }
            catch
            {
            }

            if (sMode == "path")
            {
                // Leaves exactly one trailing separator, so "D:\Tv\\" and "D:\Tv" both become
                // "D:\Tv\".
                sPath = sPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            }
            else if (sMode == "all")
            {
                sPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Path.DirectorySeparatorChar + GlobalCPC.AppFolderName + Path.DirectorySeparatorChar;
            }
            else if (sMode == "user")
            {
                sPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar + GlobalCPC.AppFolderName + Path.DirectorySeparatorChar;
            }
            else
            {
                // Any other mode keeps data in a "data" folder under the root. When that folder is
                // first created, existing files are moved into it from the root. When it already
                // exists, writing a test file checks that it can be written. Any failure falls
                // back to the common application-data folder, as in mode "all".
                try
                {
                    string dataFolder = Path.Combine(approot, "data");
                    if (!Directory.Exists(dataFolder))
                    {
                        Directory.CreateDirectory(dataFolder);
                        ExportImport.MoveDataFiles(
                          new NoPCLImp.PclFolderImp(approot),
                          new NoPCLImp.PclFolderImp(dataFolder)
                        );
                    }
                    else
                    {
                        string testFile = Path.Combine(dataFolder + Path.DirectorySeparatorChar, "test.file");
                        if (File.Exists(testFile)) File.Delete(testFile);
                        File.WriteAllText(testFile, "test");
                    }
                    sPath = dataFolder + Path.DirectorySeparatorChar;
                }
                catch
                {
                    sPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Path.DirectorySeparatorChar + GlobalCPC.AppFolderName + Path.DirectorySeparatorChar;
                }
            }
            return sPath;
        }

        public static void OpenMDFolder(string folder)
        {
            try
            {
                // Opens the folder in Windows Explorer. If starting the process throws, an error
                // beep is played instead.
                System.Diagnostics.Process.Start("explorer.exe", folder);
            }
            catch
            {
                CPC.CpcApi2.Owner.ErrorBeep();
            }
        }

        public static string TryFindProgDVBPath()
        {
            try
            {

                // The install folder comes from the InstallDir value of the first Uninstall key
                // under HKEY_LOCAL_MACHINE. The second key is read only when the first gives
                // nothing, and registry errors on either key count as not found.
                string bp = "";
                try
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\ProgDVB"))
                    {
                        if (key != null)
                        {
                            string prev = key.GetValue("InstallDir") as string;
                            if (prev != null) bp = prev;
                        }
                    }
                }
                catch
                {
                }

                if (string.IsNullOrEmpty(bp))
                {
                    try
                    {
                        using (RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\ProgTV"))
                        {
                            if (key != null)
                            {
                                string prev = key.GetValue("InstallDir") as string;
                                if (prev != null) bp = prev;
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                // Null means no install folder was found, or it no longer exists on disk. An empty
                // string, from the outer catch, means something else threw.
                if (string.IsNullOrEmpty(bp))
                    return null;

                if (!Directory.Exists(bp))
                    return null;

                // The found install's data folder is resolved from that install's own
                // Installation.ini, in the same way LookApplicationDataPath resolves the local
                // one.
                return DetectProgDVBDataFolder(bp);
            }
            catch
            {
                return "";
            }
        }

    }
}
