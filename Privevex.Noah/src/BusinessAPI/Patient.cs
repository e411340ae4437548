/*
 * Business-layer patient that wraps a Noah client patient: it copies the client's fields onto the
 * inherited Patient properties and builds its Sessions lazily. SetDemograhicData is where a new
 * client patient is taken in, and it clears the cached sessions so the next Sessions read rebuilds
 * them from that patient. SetCurrentPatientEx and Reload fetch a patient through the BusinessAPI's
 * communication and pass it to SetDemograhicData, so they need the constructor that is given a
 * BusinessAPI.
 */
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.Common;
using Privevex.Noah.ClientIF;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.BusinessAPI
{
    public class Patient : Privevex.Noah.Common.Patient
    {
        private Sessions m_Sessions;
        private IPatient m_ClientPatient;
        /// <summary>
        /// Passed on to each Sessions built by InitializeSessions, together with m_MobileApps and
        /// m_InstanceID.
        /// </summary>
        private Modules m_ClientSessionModuleList;
        private MobileApps m_MobileApps;
        private int m_InstanceID;
        private Privevex.Noah.Common.Root _root;
        private BusinessAPI _BusinessAPI;

        internal Patient()
        {
        }

        /// <summary>
        /// Counts the actions of session; the session's actions belong to this patient.
        /// </summary>
        internal void GetActions(Session session, bool includeRemoved, out uint count, BusinessAPI api)
        {
            // A null session or a null Actions collection gives 0.
            count = session == null || session.Actions == null ? 0 : (uint)session.Actions.Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Patient(int InstanceID)
        {
            m_InstanceID = InstanceID;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Patient(int InstanceID, IPatient patient, Modules moduleList, MobileApps mobileApps, BusinessAPI businessApi)
        {
            m_ClientSessionModuleList = moduleList;
            m_MobileApps = mobileApps;
            _BusinessAPI = businessApi;
            // SetDemograhicData also stores InstanceID, so this constructor does not set it
            // itself.
            SetDemograhicData(InstanceID, patient);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetDemograhicData(int InstanceID, IPatient patient)
        {
            m_InstanceID = InstanceID;
            m_ClientPatient = patient;
            Ipatient = patient;
            // Cleared so the next Sessions read rebuilds from the new client patient instead of
            // returning the old one.
            m_Sessions = null;
            IObject data = patient as IObject;
            // A patient that is not an IObject copies no fields and returns before SessionCount,
            // which then keeps its previous value.
            if (data == null)
                return;
            // Each field of the client patient sets the property of the same name (PatientID sets
            // PatientId, which is also the patient's ID).
            foreach (System.Collections.Generic.KeyValuePair<string, object> field in data.Fields)
            {
                System.Reflection.PropertyInfo property = typeof(Privevex.Noah.Common.Patient).GetProperty(field.Key,
                    System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase);
                // Values are not converted. For example, a string held in a field whose property
                // is an int is skipped, as are null values and read-only properties.
                if (property != null && property.CanWrite && field.Value != null && property.PropertyType.IsInstanceOfType(field.Value))
                    property.SetValue(this, field.Value, null);
            }
            PatientData patientData = patient as PatientData;
            // A client patient that is not PatientData counts as having 0 sessions.
            SessionCount = patientData == null ? 0 : patientData.Sessions.Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeSessions()
        {
            PatientData patientData = m_ClientPatient as PatientData;
            // Copies the client's session list into a new list; a client patient that is not
            // PatientData gives an empty list.
            m_Sessions = new Sessions(m_InstanceID, patientData == null ? new System.Collections.Generic.List<ISession>() : new System.Collections.Generic.List<ISession>(patientData.Sessions), m_ClientSessionModuleList, m_MobileApps, this);
        }

        /// <summary>
        /// The patient's sessions, read from the client patient on first use.
        /// </summary>
        public Sessions Sessions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Setting Sessions to null makes the next read rebuild it from the client patient.
                if (m_Sessions == null)
                    InitializeSessions();
                return m_Sessions;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_Sessions = value;
            }
        }

        internal IPatient ClientPatient
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_ClientPatient;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_ClientPatient = value;
            }
        }

        internal Modules ClientModulesList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_ClientSessionModuleList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_ClientSessionModuleList = value;
            }
        }
        internal DataTypes DataTypesCollection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Null when the patient was built without a BusinessAPI.
                return _BusinessAPI == null ? null : _BusinessAPI.DataTypes;
            }
        }

        /// <summary>
        /// The session created last, or null when the patient has none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Session GetLatestSession()
        {
            Session latest = null;
            // Reading Sessions here builds the collection if it has not been built yet.
            foreach (Session session in Sessions)
                if (latest == null || session.CreateDate >= latest.CreateDate)
                    latest = session;
            return latest;
        }

        internal BusinessAPI API
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _BusinessAPI;
            }
        }

        internal Privevex.Noah.Common.Root Root
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(Privevex.Noah.Common.Root);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Privevex.Noah.Common.Root GetRoot()
        {
            return default(Privevex.Noah.Common.Root);
        }

        /// <summary>
        /// Asks the Noah client to make PatientID its current patient; when it does, this patient
        /// takes that patient's data and sessions.
        /// </summary>
        internal bool SetCurrentPatient(int PatientID, out int LockedByUserID)
        {
            // Any result other than patientSwitchOk gives false; call SetCurrentPatientEx to see
            // which result it was.
            return SetCurrentPatientEx(PatientID, out LockedByUserID) == Privevex.Noah.ClientIF.SwitchPatientRes.patientSwitchOk;
        }

        internal Privevex.Noah.ClientIF.SwitchPatientRes SetCurrentPatientEx(int PatientID, out int LockedByUserID)
        {
            // Needs _BusinessAPI, which only the five-argument constructor sets.
            Privevex.Noah.ClientIF.SwitchPatientRes result = _BusinessAPI.Communication.SetCurrentPatient(PatientID, out LockedByUserID);
            if (result == Privevex.Noah.ClientIF.SwitchPatientRes.patientSwitchOk)
                SetDemograhicData(m_InstanceID, _BusinessAPI.Communication.GetCurrentPatient());
            return result;
        }

        /// <summary>
        /// Reads the patient's data and sessions again from the Noah client.
        /// </summary>
        internal void Reload()
        {
            // Looks the patient up by ID, the value the last SetDemograhicData copied from the
            // client patient; the instance id stays the same.
            SetDemograhicData(m_InstanceID, _BusinessAPI.Communication.GetPatient(ID));
        }
    }
}
