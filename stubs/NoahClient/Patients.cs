// Stand-in for the Noah client service (see NoahClient.cs): its patients with their sessions and
// actions and the versions an update archived, the current patient of each connection and the
// patient locks, unbound actions, action categories, and the action converters that convert public
// data. It keeps what it is given in memory and hands out copies.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Privevex.Noah.ClientIF;

namespace NoahClient
{
    public partial class NoahClientService
    {
        internal readonly List<PatientData> Patients = new List<PatientData>();
        /// <summary>
        /// The connection that holds each locked patient.
        /// </summary>
        internal readonly Dictionary<int, Connection> PatientLocks = new Dictionary<int, Connection>();
        /// <summary>
        /// While false, only the connection that set it may switch the current patient.
        /// </summary>
        internal bool ModulesCanSetPatient = true;
        internal Connection PatientSetter;
        /// <summary>
        /// The connection that made a patient current last; its current patient is the Noah client's.
        /// </summary>
        internal Connection CurrentPatientConnection;
        private int _lastPatientID;
        internal int LastSessionID;
        internal int LastActionID;
        /// <summary>
        /// The versions an update replaced, by the ActionID of the action.
        /// </summary>
        internal readonly Dictionary<int, List<ActionData>> ArchivedActions = new Dictionary<int, List<ActionData>>();

        /// <summary>
        /// Keeps a patient (its PatientID and PatientGUID fields are given when missing) and returns
        /// its PatientID.
        /// </summary>
        public int AddPatient(PatientData patient)
        {
            lock (this)
            {
                patient = Copy(patient);
                if (patient.PatientID == 0)
                    patient.Fields["PatientID"] = ++_lastPatientID;
                _lastPatientID = Math.Max(_lastPatientID, patient.PatientID);
                if (!patient.Fields.ContainsKey("PatientGUID"))
                    patient.Fields["PatientGUID"] = Guid.NewGuid();
                Patients.Add(patient);
                return patient.PatientID;
            }
        }

        /// <summary>
        /// Registers an action converter and tells the modules.
        /// </summary>
        public void AddActionConverter(IActionConverter converter)
        {
            lock (this) ActionConverters.Add(converter);
            RaiseEvent(new NCEventArgs(NCEventType.ActionConverterAdded));
        }

        public void AddDataType(DataType dataType)
        {
            lock (this) DataTypes.Add(dataType);
        }

        public void AddActionCategory(IActionCategory category)
        {
            lock (this) ActionCategories.Add(category);
        }

        internal PatientData FindPatient(int patientID)
        {
            return Patients.Find(patient => patient.PatientID == patientID);
        }

        /// <summary>
        /// Frees the patients a connection that has gone held.
        /// </summary>
        internal void ReleasePatientLocks(Connection connection)
        {
            lock (this)
                foreach (KeyValuePair<int, Connection> held in new List<KeyValuePair<int, Connection>>(PatientLocks))
                    if (held.Value == connection)
                        PatientLocks.Remove(held.Key);
        }

        /// <summary>
        /// A copy of what is kept, so a caller in the same process cannot change it.
        /// </summary>
        internal static T Copy<T>(T obj)
        {
            if (obj == null)
                return obj;
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, obj);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }

    partial class Connection
    {
        /// <summary>
        /// This connection's current patient, 0 when none.
        /// </summary>
        private int _currentPatientID;
        private bool _switchingPatient;

        internal int CurrentPatientID
        {
            get { return _currentPatientID; }
        }

        /// <summary>
        /// The patient becomes current when no other connection holds it; it is locked for this
        /// connection, the previous current patient is freed, the patient gets a session of today
        /// when its latest is older, and this connection is told with PatientChanged. The lock's
        /// user is not known to the stand-in, so LockedByUserID is 0.
        /// </summary>
        public SwitchPatientRes SetCurrentPatient(int PatientID, out int LockedByUserID)
        {
            LockedByUserID = 0;
            lock (_service)
            {
                if (_switchingPatient)
                    return SwitchPatientRes.patientSwitchInProgress;
                if (!_service.ModulesCanSetPatient && _service.PatientSetter != this)
                    return SwitchPatientRes.patientSwitchModulesNotAllowedToSwitchPatient;
                PatientData patient = _service.FindPatient(PatientID);
                if (patient == null)
                    throw new ArgumentException("No patient with ID " + PatientID + ".");
                Connection holder;
                if (_service.PatientLocks.TryGetValue(PatientID, out holder) && holder != this)
                    return SwitchPatientRes.patientSwitchLockedByAnotherUser;
                if (_currentPatientID != 0 && _currentPatientID != PatientID)
                    _service.PatientLocks.Remove(_currentPatientID);
                _service.PatientLocks[PatientID] = this;
                _currentPatientID = PatientID;
                _service.CurrentPatientConnection = this;
                SessionData latest = patient.Sessions.Count == 0 ? null : patient.Sessions[patient.Sessions.Count - 1];
                if (latest == null || latest.CreateDate.Date != DateTime.Today)
                {
                    SessionData session = new SessionData();
                    session.Fields["SessionID"] = ++_service.LastSessionID;
                    session.Fields["CreateDate"] = DateTime.Now;
                    session.Fields["IsRemoved"] = false;
                    patient.Sessions.Add(session);
                }
                _switchingPatient = true;
            }
            try
            {
                if (EventSink != null)
                    EventSink.NoahClientEventHandler(new NCEventArgs(NCEventType.PatientChanged) { PatientID = PatientID });
            }
            finally
            {
                _switchingPatient = false;
            }
            return SwitchPatientRes.patientSwitchOk;
        }

