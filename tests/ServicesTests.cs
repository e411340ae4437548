using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;
using Privevex.Noah.ReportTemplatesRelease3;
using Xunit;
using BAPI = Privevex.Noah.BusinessAPI.BusinessAPI;
using Action = Privevex.Noah.BusinessAPI.Action;
using AppDataRequirements = Privevex.Noah.BusinessAPI.AppDataRequirements;
using DashboardAlert = Privevex.Noah.BusinessAPI.DashboardAlert;
using DashboardAlertSearchOptions = Privevex.Noah.BusinessAPI.DashboardAlertSearchOptions;
using DataType = Privevex.Noah.BusinessAPI.DataType;
using NoahAppType = Privevex.Noah.BusinessAPI.NoahAppType;
using Priority = Privevex.Noah.BusinessAPI.Priority;

namespace NoahSync4.Tests
{
    /// <summary>
    /// The business API's HIPAA log, mobile settings, dashboard alerts, host names, messages, software
    /// update and remote log against the Noah client stand-in, behind the licence check.
    /// </summary>
    public class ServicesTests : NoahClientTests
    {
        /// <summary>
        /// The connected API that each test uses. xUnit builds a new class instance for each test
        /// method, so no state on this object carries over from one test to another.
        /// </summary>
        private readonly BAPI _api;

        public ServicesTests()
        {
            // Manufacturer code 7 is the one used later by the module registration (manufacturerID
            // = 7) and by DataType(7, 1) in the dashboard test.
            _noahClient.AddManufacturer(new ManufactureData { Code = 7, Name = "Maker" });
            _api = Connect();
        }

        public override void Dispose()
        {
            // The API is disposed before the base's Dispose runs, so the base's own cleanup comes
            // last.
            _api.Dispose();
            base.Dispose();
        }

        [Fact]
        public void HIPAAActivityLoggedIsRetrievedBetweenItsDates()
        {
            // The window opens one second before the first log call and closes one second after
            // the last. This keeps the records inside it even with coarse clock resolution.
            DateTime start = DateTime.Now.AddSeconds(-1);
            _api.HIPAALogEnable(true);
            // The numeric patient argument 12 is later read back as the string "12" from Patient.
            _api.HIPAALogPatientActivity(HIPAPatientActivityInf.View, "Ada", "Byron", 12, "opened", null, "K", "P-12");
            _api.HIPAALogSystemActivity(HIPAASystemActivityInf.DatabaseBackup, "nightly");
            DateTime stop = DateTime.Now.AddSeconds(1);

            List<HIPAALog> log = _api.HIPAALogRetrieveRecs(start, stop);
            Assert.Equal(2, log.Count);
            // Records come back in the order they were logged: the patient activity first, then
            // the system activity.
            Assert.Equal(new[] { "Patient", "System" }, log.Select(l => l.ActivityType));
            Assert.Equal(new[] { "View", "DatabaseBackup" }, log.Select(l => l.ActivityInf));
            Assert.Equal("12", log[0].Patient);
            Assert.Equal("Byron", log[0].PatientLastName);
            Assert.Equal("P-12", log[0].PatientNo);
            Assert.Equal("opened", log[0].Notes);
            // A system activity has no patient, so Patient is null.
            Assert.Null(log[1].Patient);
            Assert.InRange(log[0].DateTimeC, start, stop);
            // A window that starts at stop lies after both records, so it must find nothing.
            Assert.Empty(_api.HIPAALogRetrieveRecs(stop, stop.AddHours(1)));
        }

        [Fact]
        public void HIPAAActivityIsNotLoggedWhileTheLogIsDisabled()
        {
            // With the log off, the user activity below is dropped, and even the widest possible
            // date range returns no records.
            _api.HIPAALogEnable(false);
            _api.HIPAALogUserActivity(HIPAUserActivityInf.LoginFailed, "bad password", null);
            Assert.False(_api.HIPAALogEnabled);
            Assert.Empty(_api.HIPAALogRetrieveRecs(DateTime.MinValue, DateTime.MaxValue));
        }

