/*
 * Static helpers for the service: logging, cached paths and ini files in the application data
 * folder, record file name format lookup, and log folder setup. On each first setup, existing
 * Service logs are rotated into up to three previous generations.
 */
using CPC.Engines.Settings;
using NoPCL;
using System;
using Tools;

namespace NetSchedulerService
{
    class ServiceTools
    {
        /// <summary>
        /// Always writes to the scheduler log; console mode adds a copy prefixed with the short
        /// local time.
        /// </summary>
        public static void Log(string text)
        {
            CPC.Scheduler.SchedulerProcessor.Log(text);
            if (ServiceSchedulerManager.m_bConsoleMode)
            {
                Console.WriteLine(string.Format("{0} {1}", DateTime.Now.ToShortTimeString(), text));
            }
        }

        /// <summary>
        /// Cached ini objects, created on first access by UI_CommonIni and UI_OsIni and kept for
        /// the process lifetime.
        /// </summary>
        static NetIniFile m_ini1 = null;
        static NetIniFile m_ini2 = null;
        /// <summary>
        /// The file names are appended without a separator, so the data path must already end with
        /// one.
        /// </summary>
        public static string GetUIConfigName()
        {
            return GetApplicationDataPath() + "ProgTV.ini";
        }

        public static string GetEngineConfigName()
        {
            return GetApplicationDataPath() + "ProgDVBEngine.ini";
        }

        public static string GetEngineModulesConfigName()
        {
            return GetApplicationDataPath() + "ProgDVBModules.ini";
        }


        public static NetIniFile UI_CommonIni
        {
            get
            {
                if (m_ini1 == null)
                    m_ini1 = new NetIniFile(ServiceTools.GetApplicationDataPathFolder().OpenFileInfo("ProgTV.ini"), true);

                return m_ini1;
            }
        }


        public static NetIniFile UI_OsIni
        {
            get
            {
                if (m_ini2 == null)
                    m_ini2 = new NetIniFile(ServiceTools.GetApplicationDataPathFolder().OpenFileInfo("ProgTV.win.ini"), true);

                return m_ini2;
            }
        }

        /// <summary>
        /// Empty means not yet looked up. If the lookup itself returns empty, it is retried on
        /// every call.
        /// </summary>
        static string m_ProgDvbDataPath = "";
        public static string GetApplicationDataPath()
        {
            if (m_ProgDvbDataPath == "")
            {
                m_ProgDvbDataPath = CommonWin32.CommonFunctions.LookApplicationDataPath();
            }
            return m_ProgDvbDataPath;
        }

        public static PclFolder GetApplicationDataPathFolder()
        {
            return API.Owner.Folder_FromPath(GetApplicationDataPath());
        }

        public static string GetMyRootPath()
        {
            // Ends with a backslash so that file names can be appended directly.
            return System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\";
        }

        public static PclFolder GetMyRootPathFolder()
        {
            return API.Owner.Folder_FromPath(GetMyRootPath());
        }

        public static bool IsLogsEnabled()
        {
            return CpcEnginesOptions.LogEnabled != ELoggingLevel.Disabled;
        }

        /// <summary>
        /// Defaults to the generator's first example, or "%channel%" when there are none. The
        /// RecordFormat key in the OS ini overrides either.
        /// </summary>
        public static string GetRecordFileNameFormat()
        {
            string res = RecordFileNameGenerator._m.Examples.Count > 0
                                  ? RecordFileNameGenerator._m.Examples[0] : "%channel%";
            res = ServiceTools.UI_OsIni.ReadString("AVManager_Record", "RecordFormat", res);

            return res;
        }


        public static string GetMsSchedulerLogin()
        {
            return UI_OsIni.ReadString("Options", "SchedulerLogin", "");
        }