        public PatientData GetCurrentPatient()
        {
            lock (_service) return NoahClientService.Copy(_service.FindPatient(_currentPatientID));
        }

        public PatientData GetPatient(int PatientID)
        {
            lock (_service) return NoahClientService.Copy(_service.FindPatient(PatientID));
        }

        public IList<IPatient> GetPatients()
        {
            lock (_service) return NoahClientService.Copy(new List<IPatient>(_service.Patients));
        }

        public bool LockPatientIDForDelete(int PatientID, out int LockedByUserID)
        {
            LockedByUserID = 0;
            lock (_service)
            {
                Connection holder;
                if (_service.PatientLocks.TryGetValue(PatientID, out holder) && holder != this)
                    return false;
                _service.PatientLocks[PatientID] = this;
                return true;
            }
        }

        /// <summary>
        /// Frees a patient this connection holds; false for one it does not.
        /// </summary>
        public bool UnlockPatientID(int PatientID)
        {
            lock (_service)
            {
                Connection holder;
                if (!_service.PatientLocks.TryGetValue(PatientID, out holder) || holder != this)
                    return false;
                _service.PatientLocks.Remove(PatientID);
                if (_currentPatientID == PatientID)
                    _currentPatientID = 0;
                return true;
            }
        }

        public void ModulesCanSetPatient(bool Enable)
        {
            lock (_service)
            {
                _service.ModulesCanSetPatient = Enable;
                _service.PatientSetter = this;
            }
        }

        /// <summary>
        /// Keeps the action in the session its PatientID and SessionID name, with a new ActionID and a
        /// new GUID when it has none, and tells the modules with ActionsAdded.
        /// </summary>
        public IAction AddAction(IAction Action)
        {
            ActionData action = NoahClientService.Copy((ActionData)Action);
            lock (_service)
            {
                PatientData patient = _service.FindPatient(action.PatientID);
                SessionData session = patient == null ? null : patient.Sessions.Find(s => s.SessionID == action.SessionID);
                if (session == null)
                    throw new ArgumentException("No session " + action.SessionID + " of patient " + action.PatientID + ".");
                Stamp(action);
                action.Fields["ActionID"] = ++_service.LastActionID;
                session.OnEventActions.Add(action);
                action = NoahClientService.Copy(action);
            }
            _service.RaiseEvent(new NCEventArgs(NCEventType.ActionsAdded) { PatientID = action.PatientID, SessionID = action.SessionID });
            return action;
        }

        public IUnBoundAction AddUnboundAction(IUnBoundAction Action)
        {
            UnboundActionData action = NoahClientService.Copy((UnboundActionData)Action);
            lock (_service)
            {
                Stamp(action);
                _service.UnboundActions.Add(action);
                action = NoahClientService.Copy(action);
            }
            _service.RaiseEvent(new NCEventArgs(NCEventType.UnBoundActionAdded));
            return action;
        }

        /// <summary>
        /// Replaces the stored action of the same GUID; the replaced version, stamped with the time
        /// it was archived, is kept under the action's ActionID. The modules hear of it with
        /// ActionUpdated.
        /// </summary>
        public bool UpdateAction(IAction Action)
        {
            ActionData action = NoahClientService.Copy((ActionData)Action);
            SessionData session;
            lock (_service)
            {
                ActionData stored = FindAction((Guid)action.Fields["ObjectGUID"], out session);
                if (session == null)
                    throw new ArgumentException("No action " + action.ActionGUID + ".");
                ActionData archived = NoahClientService.Copy(stored);
                archived.Fields["LastModifiedDate"] = DateTime.Now;
                List<ActionData> versions;
                if (!_service.ArchivedActions.TryGetValue((int)stored.Fields["ActionID"], out versions))
                    _service.ArchivedActions[(int)stored.Fields["ActionID"]] = versions = new List<ActionData>();
                versions.Add(archived);
                action.Fields["LastModifiedDate"] = DateTime.Now;
                session.OnEventActions[session.OnEventActions.IndexOf(stored)] = action;
            }
            RaiseActionEvent(NCEventType.ActionUpdated, action, session);
            return true;
        }

        /// <summary>
        /// The archived versions of the actions of this connection's current patient.
        /// </summary>
        public Dictionary<int, List<ActionData>> GetArchivedActions()
        {
            Dictionary<int, List<ActionData>> archived = new Dictionary<int, List<ActionData>>();
            lock (_service)
            {
                PatientData patient = _service.FindPatient(_currentPatientID);
                List<ActionData> versions;
                if (patient != null)
                    foreach (SessionData session in patient.Sessions)
                        foreach (ActionData action in session.OnEventActions)
                            if (_service.ArchivedActions.TryGetValue((int)action.Fields["ActionID"], out versions))
                                archived[(int)action.Fields["ActionID"]] = versions;
                return NoahClientService.Copy(archived);
            }
        }

