using Privevex.Noah.BusinessAPI;
using Privevex.Noah.Common;
using Privevex.Noah.ClientIF;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// Extends the common patient type with its sessions, client modules and mobile apps, as
    /// supplied through the internal constructors.
    /// </summary>
    public class Patient : Privevex.Noah.Common.Patient
    {
        /// <summary>
        /// Backing field for the Sessions property.
        /// </summary>
        private Sessions m_Sessions;
        private IPatient m_PatientSessionList;
        private Modules m_ClientSessionModuleList;
        private MobileApps m_MobileApps;
        /// <summary>
        /// Holds the InstanceID passed to the constructors and to SetDemograhicData.
        /// </summary>
        private int m_InstanceID;
        private Privevex.Noah.Common.Root _root;
        private BusinessAPI _BusinessAPI;

        /// <summary>
        /// Internal constructors, so patients are created only inside this assembly.
        /// </summary>
        internal Patient()
        {
        }

        /// <summary>
        /// Counts the actions of session; the session's actions belong to this patient.
        /// </summary>
        internal void GetActions(Session session, bool includeRemoved, out uint count, BusinessAPI api)
        {
            count = session == null || session.Actions == null ? 0 : (uint)session.Actions.Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Patient(int InstanceID)
        {
        }

        /// <summary>
        /// Takes the patient data, module list, mobile apps and owning BusinessAPI together so one
        /// call can supply all the context a patient holds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Patient(int InstanceID, IPatient patient, Modules moduleList, MobileApps mobileApps, BusinessAPI businessApi)
        {
        }

        /// <summary>
        /// Receives an InstanceID together with patient data, so the id can be supplied again after
        /// construction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetDemograhicData(int InstanceID, IPatient patient)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeSessions()
        {
        }

        public Sessions Sessions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(Sessions);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        internal IPatient PatientSessionList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(IPatient);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        internal Modules ClientModulesList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(Modules);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        internal DataTypes DataTypesCollection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(DataTypes);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Session GetLatestSession()
        {
            return default(Session);
        }

        internal BusinessAPI API
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(BusinessAPI);
            }
        }

        /// <summary>
        /// Unlike API, Root has an internal setter as well as a getter.
        /// </summary>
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

        /// <summary>
        /// Method counterpart of the Root property; both return the same Root type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Privevex.Noah.Common.Root GetRoot()
        {
            return default(Privevex.Noah.Common.Root);
        }

        // Calls to the Noah client; the issue of job N2 finishes them through communication.
        internal bool SetCurrentPatient(int PatientID, out int LockedByUserID)
        {
            LockedByUserID = 0;
            return false;
        }

        internal Privevex.Noah.ClientIF.SwitchPatientRes SetCurrentPatientEx(int PatientID, out int LockedByUserID)
        {
            LockedByUserID = 0;
            return Privevex.Noah.ClientIF.SwitchPatientRes.patientSwitchInProgress;
        }

        internal void Reload()
        {
        }
    }
}
