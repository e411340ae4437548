/*
 * Hooks the installer lifecycle events to prepare and restore what a sync service depends on. That
 * covers stopping and starting Windows services, editing shared XML settings files, running
 * external configuration tools and granting folder permissions. InitializeComponent wires six
 * handlers that the installer framework raises by phase. BeforeInstall stops services;
 * AfterInstall cleans settings and reconfigures the database layer; Committed writes
 * configuration, starts services and registers the executable. The uninstall and rollback handlers
 * restore backed-up files and restart services. No state is kept in fields: handlers share data
 * only through files on disk, the static Config class and Context.Parameters, and most steps catch
 * and log their own exceptions so one failure does not abort the rest.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Security.Principal;
using System.Threading;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Security.Permissions;
using System.Security.AccessControl;
using System.Xml;

using EVDERIA.Common;
using System.Linq;

namespace BRIVAVIK.CustomActions
{
    /// <summary>
    /// RunInstaller(true) lets the installer tooling find and instantiate this class as the custom
    /// action installer.
    /// </summary>
    [RunInstaller(true)]
    public class CustomActions : System.Configuration.Install.Installer
    {
        /// <summary>
        /// Released by Dispose(bool) when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region PUBLIC_PROPERTIES
        /// <summary>
        /// Version number of this class file
        /// </summary>
        public string DLLVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        #endregion PUBLIC_PROPERTIES

        #region PRIVATE_PROPERTIES
        private string ProgramFilesFolder
        {
            get
            {
                // Prefers the 32-bit Program Files folder and falls back to the plain one only
                // when that lookup comes back empty.
                string pf = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
                if (String.IsNullOrEmpty(pf))
                    pf = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                // Where the system has no program files folder, paths start at the current directory.
                return Path.Combine(Environment.CurrentDirectory, pf);
            }
        }
        private string NoahAppDataFolder
        {
            get
            {
                // Resolves under the all-users application data folder, such as
                // C:\ProgramData\Privevex\noah on a default system; only the rollback handler uses
                // it, to find the ServerSettings backup.
                return Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                        @"Privevex\noah"
                        );
            }
        }
        #endregion PRIVATE_PROPERTIES


        public CustomActions()
        {
            // Handlers must be attached before the framework raises any event, so this runs first;
            // the start-up log entry is wrapped so that a logging failure cannot stop the
            // installer from being constructed.
            InitializeComponent();
            try
            {
                EVDERIA.Common.EventLog.WriteToEventLog(
                            "CustomActions Started - " + DLLVersion, EventLogEntryType.Information);
            }
            catch
            { }
        }

        /// <summary>
        /// Runs after files are laid down: reconfigures the shared settings and the database layer,
        /// then removes the EVDERIA_XML file from the Evderia folder if present; a failed delete is
        /// only logged.
        /// </summary>
        private void CustomActions_AfterInstall(object sender, InstallEventArgs e)
        {
            EVDERIA.Common.EventLog.WriteToEventLog("CustomActions_AfterInstall"
                , EventLogEntryType.Information);

            ////Noah 4 Server Profiles clean up

            SetupServerSettings();

            string filePath = Path.Combine(Config.EvderiaFolderFullPath, Config.EVDERIA_XML);
            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                }
                catch (Exception ex)
                {
                    EVDERIA.Common.EventLog.WriteEntry("CustomActions_AfterInstall", ex);
                }
            }
        }

        /// <summary>
        /// Runs the business system executable with the register argument and waits for it.
        /// LaunchProces turns a missing file or a non-zero exit into OperationCanceledException,
        /// which is logged here with the path so the commit goes on. Example: with Program Files at
        /// C:\Program Files (x86), the target is C:\Program Files (x86)\Ixdavia\Ixdavia NOAH Sync
        /// 4\ValvaVex.BusinessSystem.exe.
        /// </summary>
        private void RegisterNoah4AsPreferred()
        {
            string fileName = Path.Combine(
                    System.IO.Path.Combine(ProgramFilesFolder, @"Ixdavia\Ixdavia NOAH Sync 4"),
                    "ValvaVex.BusinessSystem.exe"
                    );

            try
            {
                LaunchProces(fileName, "register", false);

                EVDERIA.Common.EventLog.WriteToEventLog("BRIVAVIK4  Registered As Preferred.", EventLogEntryType.Information);
            }
            catch (Exception ex)
            {
                EVDERIA.Common.EventLog.WriteEntry("Error on RegisterNoah4AsPreferred." + "\n" + fileName, ex);
            }
        }

        /// <summary>
        /// Starts ExeName without the shell so stderr can be redirected, blocks until it exits and
        /// fails on any non-zero exit code, putting the captured error text in the message.
        /// </summary>
        private void LaunchProces(string ExeName, string arguments, bool hiddenWindow)
        {
            ProcessStartInfo theInfo = new ProcessStartInfo();
            theInfo.Arguments = arguments;
            theInfo.FileName = ExeName;
            theInfo.RedirectStandardError = true;
            theInfo.UseShellExecute = false;
            if (hiddenWindow)
                theInfo.WindowStyle = ProcessWindowStyle.Hidden;
            else
                theInfo.WindowStyle = ProcessWindowStyle.Normal;
            theInfo.CreateNoWindow = true;
            try
            {
                using (Process proc = Process.Start(theInfo))
                {
                    // Reading stderr to the end before WaitForExit keeps the child from blocking
                    // on a full pipe buffer, which would otherwise leave both processes waiting on
                    // each other.
                    string errors = proc.StandardError.ReadToEnd();
                    proc.WaitForExit();
                    if (proc.ExitCode != 0)
                        throw new OperationCanceledException("Process cancelled or finished with errors "
                            + proc.ExitCode + ".\n" + errors);
                }
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                // Process.Start raises Win32Exception when the file cannot be started; rewrapping
                // it means callers catch a single exception type for every failure.
                throw new OperationCanceledException("Process cancelled by user", ex);
            }

        }


     
        /// <summary>
        /// Cleans the settings XML first, then points the configuration tool at the database layer
        /// DLL inside the Evderia folder. Any failure, including a non-zero exit from the tool,
        /// lands in the catch and is logged, so AfterInstall still reaches its file delete.
        /// </summary>
        private void SetupServerSettings()
        {
            try
            {
                // This call catches its own errors, so a missing settings file does not keep the
                // configuration tool from running.
                ModifyBusinessSettingsXML();

                string noahConfigPath = Path.Combine(System.IO.Path.Combine(ProgramFilesFolder, @"PRIVEVEX\Noah 4"), "NoahConfig.exe");

                string DbIfName = Path.Combine(Config.EvderiaFolderFullPath, @"dbLayer\BRIVAVIK.MDB.DbLayer.dll");
                
                EVDERIA.Common.EventLog.WriteEntry(
                    string.Format("setting dblayer.\n{0}\n{1} ",noahConfigPath,DbIfName));

                using (Process pReconfigure = new Process())
                {
                    // The DLL path is quoted inside the -dbif argument because it may contain
                    // spaces, giving for example -dbif="C:\...\dbLayer\BRIVAVIK.MDB.DbLayer.dll".
                    pReconfigure.StartInfo = new ProcessStartInfo()
                    {
                        FileName = noahConfigPath,
                        Arguments = string.Format("-dbif=\"{0}\"", DbIfName),
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        CreateNoWindow = false
                    };
                    pReconfigure.Start();
                    // Standard output is drained before waiting, for the same pipe-buffer reason
                    // as in LaunchProces, and its text is carried into the exception on failure.
                    string output = pReconfigure.StandardOutput.ReadToEnd();
                    pReconfigure.WaitForExit();
                    if (pReconfigure.ExitCode != 0)
                        throw new OperationCanceledException("NoahConfig finished with errors "
                            + pReconfigure.ExitCode + ".\n" + output);
                }
                EVDERIA.Common.EventLog.WriteToEventLog("DB layer set up.", EventLogEntryType.Information);

            }
            catch (Exception ex)
            {
                EVDERIA.Common.EventLog.WriteEntry("Error on SetupServerSettings.", ex);
            }
        }

        /// <summary>
        /// Edits two shared XML files in the all-users application data folder. It drops the
        /// ServerProfiles element from BusinessSystemSettings.xml and forces the server name entry
        /// in ClientSettings.xml to localhost. Any error is logged and swallowed.
        /// </summary>
        private static void ModifyBusinessSettingsXML()
        {
            try
            {
                string businessFilePath =
                    Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    @"Privevex\Noah\BusinessSystemSettings.xml");

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(businessFilePath);
                XmlNode node2Remove = xmldoc.SelectSingleNode("//ServerProfiles");
                if (node2Remove != null)
                {
                    XmlNode parentNode = xmldoc.SelectSingleNode("//Settings");
                    // RemoveChild needs ServerProfiles to be a direct child of the first Settings
                    // element found; otherwise it throws ArgumentException, and the catch then
                    // skips the client file as well.
                    parentNode.RemoveChild(node2Remove);
                    // The business file is written back only when something was removed.
                    xmldoc.Save(businessFilePath);
                    EVDERIA.Common.EventLog.WriteToEventLog("BusinessSettings.XML profiles cleaned up."
                        , EventLogEntryType.Information);
                }
                string clientFilePath =
                    Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    @"Privevex\Noah\ClientSettings.xml");
                // Load replaces the whole document, so the same XmlDocument object is reused for
                // the second file.
                xmldoc.Load(clientFilePath);
                // Selects the item whose key/string text equals
                // NOAH\Version-4.0\ServerCommunication\ServerName; the doubled backslashes are C#
                // escapes, so the XPath literal holds single ones.
                XmlNode serverNameItem = xmldoc.SelectSingleNode("//item[key/string='NOAH\\Version-4.0\\ServerCommunication\\ServerName']");
                if (serverNameItem != null)
                {
                    XmlNode serverNameData = serverNameItem.SelectSingleNode("value/DataItem/Data");
                    if (serverNameData != null)
                        serverNameData.InnerText = "localhost";
                }
                // The client file is saved even when no matching item was found.
                xmldoc.Save(clientFilePath);
                EVDERIA.Common.EventLog.WriteToEventLog("ClientSettings.XML localhost set up."
                    , EventLogEntryType.Information);
            }
            catch (Exception ex)
            {
                EVDERIA.Common.EventLog.WriteEntry("Error trying to Modify xml settings files. Installation continues anyway.", ex);
            }
        }

        /// <summary>
        /// Creates the configuration file from its _Defaults sibling only when none exists, so a
        /// previous file is kept. Example: a ConfigFilePath ending in App.Config gives
        /// App_Defaults.config; String.Replace matches ".Config" case-sensitively.
        /// </summary>
        private void PrepareConfigFile()
        {
            string configFileDefaults = Config.ConfigFilePath.Replace(".Config", "_Defaults.config");

            EVDERIA.Common.EventLog.WriteToEventLog("Looking for configuration file " + Config.ConfigFilePath,
                EventLogEntryType.Information);
            if (!File.Exists(Config.ConfigFilePath))
            {
                EVDERIA.Common.EventLog.WriteToEventLog("Configuration file not found, creating a new one.", EventLogEntryType.Information);
                // No overwrite flag is needed because the target was just found missing; a missing
                // defaults file throws FileNotFoundException, which the Committed handler logs as
                // a warning.
                File.Copy(configFileDefaults, Config.ConfigFilePath);
                EVDERIA.Common.EventLog.WriteToEventLog("Configuration file created.", EventLogEntryType.Information);
            }
            else
                EVDERIA.Common.EventLog.WriteToEventLog("A previous configuration file has been detected, BRIVAVIK will not overwrite it.",
                    EventLogEntryType.Information);
        }

        /// <summary>
        /// Grants Username Modify rights on the directory and everything beneath it. Both rules are
        /// built in one DirectorySecurity and written in a single SetAccessControl call. Returns
        /// false on an empty path or if either rule cannot be merged, and then nothing is written;
        /// other failures, such as a missing directory, throw.
        /// </summary>
        private bool SetAcl(string Pathname, string Username)
        {
            // Check for valid arguments
            if (Pathname == null || Pathname == "")
                return false;

            // A trailing backslash is stripped, so C:\ProgramData\Ixdavia\ becomes
            // C:\ProgramData\Ixdavia.
            Pathname = Pathname.TrimEnd('\\');

            // Establish what rights need to be assigned
            System.Security.AccessControl.FileSystemRights NeededRights
                = FileSystemRights.Modify;

            //setup the access rule for the current object
            FileSystemAccessRule accessRule =
                new FileSystemAccessRule(
                    Username,
                    NeededRights,
                    InheritanceFlags.None,
                    PropagationFlags.NoPropagateInherit, 
                    AccessControlType.Allow);


            // Get a DirectoryInfo object for the directory. If this were a file use a FileInfo object
            DirectoryInfo directory = new DirectoryInfo(Pathname);

            // Get a DirectorySecurity object that represents the 
            // current security settings.
            DirectorySecurity directorySecurity = directory.GetAccessControl(AccessControlSections.Access);
            // Set replaces any existing Allow rules for this user with this one, which covers the
            // directory itself only because its inheritance flags are None.
            bool result = false;
            // Set the new access settings.
            directorySecurity.ModifyAccessRule(AccessControlModification.Set, accessRule, out result);
            if (!result) return false; // exit on error;

            //now set up one that applies to child object
            InheritanceFlags inherits = InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit;

            // InheritOnly with container and object inheritance applies this rule to subfolders
            // and files but not to the directory, so together with the first rule every level gets
            // Modify once.
            accessRule = new FileSystemAccessRule(Username, NeededRights, inherits, PropagationFlags.InheritOnly, AccessControlType.Allow);
            result = false;
            // Set the new access settings.
            directorySecurity.ModifyAccessRule(AccessControlModification.Add, accessRule, out result);
            if (!result) return false; // exit on error;

            // Changes reach the folder only here; the early returns above leave its ACL untouched.
            directory.SetAccessControl(directorySecurity);
            return true;
        }

        /// <summary>
        /// Runs when the installation commits. It logs parameters, opens the shared data folder to
        /// Everyone, writes configuration, starts services, registers the executable and keeps a
        /// copy of the launcher for uninstall. The ACL and configuration blocks catch their own
        /// errors, and the service and register calls catch internally.
        /// </summary>
        private void CustomActions_Committed(object sender, InstallEventArgs e)
        {
            EVDERIA.Common.EventLog.WriteToEventLog("CustomActions_Committed", EventLogEntryType.Information);
            PrintParameters();

            #region SetAcls

            try
            {
                string IxdaviaDataFolder =
                            Path.Combine(
                            Environment.GetFolderPath(
                            Environment.SpecialFolder.CommonApplicationData)
                            , "Ixdavia");
                // Everyone gets Modify on the all-users Ixdavia data folder and all it contains.
                SetAcl(IxdaviaDataFolder, "Everyone");
                EVDERIA.Common.EventLog.WriteToEventLog("ACLs set up succesfully.", EventLogEntryType.Information);
            }
            catch (Exception ex)
            {
                EVDERIA.Common.EventLog.WriteToEventLog("Error setting ACLs - " + ex.Message, EventLogEntryType.Warning);
            }
            #endregion SetAcls

            #region SETUP CONFIG PARAMS

            try
            {
                PrepareConfigFile();
                EVDERIA.Common.EventLog.WriteToEventLog("Setting installation Params.", EventLogEntryType.Information);
                // An empty or absent Reinstall parameter marks a fresh install, so the mode comes
                // from INSTALLMODE and the URL is written. On a reinstall, the mode already stored
                // in Config is written back with the new SNSID. A missing key in
                // Context.Parameters reads as null.
                if (string.IsNullOrEmpty(Context.Parameters["Reinstall"]))
                {
                    Config.SetInstallationParams(Context.Parameters["SNSID"],Context.Parameters["INSTALLMODE"]);
                    Config.SetIxdaviaUrlParam("https://portal.example/freecvs");
                    EVDERIA.Common.EventLog.WriteToEventLog("Installation Params written.", EventLogEntryType.Information);
                }
                else
                {
                    Config.SetInstallationParams(Context.Parameters["SNSID"], Config.InstallMode);
                }
            }
            catch (Exception ex)
            {
                EVDERIA.Common.EventLog.WriteToEventLog("Error setting up configuration file.\n" + ex.Message, EventLogEntryType.Warning);
            }

            // ServiceController.Start returns without waiting for the Running state, so the fixed
            // 5 s sleep below is the only gap between the start requests and registration.
            StartService("IxdaviaSyncService4");
            StartNoahServices();
            System.Threading.Thread.Sleep(5000);
            RegisterNoah4AsPreferred();
            #endregion SETUP CONFIG PARAMS
            try
            {
                // rename launcher file to avoid removal on uninstall
                string launcherPath =
                    Path.Combine(ProgramFilesFolder, "Ixdavia", "Ixdavia NOAH Sync 4", "BRIVAVIKInstaller.ShortcutCreator.exe");
                // The copy ends in _.exe, as in BRIVAVIKInstaller.ShortcutCreator_.exe, which is
                // the file UninstallNoah4 launches after an uninstall; an existing copy is
                // overwritten.
                File.Copy(launcherPath, launcherPath.Replace(".exe", "_.exe"), true);
            }
            catch (Exception ex)
            {
                System.Diagnostics.EventLog.WriteEntry("BRIVAVIK4", "Error renaming file" + ex.Message);
            }
        }

        /// <summary>
        /// Asks the service control manager to start the named service without waiting. A missing
        /// or already running service makes Start throw InvalidOperationException, which is logged
        /// as a warning instead of failing the step.
        /// </summary>
        private static void StartService(string serviceName)
        {
            try
            {
                using (ServiceController theSvc = new ServiceController())
                {
                    theSvc.ServiceName = serviceName;
                    theSvc.Start();
                }
                EVDERIA.Common.EventLog.WriteToEventLog(serviceName + " Started.", EventLogEntryType.Information);
            }
            catch (Exception ex)
            {
                EVDERIA.Common.EventLog.WriteToEventLog(serviceName + " - Error starting service - " + ex.Message, EventLogEntryType.Warning);
            }
        }

        /// <summary>
        /// Stops the service only when it is running and accepts stop requests, waiting up to 30 s.
        /// A timeout makes WaitForStatus throw; a missing service throws when Status is read; both
        /// are logged as warnings.
        /// </summary>
        private void StopSvc(string serviceName)
        {
            try
            {
                using (ServiceController theSvc = new ServiceController())
                {
                    theSvc.ServiceName = serviceName;
                    if (theSvc.Status == ServiceControllerStatus.Running)
                    {
                        if (theSvc.CanStop)
                        {
                            theSvc.Stop();
                            theSvc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                            EVDERIA.Common.EventLog.WriteToEventLog(serviceName + " Stopped.", EventLogEntryType.Information);
                        }
                        else
                        {
                            EVDERIA.Common.EventLog.WriteToEventLog(serviceName + " can't be stopped.", EventLogEntryType.Warning);
                        }
                    }
                    else
                    {
                        EVDERIA.Common.EventLog.WriteToEventLog(serviceName + " is not running.", EventLogEntryType.Information);
                    }
                }
            
            }
            catch (Exception ex)
            {
                EVDERIA.Common.EventLog.WriteToEventLog(serviceName + " - Error stopping service - " + ex.Message, EventLogEntryType.Warning);
            }
        }

        /// <summary>
        /// Stops the sync service and the NoahClient and NoahServer services before files are
        /// removed; AfterUninstall restarts the last two.
        /// </summary>
        private void CustomActions_BeforeUninstall(object sender, InstallEventArgs e)
        {
            System.Diagnostics.EventLog.WriteEntry("BRIVAVIK4", "CustomActions_BeforeUninstall");
            StopSvc("IxdaviaSyncService4");
            StopNoahServices();
        }

        /// <summary>
        /// Creates the BRIVAVIK4 event log and stops NoahClient and NoahServer; the Committed,
        /// AfterRollback and AfterUninstall handlers start them again.
        /// </summary>
        private void CustomActions_BeforeInstall(object sender, InstallEventArgs e)
        {
            System.Diagnostics.EventLog.WriteEntry("BRIVAVIK4", "CustomActions_BeforeInstall");

            CreateLog();
            StopNoahServices();
        }

        private void StopNoahServices()
        {
            StopSvc("NoahClient");   //try in case of RESTART
            StopSvc("NoahServer");
        }

        private void StartNoahServices()
        {
            StartService("NoahClient");
            StartService("NoahServer");
        }

        /// <summary>
        /// Registers BRIVAVIK4 as both the source and the log name, which the
        /// WriteEntry("BRIVAVIK4", ...) calls in this class use. Returns true when the log already
        /// exists or was just created, and false if any step threw.
        /// </summary>
        private bool CreateLog()
        {
            //Create source for the BRIVAVIK4 Windows eventlog
            bool retVal = false;
            try
            {
                string curLog = "BRIVAVIK4";
                if (!System.Diagnostics.EventLog.Exists(curLog))
                {
                    System.Diagnostics.EventLog.CreateEventSource(curLog, curLog);
                    System.Diagnostics.EventLog EventLogWriter = new System.Diagnostics.EventLog();
                    EventLogWriter.Source = curLog;
                    EventLogWriter.Log = curLog;
                    // The creation message is written only when the log is new, so later runs add
                    // no duplicate.
                    EventLogWriter.WriteEntry("The " + curLog + " event log was successfully created.", EventLogEntryType.Information);
                }
                retVal = true;
            }
            catch
            {
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// After a rollback, restores ServerSettings.xml from its .bk copy when one exists:
        /// ...\noah\ServerSettings.xml.bk is copied over ...\noah\ServerSettings.xml. It then
        /// restarts the services stopped in BeforeInstall.
        /// </summary>
        private void CustomActions_AfterRollback(object sender, InstallEventArgs e)
        {
            System.Diagnostics.EventLog.WriteEntry("BRIVAVIK4", "CustomActions_AfterRollback");
            string filePath = Path.Combine(NoahAppDataFolder, "ServerSettings.xml.bk");
            if(File.Exists(filePath))
            {
                File.Copy(filePath,filePath.Replace(".bk",""),true);
                System.Diagnostics.EventLog.WriteEntry("BRIVAVIK4","Original ServerSettings.xml restored.");
            }
            StartNoahServices();
        }

        /// <summary>
        /// Restores backed-up settings only on a full removal that is not part of an upgrade,
        /// meaning removeProp contains ALL and upgradeProp is empty. If no backup folder existed
        /// and the stored install mode is not MSI, UninstallNoah4 is called. NoahClient and
        /// NoahServer are restarted whichever branch runs.
        /// </summary>
        private void CustomActions_AfterUninstall(object sender, InstallEventArgs e)
        {
            System.Diagnostics.EventLog.WriteEntry("BRIVAVIK4", "CustomActions_AfterUninstall");
            string remove = this.Context.Parameters["removeProp"];
            string upgrade = this.Context.Parameters["upgradeProp"];
            if (remove.Contains("ALL") && string.IsNullOrEmpty(upgrade))
            {
                bool backupExist;
                RestoreNoahFiles(out backupExist);
                if (!backupExist && Config.InstallMode != "MSI")
                {
                    System.Diagnostics.EventLog.WriteEntry("BRIVAVIK4", "Launching Noah 4 Uninstaller.");
                    UninstallNoah4();
                }
            }
            StartNoahServices();
        }

        /// <summary>
        /// Copies the *.xml files from IxdaviaBKP back to the noah data folder and every file from
        /// IxdaviaBKP\ConfigFiles to ConfigFiles, overwriting, then deletes the backup tree. The
        /// out flag is set before copying. So a copy failure still reports true, the error is
        /// logged and the backup folder stays.
        /// </summary>
        private void RestoreNoahFiles(out bool IxdaviaBkpFolderExists)
        {
            IxdaviaBkpFolderExists = false;
            try
            {
                string noahFilesPath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                noahFilesPath = Path.Combine(noahFilesPath, @"Privevex\noah");
                string noahConfigFilesPath = Path.Combine(noahFilesPath, "ConfigFiles");
                string ixdaviaBkpFolder = Path.Combine(noahFilesPath, "IxdaviaBKP");
                string noahConfigBackupFilesPath = Path.Combine(ixdaviaBkpFolder, "ConfigFiles");
                IxdaviaBkpFolderExists = Directory.Exists(ixdaviaBkpFolder);
                if (!IxdaviaBkpFolderExists)
                    return;
                Directory.GetFiles(ixdaviaBkpFolder, "*.xml").ToList().
                    ForEach(f => File.Copy(f, Path.Combine( noahFilesPath, Path.GetFileName(f)),true));
                Directory.GetFiles(noahConfigBackupFilesPath).ToList().
                    ForEach(f => File.Copy(f, Path.Combine(noahConfigFilesPath, Path.GetFileName(f)),true));
                Directory.Delete(ixdaviaBkpFolder, true);
            }
            catch (Exception ex)
            {
                EVDERIA.Common.EventLog.WriteToEventLog(
                    string.Format("Error restoring NOAH 4 config files\n{0}", ex.Message), EventLogEntryType.Warning);
            }
        }

        /// <summary>
        /// Starts the launcher copy made at commit and returns without waiting for it, since
        /// LaunchProcessNoWait does not wait.
        /// </summary>
        private void UninstallNoah4()
        {
            string launcherPath =
                Path.Combine(ProgramFilesFolder, "Ixdavia", "Ixdavia NOAH Sync 4", "BRIVAVIKInstaller.ShortcutCreator_.exe");
            try
            {
                BRIVAVIK.Installer.Common.ProcessHelper.LaunchProcessNoWait(launcherPath, "");
            }
            catch (Exception ex)
            {
                string message = "Error uninstalling noah 4:\n" + ex.Message;
                message += "\nlauncher:" + launcherPath;
                // Start failures arrive wrapped in OperationCanceledException, so the inner
                // Win32Exception message is appended for detail.
                if (ex.InnerException != null)
                    message += "\n" + ex.InnerException.Message;
                System.Diagnostics.EventLog.WriteEntry("BRIVAVIK4", message);
            }
        }

        /// <summary>
        /// Logs every installer parameter as key:value lines, such as "Parameters:\nsnsid:123\n".
        /// Keys appear in lower case because InstallContext.Parameters is a StringDictionary.
        /// </summary>
        private void PrintParameters()
        {
            try
            {
                if (Context.Parameters.Count > 0)
                {
                    string paramsString = "Parameters:\n";
                    foreach (string key in Context.Parameters.Keys)
                    {
                        paramsString += key + ":" + (Context.Parameters.ContainsKey(key) ?
                             Context.Parameters[key] : "(null)") + "\n";
                    }
                    System.Diagnostics.EventLog.WriteEntry("BRIVAVIK4", paramsString);
                }
                else
                {
                    System.Diagnostics.EventLog.WriteEntry("BRIVAVIK4", "No Parameters");
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.EventLog.WriteEntry("BRIVAVIK4", "Error printing parameters - " + ex.Message);
            }


        }

        /// <summary>
        /// Disposes the container when called from Dispose() and the container is set, then lets
        /// the base Installer release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Attaches the six lifecycle handlers; the framework calls them by install phase, not in
        /// this order.
        /// </summary>
        private void InitializeComponent()
        {
            this.Committed += new System.Configuration.Install.InstallEventHandler(this.CustomActions_Committed);
            this.AfterInstall += new System.Configuration.Install.InstallEventHandler(this.CustomActions_AfterInstall);
            this.AfterRollback += new System.Configuration.Install.InstallEventHandler(this.CustomActions_AfterRollback);
            this.AfterUninstall += new System.Configuration.Install.InstallEventHandler(this.CustomActions_AfterUninstall);
            this.BeforeInstall += new System.Configuration.Install.InstallEventHandler(this.CustomActions_BeforeInstall);
            this.BeforeUninstall += new System.Configuration.Install.InstallEventHandler(this.CustomActions_BeforeUninstall);
        }

    }
}
