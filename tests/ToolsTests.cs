/*
 * Tests the Tools singleton against the shipped sample.xml and the legacy archives built here. The
 * path under test reads an SCL into the extracted XML with ExtractXmlFileFromSclFile, loads it
 * into the SQLite database with FillDBFromXmlFile, exports the client file to the sync working
 * folder with CreateXmlFromDB, and repairs older schemas with FixLegacyDB and
 * CheckAndFixUserIDConsistence. Tools.Instance lives across tests, so Setup resets its config,
 * database template, pending and backup files, and cached private fields. Rows and AllRows turn
 * database rows into pipe-joined strings, with BLOBs in Base64, so results can be compared as
 * plain strings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using EVDERIA.Com;
using EVDERIA.Common;
using ICSharpCode.SharpZipLib.Tar;
using Mono.Data.Sqlite;
using Xunit;

namespace NoahSync4.Tests
{
    /// <summary>Opening, export and legacy SCL files through Tools, with the sample SCL that ships with the example.</summary>
    public class ToolsTests : IDisposable
    {
        /// <summary>
        /// The client ID that sample.xml carries, which FillDBFromXmlFile is expected to return. It
        /// is also the name of the pending and backup files.
        /// </summary>
        const int ClientID = 4711;
        static readonly string Here = AppDomain.CurrentDomain.BaseDirectory;
        static readonly string Sample = Path.Combine(Here, "sample.xml");
        static string Mdb { get { return Path.Combine(Config.EvderiaFolderFullPath, Config.EVDERIA_MDB); } }
        /// <summary>
        /// The file that CreateXmlFromDB writes into the sync working folder, named after the
        /// client ID.
        /// </summary>
        static string Pending { get { return Path.Combine(Config.SyncServiceWorkingFolderFullPath, ClientID + ".xml"); } }

        /// <summary>Installs the empty database and clears the client's pending and backup files.</summary>
        static Tools Setup(bool silent)
        {
            // The EvderiaID written here shows up in the export as User/SNNID.
            ConfigFiles.Write(ConfigFiles.Setting("EvderiaID", "SN-42"), null);
            // Puts a fresh copy of the empty database template next to the working database.
            // Overwriting it removes any changes an earlier test made.
            File.Copy(Path.Combine(Here, Config.EVDERIA_EMPTY_MDB), Path.Combine(Config.EvderiaFolderFullPath, Config.EVDERIA_EMPTY_MDB), true);
            File.Delete(Pending);
            File.Delete(Path.Combine(Config.SyncServiceBackupFolderFullPath, ClientID + ".xml"));
            Tools.Instance.SilentMode = silent;
            // A legacy archive, the cached locale and post URL stay with the one Tools instance; start anew.
            foreach (string field in new[] { "_legacyParentCoID", "_locale", "_postURL" })
                typeof(Tools).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Tools.Instance, "");
            return Tools.Instance;
        }

        /// <summary>Leaves no queued file behind for the sync service.</summary>
        public void Dispose()
        {
            File.Delete(Pending);
        }

        /// <summary>
        /// Closes the next modal dialog (a message box) once it shows, and gives that dialog. Closed
        /// forms that Mono still lists in OpenForms are passed over.
        /// </summary>
        internal static Func<Form> CloseDialogSoon()
        {
            // Shared between the closer thread and the returned function, which reads it after
            // Join. It stays null if no modal form appears within the wait.
            Form closed = null;
            Thread closer = new Thread(() =>
            {
                // Checks every 100 ms, for up to about ten seconds, and stops at the first modal
                // form it finds.
                for (int i = 0; i < 100 && closed == null; i++)
                {
                    Thread.Sleep(100);
                    foreach (Form form in Application.OpenForms)
                    {
                        if (!form.IsDisposed && form.Modal)
                        {
                            closed = form;
                            // BeginInvoke runs Close on the thread that owns the form, because the
                            // form cannot be closed safely from this background thread.
                            form.BeginInvoke((Action)form.Close);
                            break;
                        }
                    }
                }
            });
            // A background thread does not keep the process alive if no dialog ever shows.
            closer.IsBackground = true;
            closer.Start();
            // The caller may ignore the result. Calling it waits for the closer to finish and
            // gives back the closed form, or null.
            return () => { closer.Join(); return closed; };
        }

        static List<string> Rows(string sql)
        {
            List<string> rows = new List<string>();
            using (SqliteConnection cn = new SqliteConnection("Data Source=" + Mdb))
            {
                cn.Open();
                using (SqliteCommand cmd = new SqliteCommand(sql, cn))
                using (SqliteDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        object[] values = new object[dr.FieldCount];
                        dr.GetValues(values);
                        // Each column becomes text and BLOBs become Base64. For example, bytes 1,
                        // 2, 3 give "AQID", as in the [User Setup] check.
                        rows.Add(string.Join("|", Array.ConvertAll(values, v => v is byte[] ? Convert.ToBase64String((byte[])v) : Convert.ToString(v))));
                    }
                }
            }
            return rows;
        }

        static List<string> AllRows()
        {
            List<string> rows = new List<string>();
            // The table list is fixed, each table's name is added before its rows, and rows are
            // ordered by rowid. This makes two snapshots line up entry by entry.
            foreach (string table in new[] { "User", "User Setup", "Client", "Client Setup", "Session", "Action", "ActionReference" })
            {
                rows.Add(table);
                rows.AddRange(Rows("select * from [" + table + "] order by rowid"));
            }
            return rows;
        }

        [Fact]
        public void T1_SampleSclLoadsWithNewIdsAndGivesTheClientID()
        {
            Tools tools = Setup(true);

            // A plain XML SCL returns 1. The legacy tar archives further down return 2.
            Assert.Equal(1, tools.ExtractXmlFileFromSclFile(Sample, false));
            Assert.Equal(ClientID, tools.FillDBFromXmlFile());

            Assert.Equal(new[] { "7|JDO|Jane Doe" }, Rows("select UserID, Initials, Name from [User]"));
            Assert.Equal(new[] { "7|3|AQID", "7|5|BAUG" }, Rows("select * from [User Setup] order by ModuleID"));
            Assert.Equal(new[] { "4711|7|Anna|Ins A|Ins B|Dr. Smith|Dr. Jones|web" },
                Rows("select ClientID, UserID, FirstName, [Alpha 1], [Alpha 2], [Alpha 3], [Alpha 4], [Alpha 5] from Client"));
            Assert.Equal(new[] { "4711|3|CQgH" }, Rows("select * from [Client Setup]"));
            // Two sessions are loaded, and neither keeps the sample's session ID 900, so IDs are
            // assigned anew on load.
            List<string> sessions = Rows("select SessionID from Session order by CreateDate");
            Assert.Equal(2, sessions.Count);
            Assert.DoesNotContain("900", sessions);
            // Actions hang under the new session ids, and references point to the new action ids.
            List<string> actions = Rows("select ActionID, SessionID, UserID, Description, PublicData, PrivateData, Removed, Hidden from Action order by CreateDate");
            Assert.Equal(3, actions.Count);
            string first = actions[0].Split('|')[0];
            Assert.NotEqual("5001", first);
            // The first action hangs under the first new session, belongs to user 7, and keeps its
            // description and Base64 payloads. Both flags are 0.
            Assert.Equal(first + "|" + sessions[0] + "|7|Audiogram|" + Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("<audiogram/>")) + "|AAEC|0|0", actions[0]);
            Assert.StartsWith(actions[2].Split('|')[0] + "|" + sessions[1] + "|7|Audiogram & notes|", actions[2]);
            // Both references name the first action by its new ID, one from the second action and
            // one from the third.
            Assert.Equal(new[] { actions[1].Split('|')[0] + "|" + first, actions[2].Split('|')[0] + "|" + first },
                Rows("select ActionID, Reference from ActionReference order by ActionID"));
        }

        [Fact]
        public void T2_ExportWritesTheClientFileThatLoadsAgainToTheSameRows()
        {
            Tools tools = Setup(true);
            tools.ExtractXmlFileFromSclFile(Sample, false);
            tools.FillDBFromXmlFile();
            List<string> loaded = AllRows();

            // Export writes the Pending file that the checks below load.
            tools.CreateXmlFromDB();

            XmlDocument doc = new XmlDocument();
            doc.Load(Pending);
            XmlElement root = doc.DocumentElement;
            // The locale is compared ignoring case.
            Assert.Equal("en-US", root.GetAttribute("locale"), StringComparer.OrdinalIgnoreCase);
            Assert.Equal("http://127.0.0.1:8090/upload", root.GetAttribute("postURL"));
            Assert.Equal("SN-42", root.SelectSingleNode("User/SNNID").InnerText);
            Assert.Equal("1200", root.SelectSingleNode("User/parentco_id").InnerText);
            // The XPath counts only elements with no Dummy child. It finds the two sessions, three
            // actions and two references that were loaded.
            Assert.Equal(2, root.SelectNodes("Client/Sessions/Session[count(Dummy)=0]").Count);
            Assert.Equal(3, root.SelectNodes("Client/Sessions/Session/Actions/Action[count(Dummy)=0]").Count);
            Assert.Equal(2, root.SelectNodes("ActionReferences/ActionReference[count(Dummy)=0]").Count);

            // Loading the exported file again must give back exactly the rows of the first load,
            // table by table.
            Assert.Equal(1, tools.ExtractXmlFileFromSclFile(Pending, false));
            Assert.Equal(ClientID, tools.FillDBFromXmlFile());
            Assert.Equal(loaded, AllRows());
        }

        [Fact]
        public void T2_ExportKeepsAPostUrlWithAQueryString()
        {
            Tools tools = Setup(true);
            XmlDocument scl = new XmlDocument();
            scl.Load(Sample);
            // A query string with "&" must come through export unchanged. The XML writer escapes
            // it inside the attribute, and reading the file back restores it.
            scl.DocumentElement.SetAttribute("postURL", "http://127.0.0.1:8090/upload?site=1&user=2");
            string path = Path.Combine(Path.GetTempPath(), "query" + Guid.NewGuid().ToString("N") + ".xml");
            scl.Save(path);
            tools.ExtractXmlFileFromSclFile(path, false);
            tools.FillDBFromXmlFile();

            tools.CreateXmlFromDB();

            XmlDocument doc = new XmlDocument();
            doc.Load(Pending);
            Assert.Equal("http://127.0.0.1:8090/upload?site=1&user=2", doc.DocumentElement.GetAttribute("postURL"));
            File.Delete(path);
        }

        [Fact]
        public void PendingClientFileIsUsedOnlyWhenTheMessageMayBeShown()
        {
            // The XML that ExtractXmlFileFromSclFile writes, which the checks read to see which
            // source was used.
            string extracted = Path.Combine(Config.EvderiaFolderFullPath, Config.EVDERIA_XML);
            Tools tools = Setup(true);
            XmlDocument pending = new XmlDocument();
            pending.Load(Sample);
            // The pending copy differs from the sample only in its first name, so the extracted
            // XML shows which file was read.
            pending.SelectSingleNode("//Client/FirstName").InnerText = "Pending";
            pending.Save(Pending);

            // In SilentMode the pending file is ignored, and the SCL's own data, "Anna", is
            // extracted.
            Assert.Equal(1, tools.ExtractXmlFileFromSclFile(Sample, false));
            Assert.Contains("<FirstName>Anna</FirstName>", File.ReadAllText(extracted));

            // Outside SilentMode the "more recent information" message is shown (and closed here).
            tools.SilentMode = false;
            // Closes the message box that is about to show. Otherwise the call below would block
            // on the modal dialog.
            CloseDialogSoon();
            try
            {
                Assert.Equal(1, tools.ExtractXmlFileFromSclFile(Sample, false));
            }
            finally
            {
                tools.SilentMode = true;
            }
            Assert.Contains("<FirstName>Pending</FirstName>", File.ReadAllText(extracted));
        }

        [Fact]
        public void MalformedSclGivesZeroAndIsLogged()
        {
            Tools tools = Setup(true);
            // A unique token lets the check find this test's own log entry among every log in the
            // folder.
            string token = "Broken" + Guid.NewGuid().ToString("N");
            string scl = Path.Combine(Path.GetTempPath(), token + ".xml");
            // Leaves both elements unclosed, so the XML cannot be parsed.
            File.WriteAllText(scl, "<EVDERIA><" + token + ">");

            Assert.Equal(0, tools.ExtractXmlFileFromSclFile(scl, false));

            string logs = Path.Combine(Config.IxdaviaFolderFullPath, "Logs");
            // The failure is logged with the method name on its own line and the file path that
            // holds the token.
            Assert.Contains(Directory.GetFiles(logs, "*.log"), log =>
                File.ReadAllText(log).Contains("ExtractXmlFileFromSclFile\n") && File.ReadAllText(log).Contains(token));
            File.Delete(scl);
        }

        /// <summary>
        /// A legacy SCL: a tar of NOAH.MDB (an older database without Action.isArchived and
        /// ArchivedActions, holding the client under user 1 and no [User] row) and NOAH.xml.
        /// </summary>
        static string LegacyScl(bool useSeedMdb, string birthDate = "5/17/1950")
        {
            // Copies the offline template XML next to the database, for the seed case.
            File.Copy(Path.Combine(Here, Config.EVDERIA_OFFLINE_XML), Path.Combine(Config.EvderiaFolderFullPath, Config.EVDERIA_OFFLINE_XML), true);
            // Builds a database in the older shape: no Action.isArchived column, no
            // ArchivedActions table, and a client under user 1 with no [User] row.
            NoahDatabase.CreateEmpty();
            NoahDatabase.Sql("alter table [Action] drop column isArchived; drop table ArchivedActions;" +
                " insert into Client (ClientID, UserID, FirstName) values (" + ClientID + ", 1, 'Old')");
            // useSeedMdb is written as lowercase "true" or "false". The date attributes use
            // month/day/year, which is read back as 1950-05-17 and 2009-10-23.
            string noahXml = "<NOAH><Client ParentCompanyNo=\"1300\" ClientNo=\"" + ClientID + "\" UseSeedMDB=\"" + useSeedMdb.ToString().ToLower() + "\"" +
                " CreateDate=\"10/23/2009\" PatientFirstName=\"Otto\" PatientLastName=\"Legacy\" PatientMiddleName=\"L\" Gender=\"Male\"" +
                " BirthDate=\"" + birthDate + "\" Address1=\"Main St 1\" Address2=\"\" State=\"TX\" PostalCode=\"75001\" City=\"Dallas\"" +
                " HomeTelephone=\"555-1\" WorkTelephone=\"555-2\" Insurance1=\"Ins A\" Insurance2=\"Ins B\" Physician=\"Dr. Smith\" Referral=\"Dr. Jones\"/></NOAH>";
            string scl = Path.Combine(Path.GetTempPath(), "legacy" + Guid.NewGuid().ToString("N") + ".scl");
            // The tar holds NOAH.MDB, copied from the database just built, and NOAH.xml, with
            // ASCII entry names.
            using (TarOutputStream tar = new TarOutputStream(File.Create(scl), Encoding.ASCII))
            {
                foreach (KeyValuePair<string, byte[]> entry in new Dictionary<string, byte[]> {
                    { "NOAH.MDB", File.ReadAllBytes(Mdb) }, { "NOAH.xml", Encoding.UTF8.GetBytes(noahXml) } })
                {
                    TarEntry header = TarEntry.CreateTarEntry(entry.Key);
                    // The size goes into the entry's header, which PutNextEntry writes before the
                    // data.
                    header.Size = entry.Value.Length;
                    tar.PutNextEntry(header);
                    tar.Write(entry.Value, 0, entry.Value.Length);
                    tar.CloseEntry();
                }
            }
            return scl;
        }

        [Fact]
        public void T3_LegacySeedArchiveIsLoadedThroughTheOfflineTemplate()
        {
            Tools tools = Setup(true);
            string scl = LegacyScl(true);

            // A legacy tar returns 2, as opposed to 1 for an XML SCL.
            Assert.Equal(2, tools.ExtractXmlFileFromSclFile(scl, false));

            // The shipped NOAH.MDB is replaced by the template filled with the demographics.
            Assert.Equal(new[] { "4|scl|Administrator" }, Rows("select UserID, Initials, Name from [User]"));
            // The client from the template is filled from NOAH.xml. Gender "Male" is stored as 1,
            // and both dates keep their calendar day.
            Assert.Equal(new[] { "4711|4|Otto|L|Legacy|1|1950-05-17|2009-10-23|Dallas|Ins A|Dr. Smith" },
                Rows("select ClientID, UserID, FirstName, MiddleName, LastName, Sex, date(BirthDate), date(CreateDate), City, [Alpha 1], [Alpha 3] from Client"));
            Assert.Equal(ClientID, tools.GetClientIDFromDB());
            Assert.Equal(4, tools.GetUserIDFromDB());
            Assert.Equal("en-US", tools.GetLocale());
            File.Delete(scl);
        }

        [Fact]
        public void T3_LegacyArchiveKeepsItsDatabaseWhichIsThenFixed()
        {
            Tools tools = Setup(true);
            string scl = LegacyScl(false);

            Assert.Equal(2, tools.ExtractXmlFileFromSclFile(scl, false));
            // Insurance, physician and referral land where import and export keep them; CreatedBy stays.
            Assert.Equal(new[] { "4711|1|Otto|L|Legacy|1|1950-05-17|Dallas|Ins A|Ins B|Dr. Smith|Dr. Jones|" },
                Rows("select ClientID, UserID, FirstName, MiddleName, LastName, Sex, date(BirthDate), City, [Alpha 1], [Alpha 2], [Alpha 3], [Alpha 4], [Alpha 5] from Client"));
            // The archive's own database has no [User] row, so no user ID is found and -1 is
            // returned.
            Assert.Equal(-1, tools.GetUserIDFromDB());

            tools.FixLegacyDB();
            Assert.Equal(new[] { "isArchived" }, Rows("select name from pragma_table_info('Action') where name = 'isArchived'"));
            Assert.Equal(new[] { "OriginalActionID", "ArchivedActionID" }, Rows("select name from pragma_table_info('ArchivedActions')"));

            // With [User] empty, the Administrator (user 4) is created and the client points to it.
            tools.CheckAndFixUserIDConsistence();
            // The Administrator is created with user ID 4 and rights 255.
            Assert.Equal(new[] { "4|scl|Administrator|255" }, Rows("select UserID, Initials, Name, Rights from [User]"));
            Assert.Equal(ClientID, tools.GetClientIDFromDB());
            Assert.Equal(new[] { "4" }, Rows("select UserID from Client"));
            File.Delete(scl);
        }

        [Fact]
        public void T3_LegacyArchiveWithoutABirthDateIsLoaded()
        {
            Tools tools = Setup(true);
            string scl = LegacyScl(false, "");

            // An empty birth date is unknown, stored as 9999-12-12.
            Assert.Equal(2, tools.ExtractXmlFileFromSclFile(scl, false));
            Assert.Equal(new[] { "4711|Otto|9999-12-12" }, Rows("select ClientID, FirstName, date(BirthDate) from Client"));
            File.Delete(scl);
        }

        [Theory]
        [InlineData("alter table [Action] drop column isArchived")]
        [InlineData("drop table ArchivedActions")]
        [InlineData("select 1")]
        public void FixLegacyDBAddsOnlyWhatTheDatabaseLacks(string legacy)
        {
            Tools tools = Setup(true);
            // Puts the parent company back after Setup cleared it, so FixLegacyDB runs with the
            // value a legacy archive would have set.
            typeof(Tools).GetField("_legacyParentCoID", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tools, "1300");
            NoahDatabase.CreateEmpty();
            // Each case removes one of the two parts, and "select 1" removes neither.
            NoahDatabase.Sql(legacy);
            string log = Path.Combine(Config.IxdaviaFolderFullPath, "Logs", "ValvaVexNetwork.log");
            // The log length is recorded before the fix, so any new entries would show as growth.
            long logged = File.Exists(log) ? new FileInfo(log).Length : 0;

            tools.FixLegacyDB();

            Assert.Equal(new[] { "isArchived" }, Rows("select name from pragma_table_info('Action') where name = 'isArchived'"));
            Assert.Equal(new[] { "OriginalActionID", "ArchivedActionID" }, Rows("select name from pragma_table_info('ArchivedActions')"));
            // The log is no longer than it was before the call, whichever part was missing.
            Assert.Equal(logged, File.Exists(log) ? new FileInfo(log).Length : 0);
        }

        [Fact]
        public void LocaleFallsBackToTheDefaultWhenTheSclHasNone()
        {
            Tools tools = Setup(true);
            // Sets the configured default locale, which GetLocale returns once the SCL no longer
            // carries a locale attribute.
            ConfigFiles.Write(ConfigFiles.Setting("DefaultLocale", "en-GB"), null);
            XmlDocument scl = new XmlDocument();
            scl.Load(Sample);
            scl.DocumentElement.RemoveAttribute("locale");
            string path = Path.Combine(Path.GetTempPath(), "nolocale" + Guid.NewGuid().ToString("N") + ".xml");
            scl.Save(path);

            Assert.Equal(1, tools.ExtractXmlFileFromSclFile(path, false));
            Assert.Equal("en-GB", tools.GetLocale());
            File.Delete(path);
        }

        [Fact]
        public void KillNoahClientEndsProcessesOfThatName()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string exe = Path.Combine(folder, "NoahClient");
            // A copy of /bin/sleep named NoahClient gives a process with that name. chmod makes
            // the copy executable, and it runs for 60 seconds unless it is ended.
            File.Copy("/bin/sleep", exe);
            Process.Start("chmod", "+x " + exe).WaitForExit();
            using (Process client = Process.Start(exe, "60"))
            {
                Thread.Sleep(200);
                Tools.Instance.KillNoahClient();
                // KillNoahClient must end the process within three seconds, well before its own
                // 60-second sleep would finish.
                Assert.True(client.WaitForExit(3000));
            }
            Directory.Delete(folder, true);
        }
    }
}
