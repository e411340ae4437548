/*
 * Runs the AccesDB database layer against a fresh database made by NoahDatabase.CreateEmpty and
 * seeded with one client (ClientID 21, ClientNo '1001') and one user (UserID 7). xUnit builds a
 * new instance for each test, so every test starts from this seed. Dispose releases the layer.
 * Failures are checked with AssertError, which compares the NOAHErrorType carried by a
 * NoahDatabaseException. NewAction stores an action with fixed dates, ids and data blobs, so the
 * tests only vary its session and description, and later read those blobs back.
 */
using System;
using EVDERIA.ManagedDB;
using NOAHErrorLib;
using NoahDataObjects;
using Xunit;
using Action = NoahDataObjects.Action;

namespace NoahSync4.Tests
{
    /// <summary>Patients, sessions, actions and setups through the database layer, on a database made from the empty one.</summary>
    public class AccesDBTests : IDisposable
    {
        readonly AccesDB _db;

        public AccesDBTests()
        {
            // Writes a shared config with no settings, deletes the override file and clears
            // Config's cached documents, so no setting left by an earlier test applies to this
            // database.
            ConfigFiles.Write("", null);
            NoahDatabase.CreateEmpty();
            // ClientNo '1001' is what D1 matches: PutClient2 with PatientNo "1001" is then read
            // back through GetPatient(21), so the put updates this row instead of adding a client.
            NoahDatabase.Sql("insert into [Client] (ClientID, ClientNo, FirstName, LastName, CreateDate) values (21, '1001', 'Old', 'Name', '2020-01-01 00:00:00')");
            // NewAction gives every action UserID 7, and D3 reads this user back by that id.
            NoahDatabase.Sql("insert into [User] (UserID, Initials, Name, CreateDate) values (7, 'JDO', 'Jane Doe', '2019-05-02 08:30:00')");
            _db = new AccesDB();
        }

        public void Dispose()
        {
            _db.Dispose();
        }

        /// <summary>
        /// The delegate's int argument is always 0 and is ignored by every caller's lambda.
        /// Assert.Throws passes only when the exception is exactly NoahDatabaseException, and then
        /// its ErrorType must equal the expected value.
        /// </summary>
        static void AssertError(NOAHErrorType expected, Action<int> call)
        {
            Assert.Equal(expected, Assert.Throws<NoahDatabaseException>(() => call(0)).ErrorType);
        }

        Action NewAction(int sessionId, string description)
        {
            // Public data {1,2,3} and private data {9} are what D2 expects back from
            // GetActionData, for the action itself and for its archived copy.
            Action action = new Action { SessionID = sessionId, CreateDate = new DateTime(2021, 3, 4, 10, 0, 0), LastModifiedDate = new DateTime(2021, 3, 4, 10, 5, 0), UserID = 7, ModuleID = 3, DeviceType = 1, DataTypeCode = 2, DataFmtStd = 3, DataFmtExt = 4, Description = description, ActionGroup = new DateTime(2021, 3, 4) };
            // The action goes by ref because PutAction sets its ID; D2 relies on that ID being
            // different for each action.
            _db.PutAction(ref action, new byte[] { 1, 2, 3 }, new byte[] { 9 }, null);
            return action;
        }

