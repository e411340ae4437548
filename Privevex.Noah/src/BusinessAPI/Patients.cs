using System;
using System.Collections.Generic;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// The patients of the Noah client, and the delete locks on patients, read through the
    /// business API's connection.
    /// </summary>
    internal class Patients : List<Patient>
    {
        /// <summary>
        /// Loads the patients the Noah client has.
        /// </summary>
        internal void GetPatients(BusinessAPI api)
        {
            Clear();
            foreach (IPatient patient in api.Communication.GetPatients())
                Add(new Patient(api.Communication.InstanceID, patient, null, null, api));
        }

        internal bool LockPatientIDForDelete(int PatientID, out int LockedByUserID, BusinessAPI api)
        {
            return api.Communication.LockPatientIDForDelete(PatientID, out LockedByUserID);
        }

        internal PatientLockFail[] LockPatientIDsForDelete(int[] PatientIDs, BusinessAPI api)
        {
            return api.Communication.LockPatientIDsForDelete(PatientIDs);
        }

        internal bool UnlockPatientID(int PatientID, BusinessAPI api)
        {
            return api.Communication.UnlockPatientID(PatientID);
        }

        internal int[] UnlockPatientIDs(int[] PatientIDs, BusinessAPI api)
        {
            return api.Communication.UnlockPatientIDs(PatientIDs);
        }
    }
}
