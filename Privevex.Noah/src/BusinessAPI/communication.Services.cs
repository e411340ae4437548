/*
 * Passes the HIPAA log and mobile app calls straight to the Noah client. It also converts the
 * API's AppDataRequirements into the client's type of the same name.
 */
using System;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// The Noah client calls of the HIPAA log and the mobile apps.
    /// </summary>
    internal partial class communication
    {
        internal void SetHIPAALogEnable(bool enable)
        {
            _noahClient.HIPAALogEnable(enable);
        }

        internal void HIPAALogActivity(HIPAAActivityInf activityInf, string notes, object proprietaryData)
        {
            _noahClient.HIPAALogActivity(activityInf, notes, proprietaryData);
        }

        /// <summary>
        /// archiveFile is handed on unchanged together with the date range.
        /// </summary>
        internal HIPAALogRecord[] HIPAALogRetrieveRecs(DateTime startDate, DateTime stopDate, string archiveFile)
        {
            return _noahClient.HIPAALogRetrieveRecs(startDate, stopDate, archiveFile);
        }

        internal IMobileApp[] GetMobileApps()
        {
            return _noahClient.GetMobileApps();
        }

        internal void SetMobileAppEditPatientsEnable(bool enable)
        {
            _noahClient.MobileAppEditPatientsEnable(enable);
        }

        internal static Privevex.Noah.ClientIF.AppDataRequirements ToNCAppDataRequirements(AppDataRequirements adr)
        {
            // Every field is copied as it is, except ReadPatientData. That one is cast through int
            // into NCAppAccessLevel, so the two enums must keep the same numeric values. For
            // example, 2 stays 2 whatever its name on either side.
            return new Privevex.Noah.ClientIF.AppDataRequirements
            {
                Version = adr.Version,
                ReadDataTypeCodes = adr.ReadDataTypeCodes,
                WriteDataTypeCodes = adr.WriteDataTypeCodes,
                MessageDataTypeCodes = adr.MessageDataTypeCodes,
                MessageManufacturers = adr.MessageManufacturers,
                MessageTypes = adr.MessageTypes,
                ReadPatientData = (NCAppAccessLevel)((int)adr.ReadPatientData),
                WritePatientData = adr.WritePatientData,
                MessagePatientData = adr.MessagePatientData
            };
        }
    }
}
