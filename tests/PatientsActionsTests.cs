/*
 * Tests BusinessAPI's current patient, patient locks, session actions, unbound actions and data
 * converters against a NoahClientService. Each test adds patients to the service, connects one or
 * two BusinessAPI instances, and checks both the returned values and the events the base's
 * CallBack recorded. After changing an action, most tests call ReloadCurrentPatient, so the check
 * covers what the service stored and not only the local object. AssertEvent expects exactly one
 * event of a type and then clears the list, so each step's event is checked on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;
using Xunit;
using Action = Privevex.Noah.BusinessAPI.Action;
using DataType = Privevex.Noah.BusinessAPI.DataType;
using NOAHEventType = Privevex.Noah.BusinessAPI.BusinessAPI.NOAHEventType;
using SwitchPatientRes = Privevex.Noah.BusinessAPI.BusinessAPI.SwitchPatientRes;
using UnboundAction = Privevex.Noah.BusinessAPI.UnboundAction;

namespace NoahSync4.Tests
{
    /// <summary>
    /// The current patient, its session's actions, unbound actions and converters, against the Noah
    /// client stand-in.
    /// </summary>
    public class PatientsActionsTests : NoahClientTests
    {
        /// <summary>The module that adds the actions, as the Noah client lists it.</summary>
        private const int ModuleID = 5;

        /// <summary>
        /// Module 5 is registered with manufacturer 7, so actions with ModuleID 5 refer to a listed
        /// module. It is also the compatible module the unbound action test finds.
        /// </summary>
        public PatientsActionsTests()
        {
            _noahClient.AddManufacturer(new ManufactureData { Code = 7, Name = "Maker" });
            _noahClient.RegisterModule(new ModuleData { moduleID = ModuleID, moduleName = "Audiometer", manufacturerID = 7, moduleAccessList = new[] { 1 } });
        }

        /// <summary>
        /// This returns the ID the service assigns, which the tests use to set or lock the patient.
        /// </summary>
        private int AddPatient(string firstName, string lastName)
        {
            PatientData patient = new PatientData();
            patient.Fields["FirstName"] = firstName;
            patient.Fields["LastName"] = lastName;
            return _noahClient.AddPatient(patient);
        }

        /// <summary>The event of the type, raised once.</summary>
        private IBusinessAPIEventArg AssertEvent(NOAHEventType eventType)
        {
            // Assert.Single fails if none or two or more of the type were raised. Clear then drops
            // every recorded event, so the next step starts from an empty list.
            IBusinessAPIEventArg e = Assert.Single(_callBack.Events, a => a.EventType == eventType);
            _callBack.Events.Clear();
            return e;
        }

        [Fact]
        public void CurrentPatientIsTheOneTheNoahClientHolds()
        {
            int patientID = AddPatient("Ada", "Lovelace");
            using (BusinessAPI api = Connect())
            {
                int lockedBy;
                // Making the patient current also gives it a session created today, its only one,
                // which CurrentSession returns.
                Assert.True(api.SetCurrentPatientID(patientID, out lockedBy));
                Assert.Equal(patientID, api.CurrentPatient.PatientId);
                Assert.Equal("Lovelace", api.CurrentPatient.LastName);
                Assert.Equal(DateTime.Today, api.CurrentSession.CreateDate.Date);
                Assert.Same(api.CurrentSession, api.CurrentPatient.Sessions.Single());
                IBusinessAPIEventArg changed = Assert.Single(_callBack.Events, e => e.EventType == NOAHEventType.PatientChanged);
                Assert.Equal(patientID, changed.PatientId);

                PatientData byGUID = api.GetPatient(api.CurrentPatient.PatientGUID);
                Assert.Equal("Ada", byGUID.Fields["FirstName"]);
                // An unknown GUID gives null rather than an exception.
                Assert.Null(api.GetPatient(Guid.NewGuid()));
            }
        }

        [Fact]
        public void PatientLockedByAnotherClientIsNotMadeCurrentUntilFreed()
        {
            int patientID = AddPatient("Ada", "Lovelace");
            int otherID = AddPatient("Charles", "Babbage");
            using (BusinessAPI other = Connect())
            using (BusinessAPI api = Connect())
            {
                int lockedBy;
                // The other connection takes the delete lock on Ada, so api cannot make her
                // current and CurrentPatient stays null.
                Assert.True(other.LockPatientIDForDelete(patientID, out lockedBy));
                Assert.Equal(SwitchPatientRes.LockedByAnotherUser, api.SetCurrentPatientIDEx(patientID, out lockedBy));
                Assert.Null(api.CurrentPatient);
                // Only failures come back: Ada is locked by the other connection, while Babbage's
                // lock succeeds.
                PatientLockFail fail = Assert.Single(api.LockPatientIDsForDelete(new[] { patientID, otherID }));
                Assert.Equal(patientID, fail.PatientID);
                // Only Ada's ID is returned. api can free the Babbage lock it just took, but not
                // the lock held by the other connection.
                Assert.Equal(new[] { patientID }, api.UnlockPatientIDs(new[] { patientID, otherID }));

                Assert.True(other.UnlockPatientID(patientID));
                Assert.Equal(SwitchPatientRes.Ok, api.SetCurrentPatientIDEx(patientID, out lockedBy));
                // After api makes Ada current, the other connection is refused, so a current
                // patient is held against other clients.
                Assert.False(other.SetCurrentPatientID(patientID, out lockedBy));
            }
        }

        [Fact]
        public void ModulesSwitchThePatientOnlyWhileTheBusinessSystemLetsThem()
        {
            int patientID = AddPatient("Ada", "Lovelace");
            using (BusinessAPI businessSystem = Connect())
            using (BusinessAPI module = Connect())
            {
                int lockedBy;
                // With switching turned off by businessSystem, the module connection is refused,
                // while the business system itself can still switch.
                businessSystem.ModulesCanSetPatient(false);
                Assert.Equal(SwitchPatientRes.ModulesNotAllowedToSwitchPatient, module.SetCurrentPatientIDEx(patientID, out lockedBy));
                Assert.Equal(SwitchPatientRes.Ok, businessSystem.SetCurrentPatientIDEx(patientID, out lockedBy));
            }
        }

        [Fact]
        public void ActionAddedToTheCurrentSessionIsRemovedRestoredAndPurged()
        {
            int patientID = AddPatient("Ada", "Lovelace");
            using (BusinessAPI api = Connect())
            {
                int lockedBy;
                api.SetCurrentPatientID(patientID, out lockedBy);
                // The PatientChanged event is dropped so the AssertEvent calls below see only
                // action events.
                _callBack.Events.Clear();

                Action action = new Action { DataType = new DataType(7, 1), Description = "Audiogram", PublicData = new byte[] { 1, 2, 3 }, ModuleID = ModuleID };
                api.CurrentSession.Actions.AddAction(action);
                AssertEvent(NOAHEventType.ActionsAdded);
                // Adding fills in ActionGUID on the same object that was passed in.
                Assert.NotEqual(Guid.Empty, action.ActionGUID);
                Action added = api.CurrentSession.Actions.Single();
                Assert.Equal(action.ActionGUID, added.ActionGUID);
                Assert.Equal("Audiogram", added.Description);
                Assert.Equal(new byte[] { 1, 2, 3 }, added.PublicData);

                // A session's actions set again still reach the Noah client.
                api.CurrentSession.Actions = api.CurrentSession.Actions;
                api.CurrentSession.Actions.AddAction(new Action { DataType = new DataType(7, 1), Description = "Tympanogram", ModuleID = ModuleID });
                AssertEvent(NOAHEventType.ActionsAdded);
                // After reloading, both actions must be stored, including the one added through
                // the reassigned collection.
                api.ReloadCurrentPatient();
                Assert.Equal(2, api.CurrentSession.Actions.Count);
                // Purge(2) removes the Tympanogram added second, leaving one action for the
                // remove, restore and purge steps below.
                api.CurrentSession.Actions.Purge(2);
                AssertEvent(NOAHEventType.ActionPurged);

                api.CurrentSession.Actions.Remove(1);
                AssertEvent(NOAHEventType.ActionRemoved);
                api.ReloadCurrentPatient();
                // Remove only marks the action Removed, and it is still listed after a reload.
                Assert.True(api.CurrentSession.Actions.Single().Removed);

                api.CurrentSession.Actions.Restore(1);
                AssertEvent(NOAHEventType.ActionRestored);
                api.ReloadCurrentPatient();
                Assert.False(api.CurrentSession.Actions.Single().Removed);

                api.CurrentSession.Actions.Purge(1);
                AssertEvent(NOAHEventType.ActionPurged);
                api.ReloadCurrentPatient();
                // Unlike Remove, Purge deletes the action, so the reloaded session has none.
                Assert.Empty(api.CurrentSession.Actions);
            }
        }

        [Fact]
        public void ActionUpdatedAtTheNoahClientKeepsItsFormerVersionArchived()
        {
            int patientID = AddPatient("Ada", "Lovelace");
            using (BusinessAPI api = Connect())
            {
                int lockedBy;
                api.SetCurrentPatientID(patientID, out lockedBy);
                api.CurrentSession.Actions.AddAction(new Action { DataType = new DataType(7, 1), Description = "Audiogram", PublicData = new byte[] { 1 }, ModuleID = ModuleID });
                // No archive exists before the first update.
                Assert.Empty(api.GetArchivedActionInfo());
                _callBack.Events.Clear();

                Action action = api.CurrentSession.Actions.Single();
                action.Description = "Audiogram, both ears";
                action.PublicData = new byte[] { 2 };
#pragma warning disable 612
                // SetObject is marked obsolete, which is why warning 612 is switched off around
                // the call that sends the changed description and data.
                api.SetObject(action);
#pragma warning restore 612
                AssertEvent(NOAHEventType.ActionUpdated);
                api.ReloadCurrentPatient();
                Action updated = api.CurrentSession.Actions.Single();
                Assert.Equal("Audiogram, both ears", updated.Description);
                Assert.Equal(new byte[] { 2 }, updated.PublicData);

                // The archive is keyed by the updated action's ID and holds one entry, with the
                // description from before the update.
                KeyValuePair<int, List<ArchivedActionInfo>> archived = Assert.Single(api.GetArchivedActionInfo());
                Assert.Equal(updated.ID, archived.Key);
                Assert.Equal("Audiogram", Assert.Single(archived.Value).Description);
            }
        }

        [Fact]
        public void ActionsOfTheSessionKeepWhatIsSetOnThemAndAreCopiedWholeAndReversed()
        {
            int patientID = AddPatient("Ada", "Lovelace");
            using (BusinessAPI api = Connect())
            {
                int lockedBy;
                api.SetCurrentPatientID(patientID, out lockedBy);
                api.CurrentSession.Actions.AddAction(new Action { DataType = new DataType(7, 1), Description = "Left", ModuleID = ModuleID });
                api.ReloadCurrentPatient();
                Action action = api.CurrentSession.Actions.Single();
                Guid group = Guid.NewGuid();
                action.ActionGroupGUID = group;
                action.LastModifiedDate = new DateTime(2021, 3, 4);
                // The group GUID and modified date are read back from the same object. After the
                // reload, only the copy's description is checked.
                Assert.Equal(group, action.ActionGroupGUID);
                Assert.Equal(new DateTime(2021, 3, 4), action.LastModifiedDate);
                api.ReloadCurrentPatient();
                Assert.Equal("Left", api.CurrentSession.Actions.Single().Copy().Description);

                api.CurrentSession.Actions.AddAction(new Action { DataType = new DataType(7, 1), Description = "Right", ModuleID = ModuleID });
                Actions actions = api.CurrentSession.Actions;
                string[] order = actions.Select(a => a.Description).ToArray();
                // Neither action is hidden, so the filter keeps both and the count stays 2 after
                // reversing.
                actions.Filter = a => !a.Hidden;
                actions.Reverse();
                Assert.Equal(2, actions.Count);
                // Reverse turns the order read before filtering around, for example [Left, Right]
                // into [Right, Left].
                Assert.Equal(order.Reverse(), actions.Select(a => a.Description));
            }
        }

        [Fact]
        public void ClientWithoutAFirstNameSortsFirst()
        {
            // List.Sort uses Client's own comparison, which must put the client with a null first
            // name before "Ada".
            List<Privevex.Noah.Common.Client> clients = new List<Privevex.Noah.Common.Client> { new Privevex.Noah.Common.Client(), new Privevex.Noah.Common.Client { FirstName = "Ada" } };
            clients.Sort();
            Assert.Null(clients[0].FirstName);
        }

        [Fact]
        public void ActionWithoutADataTypeIsNotRemoved()
        {
            int patientID = AddPatient("Ada", "Lovelace");
            using (BusinessAPI api = Connect())
            {
                int lockedBy;
                api.SetCurrentPatientID(patientID, out lockedBy);
                api.CurrentSession.Actions.AddAction(new Action { Description = "No data", ModuleID = ModuleID });
                _callBack.Events.Clear();

                // Removing an action without a data type throws, raises no event and leaves the
                // stored action not Removed.
                Assert.ThrowsAny<Exception>(() => api.CurrentSession.Actions.Remove(1));
                Assert.Empty(_callBack.Events);
                api.ReloadCurrentPatient();
                Assert.False(api.CurrentSession.Actions.Single().Removed);
            }
        }

        [Fact]
        public void UnboundActionIsAddedRemovedRestoredAndPurged()
        {
            using (BusinessAPI api = Connect())
            {
                // The test checks only the description, the ActionGUID and that module 5 is the
                // compatible module; the other arguments are passed as they stand.
                UnboundAction unboundAction = new UnboundAction("Fitting", 0, 1, 0, 5, 7, new byte[] { 4 }, null, null, false, DateTime.MinValue, null);
                api.UnboundActions.AddUnBoundAction(unboundAction);
                Assert.Same(unboundAction, api.UnboundActions.Single());
                // A new UnboundActions built from the service's list shows what was stored;
                // api.UnboundActions holds the very object added.
                UnboundAction kept = Assert.Single(new UnboundActions(api.Communication.InstanceID, api.Communication._noahClient.GetUnboundActions(), null));
                Assert.Equal(unboundAction.ActionGUID, kept.ActionGUID);
                Assert.Equal("Fitting", kept.Description);
                Assert.Equal(ModuleID, Assert.Single(kept.CompatibleModules).ModuleID);

                api.UnboundActions.Remove(0);
                AssertEvent(NOAHEventType.UnBoundActionRemoved);
                // Each check rebuilds the collection from the service, so it shows the stored
                // Removed flag.
                Assert.True(new UnboundActions(0, api.Communication._noahClient.GetUnboundActions(), null).Single().Removed);

                api.UnboundActions.Restore(0);
                AssertEvent(NOAHEventType.UnBoundActionRestored);
                Assert.False(new UnboundActions(0, api.Communication._noahClient.GetUnboundActions(), null).Single().Removed);

                api.UnboundActions.Purge(0);
                AssertEvent(NOAHEventType.UnBoundActionPurged);
                // Purge deletes the unbound action from the service altogether.
                Assert.Empty(api.Communication._noahClient.GetUnboundActions());
            }
        }

        [Fact]
        public void ConverterTurnsPublicDataFromOneFormatToAnother()
        {
            // Data type 7, format 1, and an action category for it are registered before
            // connecting, so the API lists both.
            _noahClient.AddDataType(new Privevex.Noah.ClientIF.DataType { Code = 7, Format = 1 });
            _noahClient.AddActionCategory(new ActionCategoryData { Code = 7, Name = "Audiogram", Ear = 1 });
            using (BusinessAPI api = Connect())
            {
                Assert.Equal(7, api.DataTypes.Item(0).Code);
                // The copy must be found in a HashSet of the API's data types, so a copy counts as
                // equal to its original.
                Assert.Contains(api.DataTypes.Item(0).Copy(), new HashSet<Privevex.Noah.Common.DataType>(api.DataTypes));
                Assert.Equal("Audiogram", api.ActionCategories.Item(0).Name);
                Assert.Equal(1, api.ActionCategories.Single().Ear);
                // Registering after connecting raises ActionConverterAdded, whose argument must
                // carry the API's own ActionConverters collection. CLSID holds the
                // assembly-qualified name of UpperCase.
                _noahClient.AddActionConverter(new ActionConverterData { CLSID = typeof(UpperCase).AssemblyQualifiedName, DataType = 7, FromDataFmt = 1, ToDataFmt = 2 });
                Assert.Same(api.ActionConverters, ((BusinessAPIEventArg)AssertEvent(NOAHEventType.ActionConverterAdded)).ActionConverters);
                Assert.Equal(typeof(UpperCase).AssemblyQualifiedName, api.ActionConverters.Item(1).CLSID);

                // Converting type 7 from format 1 to 2 runs UpperCase, turning "abc" into "ABC".
                // No converter goes from 2 to 1, so the reverse call throws.
                Assert.Equal("ABC", Encoding.ASCII.GetString(api.ConvertPublicData(7, 1, 2, Encoding.ASCII.GetBytes("abc"))));
                Assert.ThrowsAny<Exception>(() => api.ConvertPublicData(7, 2, 1, Encoding.ASCII.GetBytes("ABC")));
            }
        }

        /// <summary>
        /// A manufacturer's converter of data type 7 from format 1 (text) to format 2 (upper case).
        /// </summary>
        public class UpperCase : IPublicDataConverter
        {
            public byte[] Convert(short DataTypeCode, short FromFormat, short ToFormat, byte[] PublicData)
            {
                // The bytes are decoded and encoded as ASCII, so only ASCII letters are changed to
                // upper case.
                return Encoding.ASCII.GetBytes(Encoding.ASCII.GetString(PublicData).ToUpperInvariant());
            }
        }
    }
}