        [Fact]
        public void MobileConfigurationPutIsGotBack()
        {
            // Almost every field is set to a value other than its default, so comparing the two
            // FormatMobileCnf strings after the round trip checks all of them at once.
            MobileCnf cnf = new MobileCnf
            {
                ID = 3, Enabled = true, Internet = true, InetAppName = "Clinic", InetAppPassword = "inet-secret",
                LAN = true, LANAppName = "ClinicLAN", LANAppPassword = "lan-secret", LANPortSpecified = true, LANPort = 8443,
                SuiteAppName = "Suite", RequireAccept = AppAccessLevel.APP_ACCESS_LAN, RequireConfirmAction = true,
                ConfirmExpitation = 30, ConfirmCodeTimeout = 10, SendEmailForAction = true, EmailforConfAction = "desk@clinic.test",
                EmailContentForAction = "Confirm {0}", PhoneForSMS = "+4512345678", SMSContentForAction = "Code {0}", RequireDataProcAgr = true
            };
            _api.PutMobileCnf(cnf);

            MobileCnf got = _api.GetMobileCnf();
            Assert.Equal(BAPI.FormatMobileCnf(cnf), BAPI.FormatMobileCnf(got));
            // Shows part of the FormatMobileCnf layout: "Name=value" pairs separated by "; ", with
            // enums written by their member names.
            Assert.Contains("LANPort=8443; SuiteAppName=Suite; RequireAccept=APP_ACCESS_LAN", BAPI.FormatMobileCnf(got));
            // The two passwords are also checked directly, apart from the formatted comparison.
            Assert.Equal("inet-secret", got.InetAppPassword);
            Assert.Equal("lan-secret", got.LANAppPassword);

            // The provision's app name, port and access level match the LAN values of the
            // configuration stored above.
            Provision provision = _api.ProvisionCreate();
            Assert.Equal("ClinicLAN", provision.AppName);
            Assert.Equal(8443, provision.PortNo);
            Assert.Equal(AppAccessLevel.APP_ACCESS_LAN, provision.AccessLevel);
        }

        [Fact]
        public void MobileAppPermissionsArePutGotAndDeleted()
        {
            // Module 7 has no permissions yet, and the API reports that as null rather than as an
            // empty array.
            Assert.Null(_api.GetMobileAppPermissions(7));
            _api.PutMobileAppPermissions(7, new[] { 5, 2 });
            _api.PutMobileAppPermissions(7, new[] { 9 });
            // The two puts are merged, not replaced, and the result is sorted: {5, 2} followed by
            // {9} reads back as {2, 5, 9}.
            Assert.Equal(new[] { 2, 5, 9 }, _api.GetMobileAppPermissions(7));
            _api.DelMobileAppPermissions(7, new[] { 2, 5, 9 });
            // Once every permission is deleted, the module goes back to null, and the overall list
            // is empty.
            Assert.Null(_api.GetMobileAppPermissions(7));
            Assert.Empty(_api.GetAppPermissions());
        }

        [Fact]
        public void DashboardAlertIsAddedFoundUpdatedAndArchived()
        {
            _standIn.Service.AddUser(new Privevex.Noah.ClientIF.UserData { ID = 4, LoginName = "nurse" }, "secret");
            Assert.True(_api.SetCurrentUserID(4));
            // Clears the earlier events so that only the three alert events are left for the
            // ordered check further down.
            _callBack.Events.Clear();
            Guid group = Guid.NewGuid();
            // Finds non-archived alerts created within five minutes either side of now. The same
            // object is reused later with Archived flipped to true.
            DashboardAlertSearchOptions open = new DashboardAlertSearchOptions
            {
                Archived = false, DateStart = DateTime.Now.AddMinutes(-5), DateEnd = DateTime.Now.AddMinutes(5)
            };
            // The alert is sent without a serial number or GUID. The checks below show that both
            // are assigned on creation.
            _api.UpdateDashboardAlert(new DashboardAlert { ItemGroup = group, UserDescription = "Call back", Priority = Priority.PriorityHight });

            DashboardAlert found = Assert.Single(_api.GetDashboardAlerts(open));
            Assert.NotEqual(0UL, found.AlertSerialNumber);
            Assert.NotEqual(Guid.Empty, found.GUID);
            Assert.Equal(group, found.ItemGroup);
            Assert.Equal(Priority.PriorityHight, found.Priority);

            found.UserDescription = "Called back";
            // Sending back an alert that already exists updates it in place. The serial number
            // stays the same, and only one alert still matches.
            _api.UpdateDashboardAlert(found);
            DashboardAlert updated = Assert.Single(_api.GetDashboardAlerts(open));
            Assert.Equal("Called back", updated.UserDescription);
            Assert.Equal(found.AlertSerialNumber, updated.AlertSerialNumber);

            _api.ArchiveDashboardAlert(found.GUID);
            // Once archived, the alert no longer matches the non-archived search, but it does
            // match when Archived is true.
            Assert.Empty(_api.GetDashboardAlerts(open));
            open.Archived = true;
            Assert.Equal(found.GUID, Assert.Single(_api.GetDashboardAlerts(open)).GUID);
            // The events arrive in order: add, update, archive.
            Assert.Equal(new[] { BAPI.NOAHEventType.AlertAdded, BAPI.NOAHEventType.AlertUpdated, BAPI.NOAHEventType.AlertArchived },
                _callBack.Events.Select(e => e.EventType).ToArray());
            // Each event carries the alert as it was at that step. The archive event therefore
            // shows the description from the last update.
            Assert.Equal(new[] { "Call back", "Called back", "Called back" },
                _callBack.Events.Select(e => ((BusinessAPIEventArg)e).DashboardAlert.UserDescription));

            Assert.Empty(_api.GetActionIDsFromDashboardGroup(group));
            // A module of manufacturer 7 and a current patient are set up so that actions can be
            // added to the current session.
            _noahClient.RegisterModule(new ModuleData { moduleID = 5, moduleName = "Audiometer", manufacturerID = 7 });
            int lockedBy;
            Assert.True(_api.SetCurrentPatientID(_noahClient.AddPatient(new PatientData()), out lockedBy));
            _api.CurrentSession.Actions.AddAction(new Action { DataType = new DataType(7, 1), ModuleID = 5, ActionGroupGUID = group });
            _api.CurrentSession.Actions.AddAction(new Action { DataType = new DataType(7, 1), ModuleID = 5 });
            // Only the first action names the group through ActionGroupGUID, so exactly one ID is
            // returned. The second action has no group.
            Assert.Single(_api.GetActionIDsFromDashboardGroup(group));
        }

