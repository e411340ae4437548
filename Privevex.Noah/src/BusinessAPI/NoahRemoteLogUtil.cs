/*
 * Opens a connection to a Noah client and passes log-file engine commands through it: collect a
 * log into a file, ask how many chunks that file has, then fetch the chunks by index. Initialize
 * must run before any command method, because _TheClient is null until then and again after
 * Dispose. The connection state sits in a static field, so every instance reports the last state
 * set by any instance. A static constructor sets up log4net and reloads application configuration
 * once, before the type is first used.
 */
namespace Privevex.Noah.BusinessAPI
{
    using Privevex.Noah.ClientIF;
    using NoahSystemCS_SharedLib;
    using log4net;
    using log4net.Config;
    using System;
    using System.Configuration;
    using System.IO;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using NOAHConnectionState = Privevex.Noah.BusinessAPI.BusinessAPI.NOAHConnectionState;

    public class NoahRemoteLogUtil : IDisposable
    {
        private static NOAHConnectionState currentConnectionState;
        private communication _root;
        internal INoahClient _TheClient = null;
        private static readonly ILog log;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahRemoteLogUtil()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize(string ServerName, int? ServerTCPPort)
        {
            // Connects to the Noah client at ServerName:ServerTCPPort (LocationSelection and
            // LocationTCPPort when left out).
            _root = new communication(false, ServerName, ServerTCPPort, NoahAppType.NoahLogUtillPlugin, null, null, null, 0);
            // The state becomes CONNECTED only after the communication constructor returns, so a
            // constructor that throws leaves ConnectionState as it was.
            _TheClient = _root._noahClient;
            ConnectionState = NOAHConnectionState.NOAH_CONNECTION_CONNECTED;
        }

        /// <summary>
        /// The number of chunks the Noah client sends fileName in; 0 for a file it does not have.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetNumberOfChuncksFromFile(string fileName)
        {
            // Unboxes the reply to int, so a null or non-int reply throws; a count of 3 means the
            // valid indices for GetChunckFromFile are 0, 1 and 2.
            return (int)_TheClient.Noah4EngineCommand(Noah4EngineCommandEnum.GetNumberOfChuncksFromFile, fileName);
        }

        /// <summary>
        /// Chunk number chunck (from 0) of fileName, as a byte array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetChunckFromFile(string fileName, int chunck)
        {
            // The engine takes its arguments packed as one array, file name first and chunk index
            // second, and the reply is returned uncast.
            return _TheClient.Noah4EngineCommand(Noah4EngineCommandEnum.GetChunckFromFile, new object[] { fileName, chunck });
        }

        /// <summary>
        /// Has the Noah client collect its log into fileName and gives the name to fetch it under.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetCollectComand(string fileName)
        {
            // A null reply passes through the cast as null, while a reply of any other non-string
            // type throws InvalidCastException.
            return (string)_TheClient.Noah4EngineCommand(Noah4EngineCommandEnum.CollectFile, fileName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // A second call finds _root null and skips the dispose, but it still marks the shared
            // state disconnected, which every other instance then reports too.
            if (_root != null)
            {
                _root.Dispose();
                _root = null;
            }
            _TheClient = null;
            ConnectionState = NOAHConnectionState.NOAH_CONNECTION_DISCONNECTED;
        }

        public NOAHConnectionState ConnectionState { [MethodImpl(MethodImplOptions.NoInlining)] get { return currentConnectionState; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { currentConnectionState = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static NoahRemoteLogUtil()
        {
            try
            {
                string localConfigPath = Assembly.GetExecutingAssembly().Location + "";
                string sharedConfigPath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    string.Format("", Path.DirectorySeparatorChar, Path.GetFileName(localConfigPath)));

                // The file under the common application data folder is used when it exists;
                // otherwise the one derived from the assembly location is tried.
                FileInfo configFile = new FileInfo(sharedConfigPath);
                if (!configFile.Exists)
                {
                    configFile = new FileInfo(localConfigPath);
                }

                // With neither file present, log4net stays unconfigured and ConfigurationManager
                // is left alone, but a logger is still fetched below.
                if (configFile.Exists)
                {
                    // ConfigureAndWatch reloads the log4net settings whenever the file changes.
                    XmlConfigurator.ConfigureAndWatch(LogManager.GetRepository(), configFile);
                    AppDomain.CurrentDomain.SetData("", configFile.FullName);

                    FieldInfo[] stateValues = null;
                    Type statesType = typeof(ConfigurationManager).GetNestedType("", BindingFlags.NonPublic);
                    if (statesType != null)
                    {
                        stateValues = statesType.GetFields();
                    }

                    FieldInfo initStateField = typeof(ConfigurationManager).GetField("", BindingFlags.Static | BindingFlags.NonPublic);
                    FieldInfo configSystemField = typeof(ConfigurationManager).GetField("", BindingFlags.Static | BindingFlags.NonPublic);
                    // Uses reflection on non-public ConfigurationManager members. The reset runs
                    // only when the nested type and both static fields are found; it sets the
                    // first field to that type's second field value and clears the second field.
                    if (initStateField != null && configSystemField != null && stateValues != null)
                    {
                        initStateField.SetValue(null, stateValues[1].GetValue(null));
                        configSystemField.SetValue(null, null);
                    }

                    ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                    ConfigurationManager.GetSection("");
                }

                // If anything above throws, log is never assigned and stays null, and the empty
                // catch swallows the exception so the type still loads.
                log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            }
            catch (Exception)
            {
            }
        }
    }

}
