/*
 * Exercises the user, manufacturer setup, preference and no-Initialize calls of BusinessAPI
 * through modules opened with _standIn.Connect. The constructor seeds the service with two users.
 * Each connection gets a handler that records the event args it receives, so a test can check
 * which modules were told of a change. xUnit builds a new instance for each test, so the seeded
 * users, the recorded events and _standIn belong to one test, and Dispose tears _standIn down. The
 * migration test writes machine-wide registry keys and a settings file, and restores both in its
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Microsoft.Win32;
using Privevex.Noah.BusinessAPI;
using UserData = Privevex.Noah.ClientIF.UserData;
using Xunit;
using BusinessAPI = Privevex.Noah.BusinessAPI.BusinessAPI;
using NOAHEventType = Privevex.Noah.BusinessAPI.BusinessAPI.NOAHEventType;

namespace NoahSync4.Tests
{
    /// <summary>
    /// Users, manufacturer setups, preferences and the calls without Initialize, against the Noah client stand-in.
    /// </summary>
    public class UsersSetupTests : IDisposable
    {
        /// <summary>
        /// Static, so one value is shared by every instance in the run. Only _anna carries it;
        /// _bert has no TenantId set.
        /// </summary>
        private static readonly Guid Tenant = Guid.NewGuid();
        private readonly NoahClientStandIn _standIn = new NoahClientStandIn();
        /// <summary>
        /// Collects the events delivered to connections whose handler adds to it. Tests assert on
        /// its count and its event types.
        /// </summary>
        private readonly List<IBusinessAPIEventArg> _events = new List<IBusinessAPIEventArg>();
        /// <summary>
        /// The tenant-qualified login pairs this user with Tenant, while the plain ValidateLogin
        /// overload is used for _bert.
        /// </summary>
        private readonly UserData _anna = new UserData { ID = 7, LoginName = "anna", Name = "Anna Berg", Initials = "AB", TenantId = Tenant };
        private readonly UserData _bert = new UserData { ID = 8, LoginName = "bert", Name = "Bert Lund", Initials = "BL" };

        public UsersSetupTests()
        {
            // The login tests depend on these exact password strings.
            _standIn.Service.AddUser(_anna, "secret");
            _standIn.Service.AddUser(_bert, "hemligt");
        }

        public void Dispose()
        {
            _standIn.Dispose();
        }

        [Fact]
        public void ValidateLoginAcceptsTheRightPasswordInTheUsersTenantOnly()
        {
            using (BusinessAPI api = _standIn.Connect((s, e) => _events.Add(e)))
            {
                int userID, managerUserID;
                // A failed login leaves the out value at 0.
                Assert.False(api.ValidateLogin("anna", "wrong", out userID));
                Assert.Equal(0, userID);
                // The right name and password under an unrelated tenant id still fail.
                Assert.False(api.ValidateLogin(Guid.NewGuid(), "anna", "secret", out userID));
                // Before any successful login, the user manager reports no user and CurrentUser is
                // null.
                Assert.False(api.GetUserIDFromUserManager(out managerUserID));
                Assert.Null(api.CurrentUser);

                // "Anna" with a capital letter succeeds against the login name "anna", so the name
                // match ignores case.
                Assert.True(api.ValidateLogin(Tenant, "Anna", "secret", out userID));
                Assert.Equal(7, userID);
                Assert.True(api.ValidateLogin("bert", "hemligt", out userID));
                Assert.Equal(8, userID);
                // After two logins, the user manager and CurrentUser both reflect the latest one,
                // which is user 8.
                Assert.True(api.GetUserIDFromUserManager(out managerUserID));
                Assert.Equal(8, managerUserID);
                Assert.Equal("bert", api.CurrentUser.LoginName);
                // A login raises no UserChanged to the module that logged on.
                Assert.Empty(_events);
            }
        }

        [Fact]
        public void SetCurrentUserIDMakesTheCurrentUserAndTellsEveryModule()
        {
            // The other module connects first and never sets a user, so any event it records came
            // from the call made on api.
            List<IBusinessAPIEventArg> otherEvents = new List<IBusinessAPIEventArg>();
            using (BusinessAPI other = _standIn.Connect((s, e) => otherEvents.Add(e)))
            using (BusinessAPI api = _standIn.Connect((s, e) => _events.Add(e)))
            {
                Assert.True(api.SetCurrentUserID(7));
                User user = api.CurrentUser;
                Assert.Equal(7, user.UserID);
                Assert.Equal("Anna Berg", user.Name);
                // User.UserGUID is a Guid equal to the seeded user's UserGUID.
                Assert.Equal(new Guid(_anna.UserGUID), user.UserGUID);
                // GetCurrentUser returns the same instance as the CurrentUser property.
                Assert.Same(user, api.GetCurrentUser());
                Assert.Equal(NOAHEventType.UserChanged, Assert.Single(_events).EventType);
                Assert.Equal(NOAHEventType.UserChanged, Assert.Single(otherEvents).EventType);

                // An unknown ID returns false and leaves the current user as it was.
                Assert.False(api.SetCurrentUserID(99));
                Assert.Equal(7, api.CurrentUser.UserID);
                // GetUser ignores case in the login name and returns null for an unknown name.
                Assert.Equal(8, api.GetUser("BERT").UserID);
                Assert.Null(api.GetUser("nobody"));

                // Logging off clears CurrentUser and also reaches the other module. That module
                // records a second event, and its user manager then reports no user.
                Assert.True(api.LogoffCurrentUserID());
                Assert.Null(api.CurrentUser);
                int userID;
                Assert.False(other.GetUserIDFromUserManager(out userID));
                Assert.Equal(2, otherEvents.Count);
            }
        }

        [Fact]
        public void ChangedEmailIsTheOneNoahESUsersGive()
        {
            using (BusinessAPI api = _standIn.Connect((s, e) => _events.Add(e)))
            {
                // ChangeEmail acts on the current user, so one is set first.
                Assert.True(api.SetCurrentUserID(8));
                api.ChangeEmail("bert@example.org");
                // The result holds one entry per requested GUID, in order. The unknown GUID gives
                // an entry with a null address instead of being skipped.
                NoahESUser[] users = api.GetNoahESUsers(new[] { Guid.NewGuid(), new Guid(_bert.UserGUID) });
                Assert.Equal(new[] { null, "bert@example.org" }, users.Select(u => u.EmailAddress));
            }
        }

        [Fact]
        public void ManufacturerSetupsArePutListedReadAndDeleted()
        {
            using (BusinessAPI api = _standIn.Connect((s, e) => _events.Add(e)))
            {
                // Setups are keyed by manufacturer ID and key, so "fitting" under 5 and under 6
                // are separate entries.
                api.PutManufacturerSetup(new[]
                {
                    new ManufacturerSetup(5, "fitting", new byte[] { 1, 2 }),
                    new ManufacturerSetup(5, "audiogram", new byte[] { 3 }),
                    new ManufacturerSetup(6, "fitting", new byte[] { 4 })
                });
                // The keys are sorted before comparing, so the test does not rely on listing
                // order.
                Assert.Equal(new[] { "audiogram", "fitting" }, api.GetManufacturerSetupKeys(5).OrderBy(k => k));

                // Keys with no setup are left out, so asking for two keys yields one setup.
                ManufacturerSetup setup = Assert.Single(api.GetManufacturerSetup(5, new[] { "fitting", "missing" }));
                Assert.Equal(5, setup.ManufacturerID);
                Assert.Equal("fitting", setup.Key);
                Assert.Equal(new byte[] { 1, 2 }, setup.Data);

                // The delete removes only this pair. Manufacturer 5's "audiogram" and manufacturer
                // 6's "fitting" stay.
                api.DeleteManufacturerSetup(5, "fitting");
                Assert.Equal(new[] { "audiogram" }, api.GetManufacturerSetupKeys(5));
                Assert.Empty(api.GetManufacturerSetup(5, new[] { "fitting" }));
                Assert.Equal(new byte[] { 4 }, Assert.Single(api.GetManufacturerSetup(6, new[] { "fitting" })).Data);
            }
        }

        [Fact]
        public void PreferenceSetWithoutAllowUpdateIsNotOverwritten()
        {
            using (BusinessAPI api = _standIn.Connect((s, e) => _events.Add(e)))
            {
                object preference;
                // An unset preference comes back as null.
                api.GetPreference(3, out preference);
                Assert.Null(preference);
                api.SetPreference(3, new byte[] { 1 }, false);
                // With allowUpdate false, setting an existing preference throws and keeps the
                // first value. Passing true later replaces it.
                Assert.Throws<InvalidOperationException>(() => api.SetPreference(3, new byte[] { 2 }, false));
                api.GetPreference(3, out preference);
                Assert.Equal(new byte[] { 1 }, preference);

                api.SetPreference(3, new byte[] { 3 }, true);
                api.GetPreference(3, out preference);
                Assert.Equal(new byte[] { 3 }, preference);
            }
        }

        [Fact]
        public void CheckServerAvailabilityNoInitCallTellsWhetherTheNoahClientListens()
        {
            // Static call with no connection. It succeeds on the port _standIn listens on and
            // fails on a free port.
            Assert.True(BusinessAPI.CheckServerAvailabilityNoInitCall("127.0.0.1", _standIn.Port, 2500));
            Assert.False(BusinessAPI.CheckServerAvailabilityNoInitCall("127.0.0.1", NoahClientStandIn.FreePort(), 2500));
        }

        [Fact]
        public void CallsWithoutInitializeReadTheNoahClientAndLeaveNoConnection()
        {
            // The patient is added straight to the service, without going through BusinessAPI.
            Privevex.Noah.ClientIF.PatientData ada = new Privevex.Noah.ClientIF.PatientData();
            ada.Fields["FirstName"] = "Ada";
            ada.Fields["LastName"] = "Lovelace";
            int adaID = _standIn.Service.AddPatient(ada);
            // The module sets the current user and patient and then closes. The static calls below
            // must still read both from the Noah client.
            using (BusinessAPI api = _standIn.Connect((s, e) => _events.Add(e)))
            {
                Assert.True(api.SetCurrentUserID(8));
                int lockedBy;
                Assert.True(api.SetCurrentPatientID(adaID, out lockedBy));
            }
            int userID, patientID;
            string userName, patientName, serverName;
            // The patient name comes back as first and last name joined by a space, and the server
            // name is the local host name.
            BusinessAPI.GetNoahClientDataNoInitCall(out userID, out userName, out patientID, out patientName, out serverName, false);
            Assert.Equal(8, userID);
            Assert.Equal("Bert Lund", userName);
            Assert.Equal(adaID, patientID);
            Assert.Equal("Ada Lovelace", patientName);
            Assert.Equal(Dns.GetHostName(), serverName);

            NoahProperties properties = BusinessAPI.GetNoahProperties();
            // The reported client file major version equals the major version of the NoahClient
            // assembly.
            Assert.Equal(typeof(NoahClient.NoahClientService).Assembly.GetName().Version.Major, properties.ClientVersion.FileMajorPart);
            // No instance stays connected after the static calls.
            Assert.Empty(_standIn.Service.ConnectedInstanceIDs);
        }

        [Fact]
        public void Noah3ClientSettingsThatClientSettingsLacksAreMigrated()
        {
            // Any existing ClientSettings.xml content is saved so that the finally block can put
            // it back.
            string clientSettings = Path.Combine(NoahFolders.Prepare(), "ClientSettings.xml");
            string kept = File.Exists(clientSettings) ? File.ReadAllText(clientSettings) : null;
            // The file already has a 4.0 ServerName, while the 3.0 registry key holds both
            // ServerName and PortNo. Only PortNo is missing from the file, so it is the single key
            // migration should report.
            File.WriteAllText(clientSettings, "<Settings><item><key><string>NOAH\\Version-4.0\\ServerCommunication\\ServerName</string></key><value><DataItem><Data>noahserver01</Data></DataItem></value></item></Settings>");
            using (RegistryKey noah3 = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Privevex\Noah\Version-3.0\ServerCommunication"))
            {
                noah3.SetValue("ServerName", "oldserver");
                noah3.SetValue("PortNo", 8200);
            }
            try
            {
                // Mono's registry gives sub-key names in lower case.
                Assert.Equal(@"NOAH\Version-4.0\ServerCommunication\PortNo", Assert.Single(BusinessAPI.MigrateNoah3ClientSettings()), ignoreCase: true);
                // Reads each item into a key-to-data map with case-insensitive keys, for the same
                // lower-case naming reason noted above.
                Dictionary<string, string> items = XDocument.Load(clientSettings).Root.Elements("item").ToDictionary(
                    i => (string)i.Element("key").Element("string"), i => (string)i.Element("value").Element("DataItem").Element("Data"), StringComparer.OrdinalIgnoreCase);
                Assert.Equal("noahserver01", items[@"NOAH\Version-4.0\ServerCommunication\ServerName"]);
                // The integer 8200 from the registry is written to the file as the string "8200".
                Assert.Equal("8200", items[@"NOAH\Version-4.0\ServerCommunication\PortNo"]);
            }
            finally
            {
                // Runs even when an assert fails. It removes the whole 3.0 tree, then restores or
                // deletes the settings file depending on whether one existed.
                Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Privevex\Noah\Version-3.0");
                if (kept == null)
                    File.Delete(clientSettings);
                else
                    File.WriteAllText(clientSettings, kept);
            }
        }
    }
}
