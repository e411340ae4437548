namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// Class PatientLockFail
    /// Holds the information needed if a patient's locked status cannot be changed
    /// </summary>
    public class PatientLockFail
    {
        /// <summary>
        /// The patient ID for a locked patient associated with this failure
        /// </summary>
        public int PatientID;

        /// <summary>
        /// The user ID for the user who locked this patient
        /// </summary>
        public int LockedByUserID;
    }
}
