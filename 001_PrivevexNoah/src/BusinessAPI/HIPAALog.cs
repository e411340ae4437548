using System;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// One audit-log entry as read back from the server; the header fields are read-only outside
    /// the class, while the patient and activity fields are public and writable.
    /// </summary>
    public class HIPAALog
    {
        /// <summary>
        /// DateTimeC holds the timestamp as a value, and DateTime holds it as a string; both arrive
        /// through the constructor.
        /// </summary>
        public System.DateTime DateTimeC { get; private set; }
        public string DateTime { get; private set; }
        public string NoahUser { get; private set; }
        public string ComputerName { get; private set; }
        public string Notes { get; private set; }
        /// <summary>
        /// Typed as object, so callers must cast it to whatever the producing module stored.
        /// </summary>
        public object ProprietaryData { get; private set; }

        public string Patient;
        public string PatientFirstName;
        public string PatientMiddleName;
        public string PatientLastName;
        public string PatientNo;
        public string ActivityType;
        public string ActivityInf;
        public string NoahVersion;

        /// <summary>
        /// Internal, so entries are only built inside this assembly from server results.
        /// </summary>
        internal HIPAALog(System.DateTime dateTimeC, string dateTime, string noahUser, string computerName,
            string patient, string patientFirstName, string patientMiddleName, string patientLastName, string patientNo,
            string activityType, string activityInf, string noahVersion, string notes, object proprietaryData)
        { }

        /// <summary>
        /// Each converter maps one business-layer activity record onto the single ClientIF activity
        /// type.
        /// </summary>
        internal static Privevex.Noah.ClientIF.HIPAAActivityInf ConvertActionActivityInf(Privevex.Noah.BusinessAPI.HIPAActionActivityInf aai)
        {
            return default(Privevex.Noah.ClientIF.HIPAAActivityInf);
        }
        internal static Privevex.Noah.ClientIF.HIPAAActivityInf ConvertPatientActivityInf(Privevex.Noah.BusinessAPI.HIPAPatientActivityInf pi)
        {
            return default(Privevex.Noah.ClientIF.HIPAAActivityInf);
        }

        internal static Privevex.Noah.ClientIF.HIPAAActivityInf ConvertUserActivityInf(Privevex.Noah.BusinessAPI.HIPAUserActivityInf ui)
        {
            return default(Privevex.Noah.ClientIF.HIPAAActivityInf);
        }

        internal static Privevex.Noah.ClientIF.HIPAAActivityInf ConvertSystemActivityInf(Privevex.Noah.BusinessAPI.HIPAASystemActivityInf ui)
        {
            return default(Privevex.Noah.ClientIF.HIPAAActivityInf);
        }

    }
}
