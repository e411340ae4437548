using System;
using System.IO;
using System.Security.Cryptography;
using System.Configuration;
using Privevex.Noah.ClientIF;
using System.ComponentModel;
using NoahSystemCS_SharedLib;
using System.IO.Compression;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// Serializable applies to this type only; whether its field values can be serialized depends
    /// on their own types.
    /// </summary>
    [Serializable()]
    public class NoahSoftwareUpdateAPI : IDisposable, IFileTransferProgress
    {
        
        #region private variables
        /// <summary>
        /// Static, so every instance of this class shares one connection state.
        /// </summary>
        private static BusinessAPI.NOAHConnectionState currentConnectionState;
        private static readonly log4net.ILog log;
        communication _root;
        internal INoahClient _TheClient;
        private BackgroundWorker _Worker;
        private int WrittenChunks;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string transferrFile;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string downloadFolder;
        #endregion

        /// <summary>
        /// The type initializer runs once per AppDomain, before first use, and sets up logging and
        /// configuration for the whole library.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static NoahSoftwareUpdateAPI()
        {
            // Failures are swallowed so a configuration problem never makes the type unusable
            // through a TypeInitializationException.
            try
            {
                // This is the per-assembly configuration path: the assembly file location with a
                // fixed suffix appended.
                string assemblyConfigPath = Assembly.GetExecutingAssembly().Location + DecodeString(-730715324 >> 5 ^ -22837818);
                // A copy under the machine-wide CommonApplicationData folder, with the same file
                // name, takes precedence over the one next to the assembly.
                string sharedConfigPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), string.Format(DecodeString(-1403364244 << 1 ^ 1488235638), Path.DirectorySeparatorChar, Path.GetFileName(assemblyConfigPath)));
                FileInfo configFile = new FileInfo(sharedConfigPath);
                // Fall back to the file beside the assembly when no shared copy exists.
                if (!configFile.Exists)
                {
                    configFile = new FileInfo(assemblyConfigPath);
                }
                // When neither file exists, log4net stays unconfigured and ConfigurationManager
                // keeps its default state.
                if (configFile.Exists)
                {
                    // ConfigureAndWatch also reloads the logging settings whenever the chosen file
                    // changes on disk.
                    log4net.Config.XmlConfigurator.ConfigureAndWatch(log4net.LogManager.GetRepository(), configFile);
                    // Stores the chosen file path in the AppDomain data so later configuration
                    // reads can find it.
                    AppDomain.CurrentDomain.SetData(DecodeString(1933018110 >> 2 ^ 483232867), configFile.FullName);

                    FieldInfo[] initStateFields = null;
                    // Reads a non-public nested type of ConfigurationManager by reflection, so
                    // this depends on the framework's internal layout and silently does nothing if
                    // the names are not found.
                    Type initStateType = typeof(ConfigurationManager).GetNestedType(DecodeString(-1403364244 << 1 ^ 1488245862), BindingFlags.NonPublic);
                    if (initStateType != null)
                    {
                        initStateFields = initStateType.GetFields();
                    }
                    FieldInfo initStateField = typeof(ConfigurationManager).GetField(DecodeString(-1171929399 ^ -1171936739), BindingFlags.Static | BindingFlags.NonPublic);
                    FieldInfo configSystemField = typeof(ConfigurationManager).GetField(DecodeString(unchecked(-1408978416 + 1290226141) ^ -118778109), BindingFlags.Static | BindingFlags.NonPublic);
                    // The reset happens only when all three reflection lookups succeed. Any
                    // missing member leaves ConfigurationManager untouched.
                    if (initStateField != null && configSystemField != null && initStateFields != null)
                    {
                        // Sets the private initialization state to the second field of the nested
                        // type, and clears the cached configuration system. The next access then
                        // rebuilds it from the path stored above.
                        initStateField.SetValue(null, initStateFields[1].GetValue(null));
                        configSystemField.SetValue(null, null);
                    }
                    // Forces ConfigurationManager to reinitialize now, inside this try block,
                    // rather than lazily at a later caller.
                    ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                    // Loads one named section eagerly so that errors in it surface here, where
                    // they are swallowed.
                    ConfigurationManager.GetSection(DecodeString(unchecked(-(942479038)) ^ -942504884));
                }
                // Runs only after the configuration steps. If any of them throws, this line is
                // skipped.
                log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The strings behind these ids are not kept in this assembly (as in NoahRemoteLogUtil,
        /// where the same code has them empty), so every id gives an empty string.
        /// </summary>
        private static string DecodeString(int id)
        {
            return string.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahSoftwareUpdateAPI()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize(string ServerName, int? ServerTCPPort, BackgroundWorker worker)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }

        public BusinessAPI.NOAHConnectionState ConnectionState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(BusinessAPI.NOAHConnectionState);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
            }
        }

        public string TransferrFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(string);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public string DownloadFolder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(string);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private object Noah4EngineCommand(Noah4EngineCommandEnum cmd, object data)
        {
            return default(object);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsNoahUpdateFileValid()
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool VersionGreater4_7(string version)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FileTransferProgress(long BytesTransfered, long TotalBytes)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetServerVersion()
        {
            return default(string);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetServerFile(string sourceanddest)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetNoahUpdateFile(ref string fileName)
        {
            return default(int);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetNoahModuleUpdateFile(ref string fileName, string moduleToUpdate, string versionNo)
        {
            return default(int);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetNoahModuleUpdateFileNotValidForPC(string ModuleName, string version)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsClientOlderThenServer(string buildNo)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool UseDownloadedVersion(string downloadedVersion)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetConfiguration(string scope, string property, ref object value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetConfiguration(string scope, string property, string value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetNumberOfChuncksFromFile(string fileName)
        {
            return default(int);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private object GetChunckFromFile(string fileName, int chunck)
        {
            return default(object);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetCollectComand(string fileName)
        {
            return default(string);
        }        
    }
}
