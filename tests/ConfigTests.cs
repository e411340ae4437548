/*
 * Checks how Config combines the shared config file with the per-machine override file. An
 * override wins key by key, and keys in neither file give built-in defaults. A malformed or
 * missing file does not hide the other's settings. The setters write into the shared file.
 * ConfigFiles.Write clears Config's cached documents, so each read in a test sees the files that
 * test just wrote.
 */
using System.IO;
using System.Xml;
using EVDERIA.Common;
using Xunit;

namespace NoahSync4.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void OverrideWinsKeyByKeyAndMissingKeysGiveTheDefault()
        {
            // The shared file holds three settings, the override only the post URL.
            ConfigFiles.Write(ConfigFiles.Setting("SyncServicePostUrl", "http://shared/") + ConfigFiles.Setting("DefaultLocale", "en-GB")
                + ConfigFiles.Setting("SyncServiceTimerIntervalInMilliseconds", "60000"), ConfigFiles.Setting("SyncServicePostUrl", "http://machine/"));

            Assert.Equal("http://machine/", Config.SyncServicePostUrl);
            Assert.Equal("en-GB", Config.DefaultLocale);
            // MaxLogFiles and EvderiaInstallationUID appear in neither file, so they give the
            // defaults 20 and "NO_INSTALLATION_UID".
            Assert.Equal(20, Config.MaxLogFiles);
            Assert.Equal("NO_INSTALLATION_UID", Config.EvderiaInstallationUID);
            // The value is stored as text and comes back as the integer 60000.
            Assert.Equal(60000, Config.SyncServiceTimerIntervalInMilliseconds);
        }

        [Fact]
        public void AnUnreadableFileLosesNothingOfTheOther()
        {
            // a malformed override keeps the shared settings
            ConfigFiles.Write(ConfigFiles.Setting("DefaultLocale", "en-GB"), null);
            // An unclosed root element; the cache was cleared just before, so Config reads this
            // file at its next access.
            File.WriteAllText(Config.OverridenConfigFilePath, "<BRIVAVIK_Config>");
            Assert.Equal("en-GB", Config.DefaultLocale);

            // a fresh machine without the shared file, read before the setter, stores the setter's params
            ConfigFiles.Write("", null);
            // With no shared file at all, EvderiaID reads as an empty string.
            // SetInstallationParams then creates the file holding the new values.
            File.Delete(Config.ConfigFilePath);
            Assert.Equal("", Config.EvderiaID);
            Config.SetInstallationParams("SN-2", "EXE");

            XmlDocument saved = new XmlDocument();
            saved.Load(Config.ConfigFilePath);
            Assert.Equal("SN-2", saved.SelectSingleNode("//Setting[@Name='EvderiaID']/@Value").Value);
        }

        [Fact]
        public void SettersWriteTheSharedFileAndTheUrlIsNeverOverwritten()
        {
            ConfigFiles.Write("", null);

            Config.SetInstallationParams("SN-1", "MSI");
            // The second URL call does not replace the first. The update URL is the first URL,
            // which ends in a slash, with brivavik_update.php added, both in the property and in
            // the saved file.
            Config.SetIxdaviaUrlParam("http://first.example/freecvs/");
            Config.SetIxdaviaUrlParam("http://second.example/freecvs");

            XmlDocument saved = new XmlDocument();
            saved.Load(Config.ConfigFilePath);
            Assert.Equal("SN-1", saved.SelectSingleNode("//Setting[@Name='EvderiaID']/@Value").Value);
            Assert.Equal("MSI", saved.SelectSingleNode("//Setting[@Name='InstallMode']/@Value").Value);
            Assert.Equal("http://first.example/freecvs/brivavik_update.php", Config.EvderiaWebUpdateUrl);
            Assert.Equal("http://first.example/freecvs/brivavik_update.php", saved.SelectSingleNode("//Setting[@Name='EvderiaWebUpdateUrl']/@Value").Value);
            // SetInstallationParams also gives the installation a UID, so the default marker is
            // gone.
            Assert.NotEqual("NO_INSTALLATION_UID", Config.EvderiaInstallationUID);
        }

        [Fact]
        public void FolderPropertiesCreateTheirFolders()
        {
            string syncFolder = Path.Combine(Config.IxdaviaFolderFullPath, "SyncService");
            // The SyncService folder is removed first, so the getters below must create their
            // folders again.
            if (Directory.Exists(syncFolder))
                Directory.Delete(syncFolder, true);

            Assert.True(Directory.Exists(Config.SyncServiceWorkingFolderFullPath));
            Assert.True(Directory.Exists(Config.SyncServiceBackupFolderFullPath));
            Assert.Equal(Path.Combine(syncFolder, "WorkingFolder"), Config.SyncServiceWorkingFolderFullPath);
        }
    }
}
