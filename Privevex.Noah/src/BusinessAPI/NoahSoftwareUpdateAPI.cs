/*
 * Connects to a Noah client and downloads update files from the server in numbered chunks,
 * reporting progress to an optional BackgroundWorker. Initialize must run before any fetch: it
 * builds the communication object and takes its client, and every engine command goes through that
 * client. GetNoahUpdateFile and GetNoahModuleUpdateFile ask the server for a file name.
 * GetServerFile then asks for the chunk count and pulls each chunk in order into a local file,
 * updating WrittenChunks, TotalChunks and transferrFile, which IsNoahUpdateFileValid checks later.
 * The static constructor picks a log4net configuration file and reloads the application
 * configuration before it creates the logger.
 */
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
    [Serializable()]
    public class NoahSoftwareUpdateAPI : IDisposable, IFileTransferProgress
    {
        
        #region private variables
        /// <summary>
        /// Static, so the connection state is shared by every instance: one instance's Initialize
        /// or Dispose changes what all of them report.
        /// </summary>
        private static BusinessAPI.NOAHConnectionState currentConnectionState;
        private static readonly log4net.ILog log;
        communication _root;
        internal INoahClient _TheClient;
        private BackgroundWorker _Worker;
        /// <summary>
        /// Set by GetServerFile as chunks land; together with TotalChunks it tells
        /// IsNoahUpdateFileValid whether the last download finished.
        /// </summary>
        private int WrittenChunks;
        private int TotalChunks;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string transferrFile;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string downloadFolder;
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        static NoahSoftwareUpdateAPI()
        {
            try
            {
                // First candidate is a path derived from the executing assembly's location.
                string assemblyConfigPath = Assembly.GetExecutingAssembly().Location + DecodeString(-730715324 >> 5 ^ -22837818);
                // Second candidate sits under the common application data folder and reuses the
                // file name of the first candidate; it is preferred when it exists.
                string sharedConfigPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), string.Format(DecodeString(-1403364244 << 1 ^ 1488235638), Path.DirectorySeparatorChar, Path.GetFileName(assemblyConfigPath)));
                FileInfo configFile = new FileInfo(sharedConfigPath);
                if (!configFile.Exists)
                {
                    configFile = new FileInfo(assemblyConfigPath);
                }
                if (configFile.Exists)
                {
                    // ConfigureAndWatch also reapplies the log4net settings whenever this file
                    // changes on disk.
                    log4net.Config.XmlConfigurator.ConfigureAndWatch(log4net.LogManager.GetRepository(), configFile);
                    AppDomain.CurrentDomain.SetData(DecodeString(1933018110 >> 2 ^ 483232867), configFile.FullName);

                    // Looks up a non-public nested type and two static non-public fields of
                    // ConfigurationManager by name. The fields are only changed when all three are
                    // found, so configuration is read again on the next access.
                    FieldInfo[] initStateFields = null;
                    Type initStateType = typeof(ConfigurationManager).GetNestedType(DecodeString(-1403364244 << 1 ^ 1488245862), BindingFlags.NonPublic);
                    if (initStateType != null)
                    {
                        initStateFields = initStateType.GetFields();
                    }
                    FieldInfo initStateField = typeof(ConfigurationManager).GetField(DecodeString(-1171929399 ^ -1171936739), BindingFlags.Static | BindingFlags.NonPublic);
                    FieldInfo configSystemField = typeof(ConfigurationManager).GetField(DecodeString(unchecked(-1408978416 + 1290226141) ^ -118778109), BindingFlags.Static | BindingFlags.NonPublic);
                    if (initStateField != null && configSystemField != null && initStateFields != null)
                    {
                        // Takes the nested type's second field, so it must have at least two;
                        // fewer throws, and the empty catch below swallows it.
                        initStateField.SetValue(null, initStateFields[1].GetValue(null));
                        configSystemField.SetValue(null, null);
                    }
                    // Opening the configuration and reading a section right away makes the reload
                    // happen here rather than at some later first use.
                    ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                    ConfigurationManager.GetSection(DecodeString(unchecked(-(942479038)) ^ -942504884));
                }
                // Runs only when every step above succeeds, since any exception jumps straight to
                // the empty catch.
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
            // Connects to the Noah client at ServerName:ServerTCPPort (LocationSelection and
            // LocationTCPPort when left out); worker, if any, gets the transfer progress.
            _Worker = worker;
            // The communication object owns the connection; Dispose releases it.
            _root = new communication(false, ServerName, ServerTCPPort, NoahAppType.UpdateSoftwareAPI, null, null, null, 0);
            // Every engine command goes through this client, so calls made before Initialize or
            // after Dispose have no client to use.
            _TheClient = _root._noahClient;
            ConnectionState = BusinessAPI.NOAHConnectionState.NOAH_CONNECTION_CONNECTED;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // A second Dispose only clears the fields and the state again.
            if (_root != null)
            {
                _root.Dispose();
                _root = null;
            }
            _TheClient = null;
            // Because the state is static, this marks every instance as disconnected.
            ConnectionState = BusinessAPI.NOAHConnectionState.NOAH_CONNECTION_DISCONNECTED;
        }

        public BusinessAPI.NOAHConnectionState ConnectionState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return currentConnectionState;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                currentConnectionState = value;
            }
        }

        /// <summary>
        /// The file fetched last (its local path).
        /// </summary>
        public string TransferrFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return transferrFile;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                transferrFile = value;
            }
        }

        /// <summary>
        /// Where fetched files go (the temp folder when not set).
        /// </summary>
        public string DownloadFolder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return downloadFolder;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                downloadFolder = value;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private object Noah4EngineCommand(Noah4EngineCommandEnum cmd, object data)
        {
            return _TheClient.Noah4EngineCommand(cmd, data);
        }

        /// <summary>
        /// True when the file fetched last is there with every chunk of it written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsNoahUpdateFileValid()
        {
            // Example: 5 of 5 chunks written gives true. If a download fails after 3 of 5,
            // transferrFile still holds the previous path but 3 != 5 gives false. A server file
            // with zero chunks also gives false.
            return transferrFile != null && File.Exists(transferrFile) && WrittenChunks > 0 && WrittenChunks == TotalChunks;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool VersionGreater4_7(string version)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FileTransferProgress(long BytesTransfered, long TotalBytes)
        {
            // The WorkerReportsProgress test keeps ReportProgress from throwing, and TotalBytes >
            // 0 prevents a division by zero.
            if (_Worker != null && _Worker.WorkerReportsProgress && TotalBytes > 0)
            {
                // Multiplies before dividing, in long, so large byte counts do not overflow.
                // Example: 3 of 8 gives 300 / 8 = 37, truncated.
                _Worker.ReportProgress((int)(BytesTransfered * 100 / TotalBytes));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetServerVersion()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetServerFile(string sourceanddest)
        {
            // The server's file name is also the name of the copy in the download folder; the
            // progress goes by chunks.
            string dest = Path.Combine(downloadFolder ?? Path.GetTempPath(), Path.GetFileName(sourceanddest));
            // Reset before the count is fetched, so an earlier download's numbers cannot mark this
            // one as valid.
            WrittenChunks = 0;
            TotalChunks = GetNumberOfChuncksFromFile(sourceanddest);
            // File.Create overwrites any earlier copy with the same name.
            using (FileStream stream = File.Create(dest))
            {
                while (WrittenChunks < TotalChunks)
                {
                    // Chunks are asked for by zero-based index, in order, and the result must be a
                    // byte array.
                    byte[] chunk = (byte[])GetChunckFromFile(sourceanddest, WrittenChunks);
                    stream.Write(chunk, 0, chunk.Length);
                    WrittenChunks++;
                    // Progress is passed in chunks rather than bytes, so each step is one chunk's
                    // share of 100.
                    FileTransferProgress(WrittenChunks, TotalChunks);
                }
            }
            // Set only after the stream has closed on the last chunk; if any chunk fails, the
            // previous path stays.
            transferrFile = dest;
        }

        /// <summary>
        /// Fetches the Noah update the server offers into the download folder: fileName becomes the
        /// path of the copy, and the result is the number of chunks written (0: no update).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetNoahUpdateFile(ref string fileName)
        {
            string serverFile = (string)Noah4EngineCommand(Noah4EngineCommandEnum.GetNoahUpdateFile, null);
            // A null name means the server has no update: 0 is returned, and fileName and the
            // earlier download state stay as they were.
            if (serverFile == null)
            {
                return 0;
            }
            GetServerFile(serverFile);
            fileName = transferrFile;
            // After a full download this equals TotalChunks.
            return WrittenChunks;
        }

        /// <summary>
        /// As GetNoahUpdateFile, for an update of moduleToUpdate newer than versionNo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetNoahModuleUpdateFile(ref string fileName, string moduleToUpdate, string versionNo)
        {
            // The server expects the module name first, then the version.
            string serverFile = (string)Noah4EngineCommand(Noah4EngineCommandEnum.GetNoahModuleUpdateFile, new object[] { moduleToUpdate, versionNo });
            if (serverFile == null)
            {
                return 0;
            }
            GetServerFile(serverFile);
            fileName = transferrFile;
            return WrittenChunks;
        }

        /// <summary>
        /// Tells the server this PC will not take that version of the module's update.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetNoahModuleUpdateFileNotValidForPC(string ModuleName, string version)
        {
            // The server's reply is ignored.
            Noah4EngineCommand(Noah4EngineCommandEnum.SetNoahModuleUpdateFileNotValidForPC, new object[] { ModuleName, version });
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
            // An unboxing cast: the engine must return a boxed int here.
            return (int)Noah4EngineCommand(Noah4EngineCommandEnum.GetNumberOfChuncksFromFile, fileName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private object GetChunckFromFile(string fileName, int chunck)
        {
            // Arguments go as file name, then zero-based chunk index.
            return Noah4EngineCommand(Noah4EngineCommandEnum.GetChunckFromFile, new object[] { fileName, chunck });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetCollectComand(string fileName)
        {
            return null;
        }        
    }
}
