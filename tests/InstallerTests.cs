/*
 * Runs the product's installer class through the installutil program's Run with command-line style
 * parameters, inside a scratch install root under the temp folder. The constructor builds the Noah
 * program folder and the product folder by copying built files from the test output. It removes
 * any registration of the product with Noah, makes the root the current directory, and resets the
 * Noah data folder from NoahFolders.Prepare to two settings files. Dispose restores the current
 * directory and deletes the root. The helpers read one setting from Config's shared file, wait for
 * a file that another process writes, and read Noah's registry keys.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using EVDERIA.Common;
using Microsoft.Win32;
using Privevex.Noah.BusinessAPI;
using Xunit;

namespace NoahSync4.Tests
{
    /// <summary>
    /// The installer class run by the installutil stand-in, with its parameters, in a
    /// scratch install root laid out as the README says (program paths start at the current directory).
    /// </summary>
    public class InstallerTests : IDisposable
    {
        /// <summary>
        /// The test output folder, which holds the built programs and libraries that are copied
        /// into the root.
        /// </summary>
        static readonly string Here = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// A new GUID per instance, so every test gets its own root.
        /// </summary>
        readonly string _root = Path.Combine(Path.GetTempPath(), "installroot-" + Guid.NewGuid().ToString("N"));
        readonly string _previousDirectory = Environment.CurrentDirectory;
        readonly string _noah = NoahFolders.Prepare();
        readonly string _product;
        const string Company = "Ixdavia", Product = "Ixdavia NOAH Sync 4";

        public InstallerTests()
        {
            _product = Path.Combine(_root, "Ixdavia", "Ixdavia NOAH Sync 4");
            string noahProgram = Path.Combine(_root, "PRIVEVEX", "Noah 4");
            Directory.CreateDirectory(_product);
            Directory.CreateDirectory(noahProgram);
            foreach (string file in new[] { "NoahConfig.exe", "CoreUtil.dll" })
                File.Copy(Path.Combine(Here, file), Path.Combine(noahProgram, file));
            foreach (string file in new[] { "BRIVAVIKInstaller.ShortcutCreator.exe", "ValvaVex.BusinessSystem.exe", "Privevex.Noah.BusinessAPI.dll", "Privevex.Noah.ClientIF.dll", "log4net.dll" })
                File.Copy(Path.Combine(Here, file), Path.Combine(_product, file));
            // Each test starts with the product unregistered, so assertions about the preferred
            // business system reflect only that test's steps.
            BusinessAPI.UnregisterNoahApp(Company, Product);
            Environment.CurrentDirectory = _root;

            // Clears files and the backup folder left by earlier tests. Other subfolders of the
            // data folder stay.
            foreach (string file in Directory.GetFiles(_noah))
                File.Delete(file);
            if (Directory.Exists(Path.Combine(_noah, "IxdaviaBKP")))
                Directory.Delete(Path.Combine(_noah, "IxdaviaBKP"), true);
            // The old profile and the Kept element let I1 check that install removes only the
            // ServerProfiles element.
            File.WriteAllText(Path.Combine(_noah, "BusinessSystemSettings.xml"), "<Settings><ServerProfiles><Profile Name=\"old\"/></ServerProfiles><Kept/></Settings>");
            // The server name noahserver01 is what I1 expects install to replace with localhost.
            File.WriteAllText(Path.Combine(_noah, "ClientSettings.xml"), "<Settings><item><key><string>NOAH\\Version-4.0\\ServerCommunication\\ServerName</string></key><value><DataItem><Data>noahserver01</Data></DataItem></value></item></Settings>");
        }

        public void Dispose()
        {
            // Leaves the root first, so the folder being deleted is no longer the current
            // directory.
            Environment.CurrentDirectory = _previousDirectory;
            Directory.Delete(_root, true);
        }

        static void InstallUtil(params string[] args)
        {
            global::InstallUtil.Program.Run(args);
        }

        static string Setting(string name)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Config.ConfigFilePath);
            XmlNode node = doc.SelectSingleNode("//Setting[@Name='" + name + "']/@Value");
            // Gives null when no setting of that name exists.
            return node == null ? null : node.Value;
        }

        static string WaitForFile(string path)
        {
            // Polls up to 100 times at 100 ms, about 10 seconds. If the file never appears,
            // ReadAllText throws.
            for (int i = 0; i < 100 && !File.Exists(path); i++)
                Thread.Sleep(100);
            // Once the file exists, waits a further 200 ms before reading, so a file that has just
            // appeared is less likely to be read while still being written.
            Thread.Sleep(200);
            return File.ReadAllText(path);
        }

        static string Preferred()
        {
            using (RegistryKey apps = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Privevex\Noah\Apps"))
                return apps == null ? null : apps.GetValue("PreferredBusinessSystem") as string;
        }

        static RegistryKey App(string company, string name)
        {
            return Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Privevex\Noah\Apps\" + company + "\\" + name);
        }

        /// <summary>
        /// The log that the launcher writes into the product folder. I2 takes its existence as the
        /// sign that the launcher ran.
        /// </summary>
        string LauncherLog { get { return Path.Combine(_product, "ShortcutCreator.log"); } }

        [Fact]
        public void I1_InstallCleansNoahSettingsSetsTheLayerAndWritesTheConfig()
        {
            ConfigFiles.Write("", null);
            // Install starts with no shared config file, the defaults file in place, and an
            // EVDERIA document that install is expected to delete.
            File.Delete(Config.ConfigFilePath);
            File.Copy(Path.Combine(Here, "BRIVAVIK_Defaults.config"), Path.Combine(Config.IxdaviaFolderFullPath, "BRIVAVIK_Defaults.config"), true);
            File.WriteAllText(Path.Combine(Config.EvderiaFolderFullPath, Config.EVDERIA_XML), "<EVDERIA/>");

            // /SNSID and /INSTALLMODE come back below as the EvderiaID and InstallMode settings.
            InstallUtil("/SNSID=SN-42", "/INSTALLMODE=EXE", Path.Combine(Here, "BRIVAVIK.CustomActions.dll"));

            string business = File.ReadAllText(Path.Combine(_noah, "BusinessSystemSettings.xml"));
            Assert.DoesNotContain("ServerProfiles", business);
            Assert.Contains("Kept", business);
            Assert.Contains("<Data>localhost</Data>", File.ReadAllText(Path.Combine(_noah, "ClientSettings.xml")));
            // ServerSettings.xml appears only some time after install returns, hence the wait. It
            // must point the managed database interface at the dbLayer library.
            Assert.Contains(@"EVDERIA/dbLayer\BRIVAVIK.MDB.DbLayer.dll</ManagedDatabaseInterface>", WaitForFile(Path.Combine(_noah, "ServerSettings.xml")));
            Assert.False(File.Exists(Path.Combine(Config.EvderiaFolderFullPath, Config.EVDERIA_XML)));
            Assert.Equal("true", Setting("EvderiaLoggingEnabled"));
            Assert.Equal("SN-42", Setting("EvderiaID"));
            Assert.Equal("EXE", Setting("InstallMode"));
            // Guid.Parse throws unless a real GUID was written. The value is kept so the reinstall
            // can be shown to change it.
            Guid uid = Guid.Parse(Setting("EVDERIA_InstallationUID"));
            Assert.Equal("https://portal.example/freecvs/brivavik_update.php", Setting("EvderiaWebUpdateUrl"));
            // Commit leaves a copy of the launcher with an underscore added to its name. I2's
            // uninstall starts that copy.
            Assert.True(File.Exists(Path.Combine(_product, "BRIVAVIKInstaller.ShortcutCreator_.exe")));
            Assert.Equal(Company + "\\" + Product, Preferred());

            // The registration program writes more to its standard error than a pipe holds (its runtime's debug log).
            BusinessAPI.UnregisterNoahApp(Company, Product);
            Environment.SetEnvironmentVariable("MONO_LOG_LEVEL", "debug");
            Environment.SetEnvironmentVariable("MONO_LOG_DEST", "/dev/stderr");
            try
            {
                // With the runtime's debug logging on, a child process that blocks on a full
                // standard error pipe would hang this test. Task.Run with a 60-second Wait makes
                // such a hang a failed assertion instead.
                Assert.True(Task.Run(() => InstallUtil("/SNSID=SN-43", "/INSTALLMODE=MSI", "/Reinstall=1", Path.Combine(Here, "BRIVAVIK.CustomActions.dll"))).Wait(60000));
            }
            finally
            {
                Environment.SetEnvironmentVariable("MONO_LOG_LEVEL", null);
                Environment.SetEnvironmentVariable("MONO_LOG_DEST", null);
            }
            Assert.Equal(Company + "\\" + Product, Preferred());

            Assert.Equal("SN-43", Setting("EvderiaID"));
            // The reinstall updates EvderiaID and the UID but keeps InstallMode EXE, although
            // /INSTALLMODE=MSI was passed.
            Assert.Equal("EXE", Setting("InstallMode"));
            Assert.NotEqual(uid, Guid.Parse(Setting("EVDERIA_InstallationUID")));
        }

        [Fact]
        public void I2_UninstallRestoresNoahsBackupOrStartsTheLauncher()
        {
            // The backup folder holds a ServerSettings.xml and a ConfigFiles/Noah.cfg. Uninstall
            // must copy both back over the current files and then delete the backup folder.
            string backup = Path.Combine(_noah, "IxdaviaBKP");
            Directory.CreateDirectory(Path.Combine(backup, "ConfigFiles"));
            Directory.CreateDirectory(Path.Combine(_noah, "ConfigFiles"));
            File.WriteAllText(Path.Combine(backup, "ServerSettings.xml"), "<ServerSettings>original</ServerSettings>");
            File.WriteAllText(Path.Combine(backup, "ConfigFiles", "Noah.cfg"), "original config");
            File.WriteAllText(Path.Combine(_noah, "ServerSettings.xml"), "<ServerSettings>ours</ServerSettings>");

            InstallUtil("/u", "/removeProp=ALL", Path.Combine(Here, "BRIVAVIK.CustomActions.dll"));

            Assert.Equal("<ServerSettings>original</ServerSettings>", File.ReadAllText(Path.Combine(_noah, "ServerSettings.xml")));
            Assert.Equal("original config", File.ReadAllText(Path.Combine(_noah, "ConfigFiles", "Noah.cfg")));
            Assert.False(Directory.Exists(backup));
            Thread.Sleep(500);
            // After half a second the launcher has written no log, so this uninstall did not start
            // it.
            Assert.False(File.Exists(LauncherLog));

            // With InstallMode EXE in the shared file and the launcher copy present, uninstall
            // starts that copy, and its log names it.
            ConfigFiles.Write(ConfigFiles.Setting("InstallMode", "EXE"), null);
            // the copy the install's commit made
            File.Copy(Path.Combine(_product, "BRIVAVIKInstaller.ShortcutCreator.exe"), Path.Combine(_product, "BRIVAVIKInstaller.ShortcutCreator_.exe"));
            InstallUtil("/u", "/removeProp=ALL", Path.Combine(Here, "BRIVAVIK.CustomActions.dll"));

            Assert.Contains("BRIVAVIKInstaller.ShortcutCreator_.exe", WaitForFile(LauncherLog));
        }

        [Fact]
        public void I2_RollbackRestoresServerSettingsFromItsBackup()
        {
            // ServerSettings.xml.bk holds the settings from before install. Rollback must put it
            // back over the current file.
            File.WriteAllText(Path.Combine(_noah, "ServerSettings.xml.bk"), "<ServerSettings>before install</ServerSettings>");
            File.WriteAllText(Path.Combine(_noah, "ServerSettings.xml"), "<ServerSettings>ours</ServerSettings>");
            Installer installer = new BRIVAVIK.CustomActions.CustomActions();
            installer.Context = new InstallContext();

            // OnAfterRollback is protected on Installer, so it is called by reflection with an
            // empty saved-state table.
            typeof(Installer).GetMethod("OnAfterRollback", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(installer, new object[] { new Hashtable() });

            Assert.Equal("<ServerSettings>before install</ServerSettings>", File.ReadAllText(Path.Combine(_noah, "ServerSettings.xml")));
        }
    

        [Fact]
        public void I3_RegisterMakesTheProductNoahsPreferredBusinessSystemAndUnregisterRemovesIt()
        {
            string exe = Path.Combine(_product, "ValvaVex.BusinessSystem.exe");
            // Registers by running the program with the argument "register", and requires exit
            // code 0.
            using (System.Diagnostics.Process register = System.Diagnostics.Process.Start(exe, "register"))
            {
                register.WaitForExit();
                Assert.Equal(0, register.ExitCode);
            }
            Assert.Equal(Company + "\\" + Product, Preferred());
            using (RegistryKey app = App(Company, Product))
            {
                Assert.Equal(exe, app.GetValue("ExePath"));
                // The registry keeps the app type as the decimal text of the BusinessSystem value.
                Assert.Equal(((long)NoahAppType.BusinessSystem).ToString(), app.GetValue("AppType"));
            }

            // An existing preferred application is kept when asked to.
            Assert.True(BusinessAPI.RegisterNoahApp("Other", "Office", NoahAppType.BusinessSystem, "/other.exe", "/", "", true, true));
            Assert.Equal(Company + "\\" + Product, Preferred());

            Assert.True(BusinessAPI.UnregisterNoahApp(Company, Product));
            Assert.Null(App(Company, Product));
            // Unregistering the preferred product also clears the preference, so the next
            // registration of Other becomes preferred.
            Assert.Null(Preferred());
            Assert.True(BusinessAPI.RegisterNoahApp("Other", "Office", NoahAppType.BusinessSystem, "/other.exe", "/", "", true, true));
            Assert.Equal("Other\\Office", Preferred());
            // Removes Other's registration, so it does not carry over into another test.
            Assert.True(BusinessAPI.UnregisterNoahApp("Other", "Office"));
        }
    }
}
