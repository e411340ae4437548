/*
 * Turns a log record from the Noah client into a business-API log entry, and turns the business
 * API's activity enums into the client's activity record. FromRecord flattens the record and its
 * activity information into the constructor's arguments. The four Convert*ActivityInf methods each
 * tag an enum value with a category name and pass it to ConvertActivityInf, which keeps both the
 * value's name and its number.
 */
using System;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.BusinessAPI
{
    public class HIPAALog
    {
        /// <summary>
        /// DateTimeC keeps the time as a value; FromRecord also fills DateTime with the same time
        /// as ToString text in the current culture.
        /// </summary>
        public System.DateTime DateTimeC { get; private set; }
        public string DateTime { get; private set; }
        public string NoahUser { get; private set; }
        public string ComputerName { get; private set; }
        public string Notes { get; private set; }
        public object ProprietaryData { get; private set; }

        /// <summary>
        /// Unlike the properties above, the patient and activity fields are public and can be
        /// changed after construction.
        /// </summary>
        public string Patient;
        public string PatientFirstName;
        public string PatientMiddleName;
        public string PatientLastName;
        public string PatientNo;
        public string ActivityType;
        public string ActivityInf;
        public string NoahVersion;

        internal HIPAALog(System.DateTime dateTimeC, string dateTime, string noahUser, string computerName,
            string patient, string patientFirstName, string patientMiddleName, string patientLastName, string patientNo,
            string activityType, string activityInf, string noahVersion, string notes, object proprietaryData)
        {
            DateTimeC = dateTimeC;
            DateTime = dateTime;
            NoahUser = noahUser;
            ComputerName = computerName;
            Patient = patient;
            PatientFirstName = patientFirstName;
            PatientMiddleName = patientMiddleName;
            PatientLastName = patientLastName;
            PatientNo = patientNo;
            ActivityType = activityType;
            ActivityInf = activityInf;
            NoahVersion = noahVersion;
            Notes = notes;
            ProprietaryData = proprietaryData;
        }

        /// <summary>
        /// An entry of the Noah client's log; Patient is the patient's id, left null when the
        /// activity names no patient.
        /// </summary>
        internal static HIPAALog FromRecord(HIPAALogRecord rec)
        {
            Privevex.Noah.ClientIF.HIPAAActivityInf inf = rec.ActivityInf;
            // A PatientID of 42 gives "42" and a PatientID of 0 gives null; the activity's type
            // and name fill ActivityType and ActivityInf.
            return new HIPAALog(rec.Time, rec.Time.ToString(), rec.NoahUser, rec.ComputerName,
                inf.PatientID != 0 ? inf.PatientID.ToString() : null, inf.PatientFirstName, inf.PatientMiddleName,
                inf.PatientLastName, inf.PatientNo, inf.ActivityType, inf.Activity, rec.NoahVersion, rec.Notes,
                rec.ProprietaryData);
        }

        private static Privevex.Noah.ClientIF.HIPAAActivityInf ConvertActivityInf(string activityType, System.Enum activity)
        {
            Privevex.Noah.ClientIF.HIPAAActivityInf inf = new Privevex.Noah.ClientIF.HIPAAActivityInf();
            inf.ActivityType = activityType;
            // Activity keeps the member's name and Code its number, so a member with value 3 gives
            // its name and Code 3; Convert.ToInt32 reads an enum through IConvertible.
            inf.Activity = activity.ToString();
            inf.Code = Convert.ToInt32(activity);
            return inf;
        }

        /// <summary>
        /// The category strings are "Action", "Patient", "User" and "System", one for each of the
        /// four methods.
        /// </summary>
        internal static Privevex.Noah.ClientIF.HIPAAActivityInf ConvertActionActivityInf(Privevex.Noah.BusinessAPI.HIPAActionActivityInf aai)
        {
            return ConvertActivityInf("Action", aai);
        }
        internal static Privevex.Noah.ClientIF.HIPAAActivityInf ConvertPatientActivityInf(Privevex.Noah.BusinessAPI.HIPAPatientActivityInf pi)
        {
            return ConvertActivityInf("Patient", pi);
        }

        internal static Privevex.Noah.ClientIF.HIPAAActivityInf ConvertUserActivityInf(Privevex.Noah.BusinessAPI.HIPAUserActivityInf ui)
        {
            return ConvertActivityInf("User", ui);
        }

        internal static Privevex.Noah.ClientIF.HIPAAActivityInf ConvertSystemActivityInf(Privevex.Noah.BusinessAPI.HIPAASystemActivityInf sai)
        {
            return ConvertActivityInf("System", sai);
        }

    }
}