        [Fact]
        public void NewDashboardAlertNeedsTheCurrentUserOfTheUserManager()
        {
            // No current user has been set in this test, so creating the alert throws, and the
            // message starts with "Failed to get the resource".
            Exception e = Assert.Throws<Exception>(() => _api.UpdateDashboardAlert(new DashboardAlert { ItemGroup = Guid.NewGuid() }));
            Assert.StartsWith("Failed to get the resource", e.Message);
            // The failed call stores nothing, so even a two-day window finds no alert.
            Assert.Empty(_api.GetDashboardAlerts(new DashboardAlertSearchOptions { DateStart = DateTime.Now.AddDays(-1), DateEnd = DateTime.Now.AddDays(1) }));
        }

        [Fact]
        public void HostNameAddedIsTakenUntilDeleted()
        {
            Assert.True(_api.IsHostNameAvailable("clinic-north"));
            // Once a name is added it is no longer available, and it is the only name listed.
            // Deleting it makes it available again.
            _api.AddNameToRemoteHost("clinic-north");
            Assert.False(_api.IsHostNameAvailable("clinic-north"));
            Assert.Equal(new[] { "clinic-north" }, _api.GetNamesForRemoteHost());

            _api.DeleteNameForRemoteHost("clinic-north");
            Assert.True(_api.IsHostNameAvailable("clinic-north"));
            Assert.Empty(_api.GetNamesForRemoteHost());
        }

        [Fact]
        public void MessageToAllClientsReachesTheOtherConnectedClient()
        {
            EventSink sink = new EventSink();
            INoahClient other = _standIn.Service.Connect((long)NoahAppType.NoahSuite);
            other.Initialize(sink);
            Assert.Equal(2, _api.GetNumberOfConnectedNoahClients());
            Assert.Equal(2, _api.GetListOfConnectedPcClients().Count);

            _api.MsgToAllNoahClients(true, "Server restarts at 18:00");
            // The other client gets exactly one event: the broadcast message, with its text and
            // with the sender set to this API's communication InstanceID.
            NCMessageEventArgs message = Assert.IsType<NCMessageEventArgs>(Assert.Single(sink.Events));
            Assert.Equal(NCEventType.MessageToClients, message.EventType);
            Assert.Equal("Server restarts at 18:00", message.Message);
            Assert.Equal(_api.Communication.InstanceID, message.SenderInstanceID);

            // The disconnect request arrives at the other client as its newest event,
            // MustDisconnect.
            _api.RequestNoahClientsToDisconnect();
            Assert.Equal(NCEventType.MustDisconnect, sink.Events.Last().EventType);
            // The sending API's own callback gets neither the message nor the disconnect request.
            Assert.Empty(_callBack.Events);
            other.Disconnect();
        }

