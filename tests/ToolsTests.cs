using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using EVDERIA.Com;
using EVDERIA.Common;
using Mono.Data.Sqlite;
using Xunit;

namespace NoahSync4.Tests
{
    /// <summary>Jobs T1 and T2 through Tools, with the sample SCL that ships with the example.</summary>
    public class ToolsTests : IDisposable
    {
        const int ClientID = 4711;
        static readonly string Here = AppDomain.CurrentDomain.BaseDirectory;
        static readonly string Sample = Path.Combine(Here, "sample.xml");
        static string Mdb { get { return Path.Combine(Config.EvderiaFolderFullPath, Config.EVDERIA_MDB); } }
        static string Pending { get { return Path.Combine(Config.SyncServiceWorkingFolderFullPath, ClientID + ".xml"); } }

        /// <summary>Installs the empty database and clears the client's pending and backup files.</summary>
        static Tools Setup(bool silent)
        {
            ConfigFiles.Write(ConfigFiles.Setting("EvderiaID", "SN-42"), null);
            File.Copy(Path.Combine(Here, Config.EVDERIA_EMPTY_MDB), Path.Combine(Config.EvderiaFolderFullPath, Config.EVDERIA_EMPTY_MDB), true);
            File.Delete(Pending);
            File.Delete(Path.Combine(Config.SyncServiceBackupFolderFullPath, ClientID + ".xml"));
            Tools.Instance.SilentMode = silent;
            return Tools.Instance;
        }

        /// <summary>Leaves no queued file behind for the sync service.</summary>
        public void Dispose()
        {
            File.Delete(Pending);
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
                        rows.Add(string.Join("|", Array.ConvertAll(values, v => v is byte[] ? Convert.ToBase64String((byte[])v) : Convert.ToString(v))));
                    }
                }
            }
            return rows;
        }

        static List<string> AllRows()
        {
            List<string> rows = new List<string>();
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

            Assert.Equal(1, tools.ExtractXmlFileFromSclFile(Sample, false));
            Assert.Equal(ClientID, tools.FillDBFromXmlFile());

            Assert.Equal(new[] { "7|JDO|Jane Doe" }, Rows("select UserID, Initials, Name from [User]"));
            Assert.Equal(new[] { "7|3|AQID", "7|5|BAUG" }, Rows("select * from [User Setup] order by ModuleID"));
            Assert.Equal(new[] { "4711|7|Anna|Ins A|Ins B|Dr. Smith|Dr. Jones|web" },
                Rows("select ClientID, UserID, FirstName, [Alpha 1], [Alpha 2], [Alpha 3], [Alpha 4], [Alpha 5] from Client"));
            Assert.Equal(new[] { "4711|3|CQgH" }, Rows("select * from [Client Setup]"));
            List<string> sessions = Rows("select SessionID from Session order by CreateDate");
            Assert.Equal(2, sessions.Count);
            Assert.DoesNotContain("900", sessions);
            // Actions hang under the new session ids, and references point to the new action ids.
            List<string> actions = Rows("select ActionID, SessionID, UserID, Description, PublicData, PrivateData, Removed, Hidden from Action order by CreateDate");
            Assert.Equal(3, actions.Count);
            string first = actions[0].Split('|')[0];
            Assert.NotEqual("5001", first);
            Assert.Equal(first + "|" + sessions[0] + "|7|Audiogram|" + Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("<audiogram/>")) + "|AAEC|0|0", actions[0]);
            Assert.StartsWith(actions[2].Split('|')[0] + "|" + sessions[1] + "|7|Audiogram & notes|", actions[2]);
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

            tools.CreateXmlFromDB();

            XmlDocument doc = new XmlDocument();
            doc.Load(Pending);
            XmlElement root = doc.DocumentElement;
            Assert.Equal("en-US", root.GetAttribute("locale"), StringComparer.OrdinalIgnoreCase);
            Assert.Equal("http://127.0.0.1:8090/upload", root.GetAttribute("postURL"));
            Assert.Equal("SN-42", root.SelectSingleNode("User/SNNID").InnerText);
            Assert.Equal("1200", root.SelectSingleNode("User/parentco_id").InnerText);
            Assert.Equal(2, root.SelectNodes("Client/Sessions/Session[count(Dummy)=0]").Count);
            Assert.Equal(3, root.SelectNodes("Client/Sessions/Session/Actions/Action[count(Dummy)=0]").Count);
            Assert.Equal(2, root.SelectNodes("ActionReferences/ActionReference[count(Dummy)=0]").Count);

            Assert.Equal(1, tools.ExtractXmlFileFromSclFile(Pending, false));
            Assert.Equal(ClientID, tools.FillDBFromXmlFile());
            Assert.Equal(loaded, AllRows());
        }

        [Fact]
        public void PendingClientFileIsUsedOnlyWhenTheMessageMayBeShown()
        {
            string extracted = Path.Combine(Config.EvderiaFolderFullPath, Config.EVDERIA_XML);
            Tools tools = Setup(true);
            XmlDocument pending = new XmlDocument();
            pending.Load(Sample);
            pending.SelectSingleNode("//Client/FirstName").InnerText = "Pending";
            pending.Save(Pending);

            Assert.Equal(1, tools.ExtractXmlFileFromSclFile(Sample, false));
            Assert.Contains("<FirstName>Anna</FirstName>", File.ReadAllText(extracted));

            // Outside SilentMode the "more recent information" message is shown (and closed here).
            tools.SilentMode = false;
            Thread closer = new Thread(() =>
            {
                for (int i = 0; i < 100; i++)
                {
                    Thread.Sleep(100);
                    foreach (Form form in Application.OpenForms)
                    {
                        form.BeginInvoke((Action)form.Close);
                        return;
                    }
                }
            });
            closer.IsBackground = true;
            closer.Start();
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
            string token = "Broken" + Guid.NewGuid().ToString("N");
            string scl = Path.Combine(Path.GetTempPath(), token + ".xml");
            File.WriteAllText(scl, "<EVDERIA><" + token + ">");

            Assert.Equal(0, tools.ExtractXmlFileFromSclFile(scl, false));

            string logs = Path.Combine(Config.IxdaviaFolderFullPath, "Logs");
            Assert.Contains(Directory.GetFiles(logs, "*.log"), log =>
                File.ReadAllText(log).Contains("ExtractXmlFileFromSclFile\n") && File.ReadAllText(log).Contains(token));
            File.Delete(scl);
        }
    }
}