        [Fact]
        public void D1_PatientsArePutFoundAndQueried()
        {
            _db.PutClient2(new Patient { PatientNo = "1001", FirstName = "Anna", LastName = "Berg", Gender = 2, BirthDate = new DateTime(1950, 3, 4), City = "Oslo", EMail = "anna@example.org", Insurance1 = "Ins A", Physician = "Dr Lee" });

            Patient patient = _db.GetPatient(21, null);
            Assert.Equal("Anna", patient.FirstName);
            Assert.Equal("Berg", patient.LastName);
            Assert.Equal(new DateTime(1950, 3, 4), patient.BirthDate);
            Assert.Equal("anna@example.org", patient.EMail);
            Assert.Equal("Ins A", patient.Insurance1);
            Assert.Equal("Dr Lee", patient.Physician);
            // The patient has no sessions yet.
            Assert.Equal(0, patient.SessionCount);
            // This second client has only a number and a last name. PutClient2 then fills in its
            // first name, so matching also works for a number that is not all digits.
            NoahDatabase.Sql("insert into [Client] (ClientID, ClientNo, LastName) values (22, 'P-4711', 'Lund')");
            _db.PutClient2(new Patient { PatientNo = "P-4711", FirstName = "Per", LastName = "Lund" });
            Assert.Equal("Per", _db.GetPatient(22, null).FirstName);

            Patient[] found = new Patient[5];
            // QueryClient fills the caller's array, leaving unused slots null. "Be%" matches
            // "Berg", so the % acts as a wildcard here.
            _db.QueryClient(new Patient { LastName = "Be%" }, ref found);
            Assert.Equal(21, found[0].ID);
            Assert.Null(found[1]);
            int count;
            _db.QueryClientCount(new Patient { FirstName = "Anna", LastName = "Berg" }, out count);
            Assert.Equal(1, count);
            // The same "Be%" pattern counts 0, so QueryClientCount does not treat % as a wildcard
            // the way QueryClient does.
            _db.QueryClientCount(new Patient { LastName = "Be%" }, out count);
            Assert.Equal(0, count);

            AssertError(NOAHErrorType.NOAH_E_DB_CLIENT_NOT_FOUND, _ => _db.GetPatient(99, null));
        }

        [Fact]
        public void D1_CommandsAnswerTheIdsAddPatientsAndRemoveActionsWithTheirNotifications()
        {
            DatabaseNotification notified = null;
            // The callback keeps the last notification it was given, so the test can tell which
            // commands notify.
            _db.SetNotificationCallback(n => notified = n);

            object cmd = new IxdaviaCommand { CommandType = IxdaviaCommandType.GetClientIDs };
            // GetClientIDs answers the seeded id only to the caller and does not call the
            // callback.
            DatabaseNotification ids = _db.HandleNoahDataObjectWrapper(ref cmd);
            Assert.Equal(new[] { 21 }, (int[])ids.NotificationData);
            Assert.Equal(DatabaseNotification.SendOptions.SendToSelfOnly, ids.SendTo);
            Assert.Null(notified);

            cmd = new IxdaviaCommand { CommandType = IxdaviaCommandType.PutPatient, Parameter = new Patient { ID = 21, PatientNo = "1001", FirstName = "New" } };
            DatabaseNotification added = _db.HandleNoahDataObjectWrapper(ref cmd);
            // PutPatient returns the same notification object that it passes to the callback, and
            // that notification names patient 21.
            Assert.Same(added, notified);
            Assert.Equal(21, ((Noah4DbNotification)added.NotificationData).PatientID);
            Assert.Equal("New", _db.GetPatient(21, null).FirstName);

            Session session = new Session { PatientID = 21, CreateDate = DateTime.Today };
            _db.PutSession(ref session, null);
            Action action = NewAction(session.ID, "Audiogram");
            cmd = new IxdaviaCommand { CommandType = IxdaviaCommandType.DeleteAction, Parameter = action.ID };
            // The DeleteAction command only marks the action: GetAction still finds it with
            // Removed set, while GetActions no longer lists it.
            DatabaseNotification removed = _db.HandleNoahDataObjectWrapper(ref cmd);
            Assert.Equal(action.ID, ((Noah4DbNotification)removed.NotificationData).ActionID);
            Assert.True(_db.GetAction(action.ID, null).Removed);
            Assert.Empty(_db.GetActions(session.ID, null));

            cmd = new IxdaviaCommand { CommandType = IxdaviaCommandType.DeleteAction, Parameter = 999 };
            // The command is passed by ref, so it needs its own object variable for the lambda to
            // capture.
            object unknown = cmd;
            AssertError(NOAHErrorType.NOAH_E_DB_ACTION_NOT_FOUND, _ => _db.HandleNoahDataObjectWrapper(ref unknown));

            cmd = new IxdaviaCommand { CommandType = IxdaviaCommandType.GetPatient };
            // A command type the layer does not handle is answered with SendToNone and false as
            // its data, without an exception.
            DatabaseNotification unhandled = _db.HandleNoahDataObjectWrapper(ref cmd);
            Assert.Equal(DatabaseNotification.SendOptions.SendToNone, unhandled.SendTo);
            Assert.Equal(false, unhandled.NotificationData);
        }