        public static string GetMsSchedulerPassword()
        {
            return UI_OsIni.ReadString("Options", "SchedulerPassword", "");
        }
        /// <summary>
        /// Cached Service log folder. Once it is set, later calls return it without creating
        /// folders or rotating.
        /// </summary>
        static string _LogsPath = null;
        /// <summary>
        /// Tries the configured log path first, then Logs under the data path, then a fixed
        /// fallback folder. If none can be created it returns "" and caches nothing, so the next
        /// call tries again.
        /// </summary>
        public static string GetLogsDirectoryPathAndRemeveOld(string fname)
        {
            if (string.IsNullOrEmpty(_LogsPath))
            {
                string path = CpcEnginesOptions.GetConfigLogPath();

                if (string.IsNullOrEmpty(path))
                {
                    path = ServiceTools.GetApplicationDataPath() + "Logs";
                }
                if (System.IO.Directory.Exists(path) == false)
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(path);
                    }
                    catch
                    {
                        path = "c:\\ProgDVBEngineLogs";
                        try
                        {
                            System.IO.Directory.CreateDirectory(path);
                        }
                        catch
                        {
                            return "";
                        }
                    }
                }
                _LogsPath = path;

                path = System.IO.Path.Combine(path, fname);

                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }

                // From here on the cached path is the Service subfolder, which is where
                // StepLogsHistory rotates files.
                _LogsPath = System.IO.Path.Combine(_LogsPath, "Service");

                if (System.IO.Directory.Exists(_LogsPath) == false)
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(_LogsPath);
                    }
                    catch { }
                }
                else
                {
                    // Rotation runs only when the Service folder already existed; a newly created
                    // one has nothing to rotate.
                    StepLogsHistory();
                }
                Log("Start test");
            }
            return _LogsPath;
        }

        private static void DeleteLogs(string path)
        {
            try
            {
                foreach (string fpath in System.IO.Directory.GetFiles(path, "*.*"))
                {
                    System.IO.File.Delete(fpath);
                }
            }
            catch { }
        }


        /// <summary>
        /// Does nothing when logging is disabled. Each step swallows its own errors, so one failed
        /// delete or move does not stop the rest.
        /// </summary>
        static void StepLogsHistory()
        {
            if (IsLogsEnabled() == false)
                return;

            string logPath = _LogsPath;
            string basepath = logPath + System.IO.Path.DirectorySeparatorChar;
            // With depth 3, prev3 is deleted, prev2 becomes prev3 and prev1 becomes prev2, then
            // current files move into a fresh prev1. At most three older runs are kept.
            int depth = 3;

            try
            {
                {
                    string path = basepath + "prev" + depth;
                    if (System.IO.Directory.Exists(path))
                    {
                        DeleteLogs(path);
                        System.IO.Directory.Delete(path);
                    }
                }
            }
            catch { }

            for (int i = depth - 1; i > 0; i--)
            {
                try
                {
                    string dirSource = basepath + "prev" + (i);
                    string dirDest = basepath + "prev" + (i + 1);

                    if (System.IO.Directory.Exists(dirSource))
                    {
                        if (System.IO.Directory.Exists(dirDest))
                        {
                            DeleteLogs(dirDest);
                            System.IO.Directory.Delete(dirDest);
                        }

                        System.IO.Directory.Move(dirSource, dirDest);
                    }
                }
                catch { }

            }

            try
            {
                string dirForPrev1 = basepath + "prev1";

                if (System.IO.Directory.Exists(dirForPrev1))
                    DeleteLogs(dirForPrev1);

                System.IO.Directory.CreateDirectory(dirForPrev1);

                // GetFiles lists only top-level files, so the prev folders themselves are not
                // moved.
                foreach (string fns in System.IO.Directory.GetFiles(basepath, "*.*"))
                {
                    System.IO.File.Move(fns, dirForPrev1 + System.IO.Path.DirectorySeparatorChar + System.IO.Path.GetFileName(fns));
                }
            }
            catch { }


        }


    }
}
