/*
 * Reads and writes the application's settings from a shared XML file in a machine-wide data
 * folder, with an optional per-machine file whose entries take precedence, and builds the folder
 * tree the other components work in. Every setting getter goes through ReadParam, which loads the
 * documents once on first use and keeps them in static fields for the life of the process, so
 * later edits to the files are not seen. Setters change only the shared document in memory through
 * SetParam, then call FlushConfigData to save it over the shared file. The folder properties
 * create missing folders on each read and log to the event log before rethrowing any failure.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Threading;

namespace EVDERIA.Common
{
    public static class Config
    {
        /// <summary>
        /// Used by EventLog.WriteToEventLog as the event source name; entries are dropped when that
        /// source is not registered.
        /// </summary>
        public const string EVENT_LOG_NAME = "BRIVAVIK4";
        public const string SYNCSVC_NAME = "IxdaviaSyncService4";

        /// <summary>
        /// _paramsDoc holds the shared settings and is the only document SetParam edits and
        /// FlushConfigData saves; _overridenParamsDoc stays null when the override file is absent
        /// or was never loaded.
        /// </summary>
        private static XmlDocument _paramsDoc;
        private static XmlDocument _overridenParamsDoc;

        #region EVDERIA Params
        public static bool AllowOfflineFileSubmission
        {
            get
            {
                // Case-insensitive, as for the other flags: "true" or "True" give true, and any
                // other text, including "1" or "yes", gives false.
                return ReadParam("AllowOfflineFileSubmission", "false").ToUpper() == "TRUE";
            }
        }

        public static string OfflineParentCo
        {
            get
            {
                // Returned as text; "-1" comes back when no Setting exists, and SetOfflineParentCo
                // writes the value.
                return ReadParam("OfflineParentCo", "-1");
            }
        }

        public static bool EvderiaLoggingEnabled
        {
            get
            {
                return ReadParam("EvderiaLoggingEnabled", "true").ToUpper() == "TRUE";
            }
        }


        public static bool SyncronizeInproc
        {
            get
            {
                return ReadParam("SyncronizeInproc", "false").ToUpper() == "TRUE";
            }
        }

        public static int EvderiaMutexRetries
        {
            get
            {
                // A non-numeric value throws FormatException.
                return Convert.ToInt32(ReadParam("EvderiaMutexRetries", "5"));
            }
        }

        public static int EvderiaMutexTimeoutInMilliseconds
        {
            get
            {
                return Convert.ToInt32(ReadParam("EvderiaMutexTimeoutInMilliseconds", "3000"));
            }
        }


        public static int SyncServiceMutexTimeoutInMilliseconds
        {
            get
            {
                return Convert.ToInt32(ReadParam("SyncServiceMutexTimeoutInMilliseconds", "3000"));
            }
        }

        public static int SyncServiceTimerIntervalInMilliseconds
        {
            get
            {
                return Convert.ToInt32(ReadParam("SyncServiceTimerIntervalInMilliseconds", "1500"));
            }
        }

        public static string IxdaviaFolderFullPath
        {
            get
            {
                try
                {
                    // Root of the folder tree under CommonApplicationData; the other folder
                    // properties and both config file paths are built from it, so reading any of
                    // them creates this folder first.
                    string wrkFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Ixdavia");

                    if (!Directory.Exists(wrkFolder))
                    {
                        Directory.CreateDirectory(wrkFolder);
                    }

                    return wrkFolder;
                }
                catch (Exception e)
                {
                    // EventLog here is EVDERIA.Common.EventLog, which writes an Error entry with
                    // message and stack trace; the bare throw passes the original exception on
                    // unchanged.
                    EventLog.WriteEntry("Can't read EVDERIA.Common.Config.IxdaviaFolderFullPath property.", e);
                    throw;
                }
            }
        }

        public static string EvderiaFolderFullPath
        {
            get
            {
                try
                {
                    // This depends on IxdaviaFolderFullPath, so a missing root is created before
                    // the subfolder.
                    string wrkFolder = Path.Combine(Config.IxdaviaFolderFullPath, "EVDERIA");

                    if (!Directory.Exists(wrkFolder))
                    {
                        Directory.CreateDirectory(wrkFolder);
                    }

                    return wrkFolder;
                }
                catch (Exception e)
                {
                    EventLog.WriteEntry("Can't read EVDERIA.Common.Config.EVDERIAWorkingFolderFullPath property.", e);
                    throw;
                }
            }
        }

        public static string SyncServiceFolderFullPath
        {
            get
            {
                try
                {
                    // SyncService sits beside EVDERIA under the root, and WorkingFolder and Backup
                    // are built on it.
                    string wrkFolder = Path.Combine(Config.IxdaviaFolderFullPath, "SyncService");

                    if (!Directory.Exists(wrkFolder))
                    {
                        Directory.CreateDirectory(wrkFolder);
                    }

                    return wrkFolder;
                }
                catch (Exception e)
                {
                    EventLog.WriteEntry("Can't read EVDERIA.Common.Config.SyncServiceFolderFullPath property.", e);
                    throw;
                }
            }
        }

        public static string SyncServiceWorkingFolderFullPath
        {
            get
            {
                try
                {
                    // Reading this creates, if missing, Ixdavia, Ixdavia\SyncService and
                    // Ixdavia\SyncService\WorkingFolder in that order.
                    string wrkFolder = Path.Combine(Config.SyncServiceFolderFullPath, "WorkingFolder");

                    if (!Directory.Exists(wrkFolder))
                    {
                        Directory.CreateDirectory(wrkFolder);
                    }

                    return wrkFolder;
                }
                catch (Exception e)
                {
                    EventLog.WriteEntry("Can't read EVDERIA.Common.Config.SyncServiceWorkingFolderFullPath property.", e);
                    throw;
                }
            }
        }

        public static string SyncServiceBackupFolderFullPath
        {
            get
            {
                try
                {
                    string wrkFolder = Path.Combine(Config.SyncServiceFolderFullPath, "Backup");

                    if (!Directory.Exists(wrkFolder))
                    {
                        Directory.CreateDirectory(wrkFolder);
                    }

                    return wrkFolder;
                }
                catch (Exception e)
                {
                    EventLog.WriteEntry("Can't read EVDERIA.Common.Config.SyncServiceWorkingFolderFullPath property.", e);
                    throw;
                }
            }
        }

        public static string SyncServicePostUrl
        {
            get
            {
                return ReadParam("SyncServicePostUrl", "https://www.upload-service.example/freecvs/evderia_xml_upload.php");
            }
        }

        public static string EvderiaID
        {
            get
            {
                // Empty string until SetInstallationParams stores an ID.
                return ReadParam("EvderiaID", "");
            }
        }

        public static string EvderiaInstallationUID
        {
            get
            {
                // The key differs from the property name; SetInstallationParams writes a fresh
                // GUID under this same key on every call.
                return ReadParam("EVDERIA_InstallationUID", "NO_INSTALLATION_UID");
            }
        }


        public static int MaxLogSize
        {
            get
            {
                int size = 5000000;
                // TryParse sets size to 0 on failure, so a non-numeric value such as "5MB" yields
                // 0, not 5000000; Log passes the result to FileTarget.ArchiveAboveSize.
                int.TryParse(ReadParam("MaxLogSize", "5000000"), out size);
                return size;
            }
        }

        public static int MaxLogFiles
        {
            get
            {
                int files = 20;
                // Same parsing as MaxLogSize: a non-numeric value yields 0; Log uses the result as
                // MaxArchiveFiles.
                int.TryParse(ReadParam("MaxLogFiles", "20"), out files);
                return files;
            }
        }

        public static string LogLayout
        {
            get
            {
                // NLog layout: timestamp, machine name, Windows identity and message separated by
                // '|'; the colons in the time format are escaped so NLog does not read them as
                // option separators.
                return ReadParam("LogLayout", "${date:format=yyyy-MM-dd HH\\:mm\\:ss}|${machinename}|${windows-identity}|${message}");
            }
        }

        public static string EvderiaWebUpdateUrl
        {
            get
            {
                return ReadParam("EvderiaWebUpdateUrl", "");
            }
        }

        public static long EvderiaWebUpdateReminder
        {
            get
            {
                // Reads key EvderiaUpdateReminder, the one SetWebUpdateReminder writes; long.Parse
                // throws on a non-numeric or empty value.
                return long.Parse(ReadParam("EvderiaUpdateReminder", "-1"));
            }
        }

        public static string InstallMode
        {
            get
            {
                return ReadParam("InstallMode", "");
            }
        }

        public static string DefaultLocale
        {
            get
            {
                // Falls back to the current thread's culture name, such as "en-US", so the default
                // can differ between threads.
                return ReadParam("DefaultLocale", Thread.CurrentThread.CurrentCulture.ToString());
            }
        }

        public static string MdbConnectionString
        {
            get
            {
                // Places EVDERIA.mdb in the EVDERIA folder, creating that folder if missing,
                // inside a Jet OLE DB connection string.
                string mdbFullPath = System.IO.Path.Combine(Config.EvderiaFolderFullPath, EVDERIA_MDB);
                return string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Jet OLEDB:Database Password=YOUR_DB_PASSWORD;", mdbFullPath);
            }
        }

        public static string ConfigFilePath
        {
            get
            {
                // ReadParam and SetParam open this path first; reading it also creates the Ixdavia
                // folder.
                return System.IO.Path.Combine(IxdaviaFolderFullPath, EVDERIA_CONFIG);
            }
        }

        public static string OverridenConfigFilePath
        {
            get
            {
                return System.IO.Path.Combine(IxdaviaFolderFullPath, EVDERIA_OVERRIDEN_CONFIG);
            }
        }


        #endregion

        #region EVDERIA Setters
        /// <summary>
        /// Stores the ID, replaces the installation UID with a new GUID and saves. Errors are shown
        /// in a message box and not rethrown, so callers get no sign of failure.
        /// </summary>
        public static void SetInstallationParams(string evderiaID)
        {
            try
            {
                SetParam("EvderiaID", evderiaID);
                SetParam("EVDERIA_InstallationUID", Guid.NewGuid().ToString());
                FlushConfigData();
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error has ocurred setting installation params.\n" + ex.Message);
            }
        }

        public static void SetOfflineParentCo(string parentCo)
        {
            try
            {
                SetParam("OfflineParentCo", parentCo);
                FlushConfigData();
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error has ocurred setting offline parenCo param.\n" + ex.Message);
            }
        }


        /// <summary>
        /// Like the one-argument overload, plus InstallMode; because OverWrite is true, an existing
        /// InstallMode is replaced.
        /// </summary>
        public static void SetInstallationParams(string evderiaID, string InstallMode)
        {
            try
            {
                SetParam("EvderiaID", evderiaID);
                SetParam("EVDERIA_InstallationUID", Guid.NewGuid().ToString());
                SetParam("InstallMode", InstallMode, true);
                FlushConfigData();
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error has ocurred setting installation params.\n" + ex.Message);
            }
        }

        public static void SetIxdaviaUrlParam(string baseUrl)
        {
            try
            {
                // Null or empty input changes nothing and saves nothing.
                if (!string.IsNullOrEmpty(baseUrl))
                {
                    //Remove possible ending '/'
                    if (baseUrl.EndsWith("/"))
                    {
                        baseUrl = baseUrl.Remove(baseUrl.Length - 1);
                    }

                    string postUrl = baseUrl + "/brivavik_update.php";

                    // OverWrite false: an existing EvderiaWebUpdateUrl keeps its value and only a
                    // missing entry is created, though the file is saved either way.
                    SetParam("EvderiaWebUpdateUrl", postUrl, false);
                    FlushConfigData();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error has ocurred setting Post Url.\n" + ex.Message);
            }
        }

        /// <summary>
        /// Checks only the shared document, so a key present only in the override file reports
        /// false.
        /// </summary>
        private static bool NodeExist(string key)
        {
            //assure existence of param doc
            ReadParam("test", "");
            //if node not created
            XmlNode settingNode = _paramsDoc.SelectSingleNode("//Setting[@Name='" + key + "']");
            if (settingNode == null)
                return false;

            return true;
        }

        public static void SetWebUpdateReminder(long value)
        {
            try
            {
                // Writes key EvderiaUpdateReminder, read back as a long by
                // EvderiaWebUpdateReminder.
                SetParam("EvderiaUpdateReminder", value.ToString());
                FlushConfigData();
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error has ocurred setting installation params.\n" + ex.Message);
            }
        }

        #endregion

        #region EVDERIA Constants

        /// <summary>
        /// File names only; callers combine them with a folder, as MdbConnectionString does with
        /// EVDERIA_MDB.
        /// </summary>
        public static string EVDERIA_MDB { get { return "EVDERIA.mdb"; } }
        public static string EVDERIA_EMPTY_MDB { get { return "EVDERIAEmpty.mdb"; } }
        public static string EVDERIA_XML { get { return "EVDERIA.xml"; } }

        public static string EVDERIA_OFFLINE_XML { get { return "Offline_Empty.xml"; } }
        public static string EVDERIA_OFFLINE_DUMMY_XML { get { return "Offline_Dummy.xml"; } }
        private static string EVDERIA_CONFIG { get { return "BRIVAVIK.Config"; } }

        //Overrides BRIVAVIK_Config parameters for current machine.
        private static string EVDERIA_OVERRIDEN_CONFIG { get { return "BRIVAVIK_Override.Config"; } }

        #endregion


        #region Param utils
        /// <summary>
        /// Lookup order is override document, then shared document, then defaultValue. A key
        /// matches any Setting element whose Name attribute equals it, and the first match's Value
        /// attribute is returned.
        /// </summary>
        private static string ReadParam(string key, string defaultValue)
        {
            // Loading runs only while _paramsDoc is null. If SetParam filled _paramsDoc first,
            // this block is skipped and the override file is never loaded in this process.
            if (_paramsDoc == null)
            {
                try
                {
                    // If the shared file cannot be read, _paramsDoc becomes an empty Settings
                    // document; if only the override cannot be read, the shared settings stay.
                    using (Stream stream = System.IO.File.OpenRead(ConfigFilePath))
                    {
                        _paramsDoc = new XmlDocument();
                        _paramsDoc.Load(stream);
                    }


                    // Reached only after the shared file loaded; if that load throws, the override
                    // file is not read either.
                    if (System.IO.File.Exists(OverridenConfigFilePath))
                    {
                        using (Stream stream = System.IO.File.OpenRead(OverridenConfigFilePath))
                        {
                            _overridenParamsDoc = new XmlDocument();
                            _overridenParamsDoc.Load(stream);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Uses the system EventLog with source "BRIVAVIK", not EVENT_LOG_NAME and not
                    // the EVDERIA.Common wrapper.
                    System.Diagnostics.EventLog.WriteEntry("BRIVAVIK", "Error reading configuration file.\n" + e.Message);
                    // Load can throw after _paramsDoc was assigned, leaving a document with no
                    // root, so that case is replaced as well as null.
                    if (_paramsDoc == null || _paramsDoc.DocumentElement == null)
                    {
                        _paramsDoc = new XmlDocument();
                        // Like SetParam's fallback, this one has Settings so that new nodes can be appended.
                        _paramsDoc.LoadXml("<BRIVAVIK_Config><Settings/></BRIVAVIK_Config>");
                    }
                }
            }

            XmlNode settingNode = null;

            //First look for overriden value.
            if (_overridenParamsDoc != null)
            {
                // An override entry wins even over a value set later through SetParam, since
                // setters edit only the shared document.
                settingNode = _overridenParamsDoc.SelectSingleNode("//Setting[@Name='" + key + "']");

            }

            //If overriden node not found look for standar param.
            if (settingNode == null)
            {
                settingNode = _paramsDoc.SelectSingleNode("//Setting[@Name='" + key + "']");
            }

            if (settingNode != null)
            {
                return settingNode.Attributes["Value"].Value;
            }

            return defaultValue;
        }

        /// <summary>
        /// Edits only the in-memory shared document; nothing reaches disk until FlushConfigData.
        /// With OverWrite false, an existing key keeps its value and only a missing key is added.
        /// </summary>
        private static void SetParam(string key, string Value, bool OverWrite)
        {
            // Unlike ReadParam, this load neither reads the override file nor logs; any failure,
            // including a missing file, starts from an empty Settings document.
            if (_paramsDoc == null)
            {
                try
                {
                    using (Stream stream = System.IO.File.OpenRead(ConfigFilePath))
                    {
                        _paramsDoc = new XmlDocument();
                        _paramsDoc.Load(stream);
                    }
                }
                catch (Exception)
                {
                    _paramsDoc = new XmlDocument();
                    _paramsDoc.LoadXml("<BRIVAVIK_Config><Settings/></BRIVAVIK_Config>");
                }
            }

            XmlNode settingNode = _paramsDoc.SelectSingleNode("//Setting[@Name='" + key + "']");

            //if node not created
            if (settingNode == null)
            {
                // New keys are appended under the first Settings element as a Setting element with
                // Name and Value attributes.
                settingNode = _paramsDoc.SelectSingleNode("//Settings").AppendChild(_paramsDoc.CreateNode(XmlNodeType.Element, "Setting", null));
                settingNode.Attributes.SetNamedItem(_paramsDoc.CreateNode(XmlNodeType.Attribute, "Name", null));
                settingNode.Attributes.SetNamedItem(_paramsDoc.CreateNode(XmlNodeType.Attribute, "Value", null));

                settingNode.Attributes["Name"].Value = key;
                settingNode.Attributes["Value"].Value = Value;
            }
            else if (OverWrite)
            {
                //simply update value
                settingNode.Attributes["Value"].Value = Value;
            }
        }

        /// <summary>
        /// Default overload: always overwrites an existing value.
        /// </summary>
        private static void SetParam(string key, string Value)
        {
            SetParam(key, Value, true);
        }

        /// <summary>
        /// Saves the whole shared document over ConfigFilePath; the override file is never written.
        /// </summary>
        private static void FlushConfigData()
        {
            if (_paramsDoc == null)
            {
                throw new System.InvalidOperationException("There is no config data to flush.");
            }
            try
            {
                _paramsDoc.Save(ConfigFilePath);
            }
            catch (Exception ex)
            {
                // A save failure is shown and logged but not rethrown, so the setters' own catch
                // blocks do not run for it.
                MessageBox.Show("An error has ocurred flushing configuration data.\n" + ex.Message);
                System.Diagnostics.EventLog.WriteEntry("BRIVAVIK", "An error has ocurred flushing configuration data.\n" + ex.Message);
            }
        }

        #endregion


    }


}