        [Fact]
        public void D2_SessionsAndActionsAreStoredArchivedAndDeleted()
        {
            Session session = new Session { PatientID = 21, CreateDate = new DateTime(2021, 3, 4, 9, 0, 0) };
            // PutSession sets session.ID through the ref parameter.
            _db.PutSession(ref session, null);
            Assert.True(session.ID > 0);
            Assert.Equal(session.ID, Assert.Single(_db.GetSessions(21, null)).ID);

            Action first = NewAction(session.ID, "Audiogram");
            Action second = NewAction(session.ID, "Fitting");
            Assert.NotEqual(first.ID, second.ID);
            Assert.Equal(2, _db.GetSession(session.ID, null).ActionCount);
            // GetActions lists the session's actions in the order they were put.
            Assert.Equal(new[] { first.ID, second.ID }, Array.ConvertAll(_db.GetActions(session.ID, null), a => a.ID));
            Action read = _db.GetAction(first.ID, null);
            Assert.Equal("Audiogram", read.Description);
            Assert.Equal(new DateTime(2021, 3, 4, 10, 5, 0), read.LastModifiedDate);
            Assert.Equal(2, read.DataTypeCode);

            byte[] publicData, privateData;
            _db.GetActionData(first.ID, out publicData, out privateData, null);
            Assert.Equal(new byte[] { 1, 2, 3 }, publicData);
            Assert.Equal(new byte[] { 9 }, privateData);

            // References link the second action to the first. Deleting them leaves an empty array,
            // not null.
            _db.PutActionReferences(second.ID, new[] { first.ID }, null);
            Assert.Equal(new[] { first.ID }, _db.GetActionReferences(second.ID, null));
            _db.DeleteActionReferences(second.ID, null);
            Assert.Empty(_db.GetActionReferences(second.ID, null));

            // Archiving takes the action out of GetActions and keeps one copy. The copy is found
            // through the original's id and carries the same description and data.
            _db.ArchiveAction(first.ID, null);
            Assert.Equal(new[] { second.ID }, Array.ConvertAll(_db.GetActions(session.ID, null), a => a.ID));
            Assert.Equal(1, _db.GetArchivedActionsCount(first.ID, null));
            Action copy = Assert.Single(_db.GetArchivedActions(first.ID, null));
            Assert.Equal("Audiogram", copy.Description);
            _db.GetActionData(copy.ID, out publicData, out privateData, null);
            Assert.Equal(new byte[] { 1, 2, 3 }, publicData);
            _db.DeleteArchivedActions(first.ID, null);
            Assert.Equal(0, _db.GetArchivedActionsCount(first.ID, null));

            // Unlike the DeleteAction command above, this call removes the action itself. A second
            // delete and a read of its data both fail with ACTION_NOT_FOUND.
            _db.DeleteAction(second.ID, null);
            AssertError(NOAHErrorType.NOAH_E_DB_ACTION_NOT_FOUND, _ => _db.DeleteAction(second.ID, null));
            AssertError(NOAHErrorType.NOAH_E_DB_ACTION_NOT_FOUND, _ => { byte[] a, b; _db.GetActionData(second.ID, out a, out b, null); });
            _db.DeleteSession(session.ID, null);
            // Once the session is deleted, reading it or deleting it again both fail with
            // SESSION_NOT_FOUND.
            AssertError(NOAHErrorType.NOAH_E_DB_SESSION_NOT_FOUND, _ => _db.GetSession(session.ID, null));
            AssertError(NOAHErrorType.NOAH_E_DB_SESSION_NOT_FOUND, _ => _db.DeleteSession(session.ID, null));
        }