        private static void Stamp(ActionData action)
        {
            if ((Guid)action.Fields["ObjectGUID"] == Guid.Empty)
                action.Fields["ObjectGUID"] = Guid.NewGuid();
            if ((DateTime)action.Fields["CreateDate"] == default(DateTime))
                action.Fields["CreateDate"] = DateTime.Now;
            action.Fields["LastModifiedDate"] = DateTime.Now;
        }

        public void RemoveObject(Guid ObjectGUID)
        {
            SetRemoved(ObjectGUID, true, NCEventType.ActionRemoved);
        }

        public void RestoreObject(Guid ObjectGUID)
        {
            SetRemoved(ObjectGUID, false, NCEventType.ActionRestored);
        }

        /// <summary>
        /// Drops the action or unbound action for good.
        /// </summary>
        public void PurgeObject(Guid ObjectGUID)
        {
            SessionData session;
            ActionData action;
            lock (_service)
            {
                action = FindAction(ObjectGUID, out session);
                if (session != null)
                    session.OnEventActions.Remove(action);
                else
                    _service.UnboundActions.Remove((IUnBoundAction)action);
            }
            RaiseActionEvent(NCEventType.ActionPurged, action, session);
        }

        /// <summary>
        /// Marks the action or unbound action removed or not. The modules hear of actions; the
        /// business API tells its module of unbound actions itself.
        /// </summary>
        private void SetRemoved(Guid objectGUID, bool removed, NCEventType eventType)
        {
            SessionData session;
            ActionData action;
            lock (_service)
            {
                action = FindAction(objectGUID, out session);
                action.Fields["IsRemoved"] = removed;
                action.Fields["LastModifiedDate"] = DateTime.Now;
            }
            RaiseActionEvent(eventType, action, session);
        }

        private void RaiseActionEvent(NCEventType eventType, ActionData action, SessionData session)
        {
            if (session != null)
                _service.RaiseEvent(new NCEventArgs(eventType) { PatientID = action.PatientID, SessionID = action.SessionID });
        }

        /// <summary>
        /// The action (with its session) or unbound action (no session) of a GUID.
        /// </summary>
        private ActionData FindAction(Guid objectGUID, out SessionData session)
        {
            foreach (PatientData patient in _service.Patients)
                foreach (SessionData candidate in patient.Sessions)
                    foreach (ActionData action in candidate.OnEventActions)
                        if ((Guid)action.Fields["ObjectGUID"] == objectGUID)
                        {
                            session = candidate;
                            return action;
                        }
            session = null;
            foreach (IUnBoundAction action in _service.UnboundActions)
                if (new Guid(action.ActionGUID) == objectGUID)
                    return (ActionData)action;
            throw new ArgumentException("No action " + objectGUID + ".");
        }

        /// <summary>
        /// Converts with the class of the converter registered for the data type and the two
        /// formats; its CLSID names the class (an assembly-qualified type name).
        /// </summary>
        public byte[] ConvertPublicData(short DataTypeCode, short FromFormat, short ToFormat, byte[] PublicData)
        {
            IActionConverter converter;
            lock (_service)
                converter = _service.ActionConverters.Find(c => c.DataType == DataTypeCode && c.FromDataFmt == FromFormat && c.ToDataFmt == ToFormat);
            if (converter == null)
                throw new ArgumentException("No action converter for data type " + DataTypeCode + " from format " + FromFormat + " to " + ToFormat + ".");
            IPublicDataConverter instance = (IPublicDataConverter)Activator.CreateInstance(Type.GetType(converter.CLSID, true));
            return instance.Convert(DataTypeCode, FromFormat, ToFormat, PublicData);
        }
    }

    partial class StaticCmds
    {
        /// <summary>
        /// The patient with the GUID, or null.
        /// </summary>
        public void GetPatientDataOk(Guid PatientGUID, out object PatientData)
        {
            lock (_service)
                PatientData = NoahClientService.Copy(_service.Patients.Find(patient => PatientGUID.Equals(patient.Fields["PatientGUID"])));
        }

        /// <summary>
        /// The ActionIDs of the patients' actions whose ActionGroupGUID is the group (a dashboard
        /// alert's ItemGroup).
        /// </summary>
        public void GetActionIDsFromDashboardGroup(Guid Group, out object ActionIDs)
        {
            List<int> ids = new List<int>();
            lock (_service)
                foreach (PatientData patient in _service.Patients)
                    foreach (SessionData session in patient.Sessions)
                        foreach (ActionData action in session.OnEventActions)
                            if (new Guid(action.ActionGroupGUID) == Group)
                                ids.Add((int)action.Fields["ActionID"]);
            ActionIDs = ids.ToArray();
        }
    }
}