        [Fact]
        public void SoftwareUpdateFetchesTheServersUpdateInChunks()
        {
            // Two full chunks plus 100 bytes means three chunks. Progress is then reported as 33,
            // 66 and 100, the integer percentages of 1/3, 2/3 and 3/3.
            byte[] update = new byte[NoahClient.NoahClientService.ChunkSize * 2 + 100];
            // A fixed seed makes the content the same on every run, so the byte comparison is
            // repeatable.
            new Random(1).NextBytes(update);
            _standIn.Service.ServerFiles["NoahUpdate.exe"] = update;
            _standIn.Service.NoahUpdateFile = "NoahUpdate.exe";
            // A unique folder under the temp path keeps downloads from different runs apart. It is
            // deleted in the finally block.
            string folder = Path.Combine(Path.GetTempPath(), "NoahUpdateTest" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            List<int> progress = new List<int>();
            BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true };
            worker.ProgressChanged += (s, e) => progress.Add(e.ProgressPercentage);
            try
            {
                using (NoahSoftwareUpdateAPI updateAPI = new NoahSoftwareUpdateAPI())
                {
                    updateAPI.Initialize("127.0.0.1", communication.LocationTCPPort, worker);
                    updateAPI.DownloadFolder = folder;
                    // Before the download the folder holds no update file, so validation fails.
                    Assert.False(updateAPI.IsNoahUpdateFileValid());
                    string fileName = null;
                    // The return value is the number of chunks fetched. fileName comes back as the
                    // download folder joined with the server's file name.
                    Assert.Equal(3, updateAPI.GetNoahUpdateFile(ref fileName));
                    Assert.Equal(Path.Combine(folder, "NoahUpdate.exe"), fileName);
                    Assert.Equal(update, File.ReadAllBytes(fileName));
                    Assert.True(updateAPI.IsNoahUpdateFileValid());
                    Assert.Equal(new[] { 33, 66, 100 }, progress);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ModuleUpdateRefusedForThisPCIsNotOfferedAgain()
        {
            _standIn.Service.ServerFiles["Fit-2.1.zip"] = new byte[] { 1, 2, 3 };
            // The server offers module "Fit" at version 2.1, stored as file Fit-2.1.zip.
            _standIn.Service.ModuleUpdates["Fit"] = new KeyValuePair<string, string>("2.1", "Fit-2.1.zip");
            using (NoahSoftwareUpdateAPI updateAPI = new NoahSoftwareUpdateAPI())
            {
                updateAPI.Initialize(null, null, null);
                string fileName = null;
                // A caller already at version 2.1 is offered nothing: the result is 0 and fileName
                // stays null.
                Assert.Equal(0, updateAPI.GetNoahModuleUpdateFile(ref fileName, "Fit", "2.1"));
                Assert.Null(fileName);
                // A caller at 2.0 gets the update: the result is 1 and the file is written with
                // the server's bytes.
                Assert.Equal(1, updateAPI.GetNoahModuleUpdateFile(ref fileName, "Fit", "2.0"));
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(fileName));
                File.Delete(fileName);
                // After 2.1 is marked as not valid for this PC, the same 2.0 request returns 0.
                updateAPI.SetNoahModuleUpdateFileNotValidForPC("Fit", "2.1");
                Assert.Equal(0, updateAPI.GetNoahModuleUpdateFile(ref fileName, "Fit", "2.0"));
            }
        }

        [Fact]
        public void RemoteLogCollectsTheNoahClientsLog()
        {
            // The console action request is written to the client's NoahClient.log. The log
            // utility then reads that log back.
            _api.NoahConsoleActionRequest(BAPI.NoahConsoleAction.ShowBaloonTip, BAPI.NoahConsoleActionIcon.Warning, "Backup overdue", 5000);
            using (NoahRemoteLogUtil logUtil = new NoahRemoteLogUtil())
            {
                logUtil.Initialize("127.0.0.1", communication.LocationTCPPort);
                string file = logUtil.GetCollectComand("NoahClient.log");
                // The log fits in a single chunk, read here as chunk 0.
                int chunks = logUtil.GetNumberOfChuncksFromFile(file);
                Assert.Equal(1, chunks);
                string log = Encoding.UTF8.GetString((byte[])logUtil.GetChunckFromFile(file, 0));
                // The log line uses the prefixed enum names (consoleActionShowBaloonTip,
                // consoleActionIconWarning) and the timeout in milliseconds.
                Assert.Contains("Console action consoleActionShowBaloonTip (consoleActionIconWarning, 5000 ms)", log);
                Assert.Contains("Backup overdue", log);
                // A file that does not exist gives 0 chunks, and no exception.
                Assert.Equal(0, logUtil.GetNumberOfChuncksFromFile("missing.log"));
            }
        }

        [Fact]
        public void MobileServicesStateAndServiceAppsReachTheModule()
        {
            // Passing null and true leaves the internet service not running and the local one
            // running, as the two out values read back below show.
            _api.SetMobileServicesRunningState(null, true);
            bool iNetRunning, localRunning;
            _api.GetMobileServicesRunningState(out iNetRunning, out localRunning);
            Assert.False(iNetRunning);
            Assert.True(localRunning);

            _api.PutServiceAppDataRequirements(21, new AppDataRequirements { Version = "4.2", ReadDataTypeCodes = new[] { 1, 3 } });
            // Turning the local service on raises MobileLANEnabled, and putting the app's data
            // requirements raises MobileAppAdded, in that order.
            Assert.Equal(new[] { BAPI.NOAHEventType.MobileLANEnabled, BAPI.NOAHEventType.MobileAppAdded },
                _callBack.Events.Select(e => e.EventType).ToArray());
            MobileApp app = Assert.Single(_api.MobileApps);
            Assert.Equal(21, app.ModuleID);
            Assert.Equal("4.2", app.Version);
        }

        [Fact]
        public void ReportTemplateAdminsAreReadWithoutLogin()
        {
            _standIn.Service.ReportTemplateAdmins = new ReportTemplateAdmins(new[] { "ada", "bob" });
            ReportTemplateAdmins admins = Assert.IsType<ReportTemplateAdmins>(_api.DataAccessNoLogin(new ReportTemplateAdmins(null)));
            Assert.Equal(new[] { "ada", "bob" }, admins.Admins);

            // The wrapper gives the full type name and newline-separated UTF-8 names. "carl\n"
            // becomes the single name "carl", with no empty entry after it.
            object wrapper = new NoahDataWrapper { ObjType = typeof(ReportTemplateAdmins).FullName, DataBytes = Encoding.UTF8.GetBytes("carl\n") };
            // The wrapper passed by ref is replaced with the typed object it describes.
            _api.HandleNoahDataWrapper(ref wrapper);
            Assert.Equal(new[] { "carl" }, Assert.IsType<ReportTemplateAdmins>(wrapper).Admins);
        }

        [Fact]
        public void BusinessSystemAnnouncedIsCalledBackByTheNoahClient()
        {
            Assert.True(NoahPreInit.PreInit(new RequestBSConnectNC { AppType = NoahAppType.IntegratedDE, CallBack = new LoginCallBack() }));
            Privevex.Noah.ClientIF.IBSCallBack businessSystem = _standIn.Service.BusinessSystems[Privevex.Noah.ClientIF.NoahAppType.IntegratedDE];
            int userID;
            Assert.True(businessSystem.Login(out userID));
            Assert.Equal(9, userID);

            Assert.True(NoahPreInit.PreUninit());
            Assert.Empty(_standIn.Service.BusinessSystems);
        }

        /// <summary>
        /// A business system callback in which only Login succeeds, with user 9. Both patient
        /// lookups report failure. Deriving from MarshalByRefObject lets it be passed by reference
        /// across the remoting boundary.
        /// </summary>
        private class LoginCallBack : MarshalByRefObject, Privevex.Noah.BusinessAPI.IBSCallBack
        {
            public bool SetPatientIDByInfo(int[] PatientIDs, out int PatientID)
            {
                PatientID = 0;
                return false;
            }

            public bool GetPatientIDsByInfo(object PatientInfo, out int[] PatientID)
            {
                PatientID = null;
                return false;
            }

            public bool Login(out int UserID)
            {
                UserID = 9;
                return true;
            }

            public void BusinessAPIEvent(object source, IBusinessAPIEventArg e)
            {
            }
        }

        /// <summary>
        /// Collects every event that reaches the second client's sink so the test can inspect them.
        /// The add is locked because events may arrive on a thread other than the test's.
        /// </summary>
        private class EventSink : MarshalByRefObject, INCEventSink
        {
            public readonly List<INCEventArgs> Events = new List<INCEventArgs>();

            public void NoahClientEventHandler(INCEventArgs args)
            {
                lock (Events) Events.Add(args);
            }
        }
    }
}