        [Fact]
        public void D3_SetupsUsersPreferencesAndIdentifications()
        {
            // Setups are keyed by patient and the second argument, here 3. GetPatientsSetup and
            // GetPatientSetupForCompanyModules each find the single stored setup.
            _db.PutPatientSetup(21, 3, new byte[] { 5, 6 }, null);
            Assert.Equal(new byte[] { 5, 6 }, _db.GetPatientSetup(21, 3, null));
            Assert.Equal(21, Assert.Single(_db.GetPatientsSetup(21, 3, null)).PatientId);
            Assert.Single(_db.GetPatientSetupForCompanyModules(3, null));
            _db.DeletePatientSetup(21, 3, null);
            // A missing setup reads as null rather than throwing, whereas putting a setup for an
            // unknown patient fails with CLIENT_NOT_FOUND.
            Assert.Null(_db.GetPatientSetup(21, 3, null));
            AssertError(NOAHErrorType.NOAH_E_DB_CLIENT_NOT_FOUND, _ => _db.PutPatientSetup(99, 3, new byte[] { 1 }, null));

            Assert.Equal("Jane Doe", _db.GetUser(7, null).UserName);
            _db.PutUserSetup(7, 3, new byte[] { 4 }, null);
            Assert.Equal(new byte[] { 4 }, _db.GetUserSetup(7, 3, null));
            _db.DeleteUserSetup(7, 3, null);
            Assert.Null(_db.GetUserSetup(7, 3, null));
            AssertError(NOAHErrorType.NOAH_E_DB_USER_NOT_FOUND, _ => _db.GetUser(99, null));

            // With false as the third argument, SetPreference refuses an id that already exists.
            // With true it overwrites, here replacing {1} with {3}. An unknown id reads as null.
            _db.SetPreference(1, new byte[] { 1 }, false, null);
            AssertError(NOAHErrorType.NOAH_E_DB_PREFERENCE_ALLREADY_EXISTS, _ => _db.SetPreference(1, new byte[] { 2 }, false, null));
            _db.SetPreference(1, new byte[] { 3 }, true, null);
            Assert.Equal(new byte[] { 3 }, _db.GetPreference(1, null));
            Assert.Null(_db.GetPreference(2, null));

            _db.PutManufacturerSetup(new[] { new ManufacturerSetup { ManufacturerID = 9, Key = "Gain", Data = new byte[] { 7 } } }, null);
            Assert.Equal(new[] { "Gain" }, _db.GetManufacturerSetupKeys(9, null));
            // GetManufacturerSetup skips the unknown key "Other" and returns only "Gain".
            Assert.Equal(new byte[] { 7 }, Assert.Single(_db.GetManufacturerSetup(9, new[] { "Gain", "Other" }, null)).Data);
            // Putting empty data for a key removes it. With no keys left, GetManufacturerSetupKeys
            // gives null, not an empty array.
            _db.PutManufacturerSetup(new[] { new ManufacturerSetup { ManufacturerID = 9, Key = "Gain", Data = new byte[0] } }, null);
            Assert.Null(_db.GetManufacturerSetupKeys(9, null));

            _db.PutPatientIdentification(21, 9, "HA-123", null);
            // Putting the same identification twice still yields patient 21 only once in the
            // lookup.
            _db.PutPatientIdentification(21, 9, "HA-123", null);
            Assert.Equal(new[] { 21 }, _db.GetPatientFromIdentification("HA-123", 9, null));
            _db.DeletePatientIdentification(21, 9, "HA-123", null);
            // After the delete the lookup gives an empty array, not null.
            Assert.Empty(_db.GetPatientFromIdentification("HA-123", 9, null));
        }
    }
}
