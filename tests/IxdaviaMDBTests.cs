/*
 * Tests IxdaviaMDB through its INoah4Export interface. Each test writes a ServerSettings.xml whose
 * ManagedDatabaseInterface element holds an assembly path, and the IxdaviaMDB constructor loads
 * that assembly as its database layer. The export test first writes an empty config and builds a
 * fresh database from the shipped empty copy. It then inserts clients by SQL and a session,
 * actions and an action reference through AccesDB, names the layer, and reads everything back
 * through the interface. The refusal test checks the exception message the constructor gives for
 * each of two bad settings files.
 */
using System;
using System.IO;
using BRIVAVIK.Migrations.Commons;
using BRIVAVIK.Migrations.Noah4;
using CoreUtil;
using EVDERIA.ManagedDB;
using NoahDataObjects;
using Xunit;
using Action = NoahDataObjects.Action;

namespace NoahSync4.Tests
{
    /// <summary>The export loads the database layer that ServerSettings.xml names.</summary>
    public class IxdaviaMDBTests
    {
        /// <summary>
        /// The Noah settings folder is prepared before writing because ServerSettings.FilePath is
        /// written into it. The text is wrapped in the root element, so passing "" leaves an empty
        /// ServerSettings.
        /// </summary>
        static void NameDatabaseLayer(string settings)
        {
            NoahFolders.Prepare();
            File.WriteAllText(ServerSettings.FilePath, "<ServerSettings>" + settings + "</ServerSettings>");
        }

        /// <summary>
        /// The assembly path is resolved against the test output folder, so the named assembly must
        /// be copied there with the tests.
        /// </summary>
        static string Built(string assembly)
        {
            return "<ManagedDatabaseInterface>" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assembly) + "</ManagedDatabaseInterface>";
        }

        [Fact]
        public void E1_ExportsPatientsSessionsActionsAndTheirData()
        {
            ConfigFiles.Write("", null);
            NoahDatabase.CreateEmpty();
            NoahDatabase.Sql("insert into [Client] (ClientID, ClientNo, FirstName, LastName) values (21, '1001', 'Anna', 'Berg')");
            NoahDatabase.Sql("insert into [Client] (ClientID, ClientNo, FirstName, LastName) values (22, '1002', 'Per', 'Dahl')");
            Action first, second;
            // The AccesDB is disposed at the end of this block, before IxdaviaMDB is created and
            // initialized.
            using (AccesDB db = new AccesDB())
            {
                Session session = new Session { PatientID = 22, CreateDate = new DateTime(2021, 3, 4) };
                // The actions below read session.ID after this call, which is why the session is
                // passed by ref.
                db.PutSession(ref session, null);
                first = new Action { SessionID = session.ID, Description = "Audiogram", ModuleID = 3 };
                db.PutAction(ref first, new byte[] { 1, 2, 3 }, new byte[] { 4 }, null);
                second = new Action { SessionID = session.ID, Description = "Fitting", ModuleID = 5 };
                db.PutAction(ref second, new byte[] { 5 }, null, null);
                // This records that the Fitting action refers to the Audiogram action, which
                // GetActionReferences(second.ID) must give back as exactly first.ID.
                db.PutActionReferences(second.ID, new[] { first.ID }, null);
            }
            NameDatabaseLayer(Built("BRIVAVIK.MDB.DbLayer.dll"));

            IxdaviaMDB mdb = new IxdaviaMDB();
            INoah4Export export = mdb;
            export.Initialize();
            // Client 21 gets no session, so this line and the empty GetSessions(21) show that a
            // patient is exported whether or not it has sessions.
            Assert.Equal(new[] { 21, 22 }, export.GetAllPatientIDs());
            Assert.Equal("Dahl", export.GetPatient(22).LastName);
            Assert.Empty(export.GetSessions(21));
            Session exported = Assert.Single(export.GetSessions(22));
            // The descriptions must come back in the order the two actions were put.
            Assert.Equal(new[] { "Audiogram", "Fitting" }, Array.ConvertAll(export.GetActions(exported.ID), a => a.Description));
            byte[] publicData, privateData;
            // Only the Audiogram's data is read back; it is the action stored with both a public
            // and a private array.
            export.GetActionData(first.ID, out publicData, out privateData);
            Assert.Equal(new byte[] { 1, 2, 3 }, publicData);
            Assert.Equal(new byte[] { 4 }, privateData);
            Assert.Equal(new[] { first.ID }, export.GetActionReferences(second.ID));
            ((IDisposable)mdb).Dispose();
        }

        [Fact]
        public void E1_ASettingsFileWithoutTheLayerOrALayerWithoutTheInterfaceIsRefused()
        {
            NameDatabaseLayer("");
            Assert.Equal("Couldn't read database interfase assembly.", Assert.Throws<Exception>(() => new IxdaviaMDB()).Message);

            // EVDERIA.Common.dll loads as an assembly but yields the second message, so loading
            // the file alone is not enough to pass the constructor.
            NameDatabaseLayer(Built("EVDERIA.Common.dll"));
            Assert.Equal("INoah4Database interface not found on assembly", Assert.Throws<Exception>(() => new IxdaviaMDB()).Message);
        }
    }
}
