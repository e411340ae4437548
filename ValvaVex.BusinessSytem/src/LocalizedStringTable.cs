/*
 * Exposes every interface string as a static member backed by one lazily created instance, which
 * holds the string provider chosen for the current UI culture. The first member read creates the
 * instance; its constructor runs RefreshLocale, which inspects the calling thread's
 * CurrentUICulture and picks the British, US or Spanish provider. Each property then looks its key
 * up in that provider on every read, so after ReloadLocale swaps the provider, later reads return
 * the new language, while strings callers have already fetched stay unchanged. A few members
 * return format templates that still contain {n} placeholders, and a missing key yields an empty
 * string rather than an error.
 */
using System;
using System.Linq;
using System.Threading;
using ValvaVex.BusinessSytem.Localization;

namespace ValvaVex.BusinessSytem
{
    public class LocalizedStringTable
    {
        /// <summary>
        /// This is the language table every property reads from. Only RefreshLocale assigns it, and
        /// once assigned it is never set back to null.
        /// </summary>
        private IStringProvider _stringProvider;
        /// <summary>
        /// Holds the single instance, created on first access through Instance.
        /// </summary>
        private volatile static LocalizedStringTable _instance = null;
        /// <summary>
        /// This lock object guards creation of _instance inside the Instance getter.
        /// </summary>
        private static object _syncRoot = new Object();

        //singleton
        private static LocalizedStringTable Instance
        {
            get
            {
                // The lock is taken on every access, not only the first. The null check sits
                // inside it, so only one instance is ever built, and every property read briefly
                // waits on _syncRoot.
                lock (_syncRoot)
                {
                    if (_instance == null)
                        _instance = new LocalizedStringTable();   
                }
                return _instance;
            }
        }

        /// <summary>
        /// The constructor is private, so the instance can only be created through Instance. It
        /// picks a provider at once, using the culture of whichever thread first touches any
        /// member.
        /// </summary>
        private LocalizedStringTable()
        {
            RefreshLocale();
        }

        private void RefreshLocale()
        {
            // Only the calling thread's UI culture is read. For example, "en-GB" becomes "EN-GB"
            // after ToUpper and matches the first check.
            string cultureCode = Thread.CurrentThread.CurrentUICulture.Name;

            // The three checks are separate ifs, not else-if, so later matches replace earlier
            // ones. "en-GB" gives GB, "en-US" gives US, and "es-US" matches both "US" and "ES",
            // ending with the Spanish provider.
            if (cultureCode.ToUpper().Contains("GB"))
                _stringProvider = new GBStringProvider();

            if (cultureCode.ToUpper().Contains("US"))
                _stringProvider = new USStringProvider();

            // "ES" is tested against the whole name, so both the language part ("es-MX") and the
            // region part select Spanish.
            if (cultureCode.ToUpper().Contains("ES"))
                _stringProvider = new SPStringProvider();

            // This fallback only applies while no provider has been set, as on first load. A
            // culture matching none of the checks, such as "fr-FR" or the invariant culture's
            // empty name, gives US then. A later reload under such a culture keeps the previous
            // provider, because _stringProvider is not cleared first.
            if (_stringProvider == null)
                _stringProvider = new USStringProvider();
        }

        /// <summary>
        /// Call this after changing the calling thread's CurrentUICulture. If no instance exists
        /// yet, Instance creates one, and RefreshLocale then runs twice: once in the constructor
        /// and once here.
        /// </summary>
        public static void ReloadLocale()
        {
            Instance.RefreshLocale();
        }

        public static string GenericMessageBoxCaption
        {
            get
            {
                // Every property repeats this pattern: it looks the key up on each read with no
                // caching, so the result follows the provider currently set.
                return Instance._stringProvider.GetLocalizedString("GenericMessageBoxCaption");
            }
        }

        //critical messages
        public static string OfflineModeWarning
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("OfflineModeWarning");
            }
        }

        public static string ErrorSettingLocale
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("ErrorSettingLocale");
            }
        }

        /// <summary>
        /// The template is fetched, then {0} is filled. Under en-GB, "Timeout" gives "Something
        /// went wrong. Please contact support.\nTimeout". A null error formats as empty text, and
        /// if the key were missing the result would be an empty string.
        /// </summary>
        public static string GetGenericErrorMessage(string error)
        {
            return (string.Format(Instance._stringProvider.GetLocalizedString("GenericErrorMsgFormat"), error));
        }

        /// <summary>
        /// The property name and the key are spelled differently; only the key string has to match
        /// the providers' entries.
        /// </summary>
        public static string UniqueInstaneAllowed
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("UniqueInstanceAllowed");
            }
        }

        public static string ValvaVexSyncNotRunningNonAdmin
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("ValvaVexSyncNotRunningNonAdmin");
            }
        }

        public static string ValvaVexSyncNotRunningAdmin
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("ValvaVexSyncNotRunningAdmin");
            }
        }

        /// <summary>
        /// This property returns the raw "ServiceNotRunningFormat" template, so the caller must
        /// call string.Format with the service name for {0}.
        /// </summary>
        public static string ServiceNotRunning
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("ServiceNotRunningFormat");
            }
        }

        //GENERIC PATIENT LABELS
        public static string ZipCodeLabel
        {
            get
            {
                // Under en-GB this returns "Postcode"; under a Spanish culture it returns "Código
                // Postal".
                return Instance._stringProvider.GetLocalizedString("ZipCodeLabel");
            }
        }

        public static string DobLabel
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("DobLabel");
            }
        }

        public static string Address1Label
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("Address1Label");
            }
        }

        public static string Address2Label
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("Address2Label");
            }
        }

        public static string EmailAddressLabel
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("EmailAddressLabel");
            }
        }

        public static string PhysicianLabel
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("PhysicianLabel");
            }
        }

        public static string ReferralLabel
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("ReferralLabel");
            }
        }

        /// <summary>
        /// This gives "County" under the British provider and "Estado" under the Spanish one. The
        /// property name stays fixed while the wording follows the locale.
        /// </summary>
        public static string StateLabel
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("StateLabel");
            }
        }

        public static string CityLabel
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("CityLabel");
            }
        }

        /// <summary>
        /// This reads a key separate from LicenseInfoHeader. The two share their text in the
        /// British table but differ in the Spanish one.
        /// </summary>
        public static string LicenseLabel
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("LicenseLabel");
            }
        }

        public static string UpdateAvailableLabel
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("UpdateAvailableLabel");
            }
        }

        public static string LastSessionLabel
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("LastSessionLabel");
            }
        }

        public static string LastAudiogramLabel
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("LastAudiogramLabel");
            }
        }

        public static string PatientSummaryLabel
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("PatientSummaryLabel");
            }
        }

        public static string InstalledModulesLabel
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("InstalledModulesLabel");
            }
        }

        public static string EditPatientLabel
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("EditPatientLabel");
            }
        }

        public static string AllSessionsLabel
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("AllSessionsLabel");
            }
        }

        public static string CloseLabel
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("CloseLabel");
            }
        }


        public static string FormPatientID
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("FormPatientID");
            }
        }

        public static string FormFirstName
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("FormFirstName");
            }
        }

        public static string FormLastName
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("FormLastName");
            }
        }

        public static string FormMiddleInitial
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("FormMiddleInitial");
            }
        }

        public static string FormGender
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("FormGender");
            }
        }

        public static string FormSecondaryInsurance
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("FormSecondaryInsurance");
            }
        }

        public static string FormHomePhone
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("FormHomePhone");
            }
        }

        public static string FormWorkPhone
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("FormWorkPhone");
            }
        }

        public static string FormPrimaryInsurance
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("FormPrimaryInsurance");
            }
        }

        public static string FormExportData
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("FormExportData");
            }
        }

        public static string LicenseInfoHeader
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("LicenseInfoHeader");
            }
        }

        /// <summary>
        /// This returns the six-placeholder license template unformatted. The caller must supply
        /// indexes 0 to 5, or string.Format throws FormatException.
        /// </summary>
        public static string NoahLicenseInfoFormat
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("NoahLicenseInfoFormat");
            }
        }

        public static string PatientInfoHeader
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("PatientInfoHeader");
            }
        }

        public static string DataSubmitting
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("DataSubmitting");
            }
        }

        public static string ProxyCredentialsLabel
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("ProxyCredentialsLabel");
            }
        }

        public static string EnterCredentialsLabel
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("EnterCredentialsLabel");
            }
        }

        public static string UserLabel
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("UserLabel");
            }
        }

        public static string PwdLabel
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("PwdLabel");
            }
        }


        /// <summary>
        /// Each line of the update notice is a separate property; callers combine Line1 to Line4
        /// themselves.
        /// </summary>
        public static string WebUpdate_NewVersion_Line1
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("WebUpdate_NewVersion_Line1");
            }
        }

        public static string WebUpdate_NewVersion_Line2
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("WebUpdate_NewVersion_Line2");
            }
        }

        public static string WebUpdate_NewVersion_Line3
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("WebUpdate_NewVersion_Line3");
            }
        }

        public static string WebUpdate_NewVersion_Line4
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("WebUpdate_NewVersion_Line4");
            }
        }

        public static string WebUpdate_AdminRequired
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("WebUpdate_AdminRequired");
            }
        }

        public static string WebUpdate_RunNowBtn
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("WebUpdate_RunNowBtn");
            }
        }

        public static string WebUpdate_RemindMeAgainBtn
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("WebUpdate_RemindMeAgainBtn");
            }
        }

        public static string WebUpdate_ContactUsBtn
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("WebUpdate_ContactUsBtn");
            }
        }

        public static string Msg_MoreRecentInformation
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("Msg_MoreRecentInformation");
            }
        }

        /// <summary>
        /// This returns a raw template with {0} and {1} that the caller must fill with
        /// string.Format.
        /// </summary>
        public static string Msg_ErrorClosingBRIVAVIK_Format
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("Msg_ErrorClosingBRIVAVIK_Format");
            }
        }


        public static string Msg_DataNotSubmited
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("Msg_DataNotSubmited");
            }
        }

        public static string Msg_ModuleNotAvailable
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("Msg_ModuleNotAvailable");
            }
        }

        public static string Msg_ModuleNoOtherAvailable
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("Msg_ModuleNoOtherAvailable");
            }
        }

        public static string Msg_CantLaunchModule
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("Msg_CantLaunchModule");
            }
        }

        public static string Msg_CantLaunchModuleGeneric
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("Msg_CantLaunchModuleGeneric");
            }
        }

        public static string Msg_ModulesStillRunning
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("Msg_ModulesStillRunning");
            }
        }

        public static string Msg_ModulesStillRunning_Save
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("Msg_ModulesStillRunning_Save");
            }
        }

        public static string Msg_SclInvalid
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("Msg_SclInvalid");
            }
        }

        /// <summary>
        /// Unlike ServiceNotRunning, this message has no placeholder and can be shown as returned.
        /// </summary>
        public static string SvcNoahAnyServiceNotRunning
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("SvcNoahAnyServiceNotRunning");
            }
        }

        public static string Msg_ExportCompleted
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("Msg_ExportCompleted");
            }
        }

        public static string Msg_ExportError
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("Msg_ExportError");
            }
        }

        /// <summary>
        /// The lookup is exact and case-sensitive, so this key must keep the same spelling as in
        /// the providers.
        /// </summary>
        public static string SelectOutpuPathLabel
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("SelectOutpuPathLabel");
            }
        }

        public static string OfflineDataLabel
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("OfflineDataLabel");
            }
        }

        public static string Save
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("Save");
            }
        }

        /// <summary>
        /// Like the next two date messages, this returns a template whose {0} the caller fills with
        /// a field's display name.
        /// </summary>
        public static string MsgFieldIsRequiredFormat
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("MsgFieldIsRequiredFormat");
            }
        }

        public static string FormReference
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("FormReference");
            }
        }

        public static string MsgFieldIsInvalidDateFormat
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("MsgFieldIsInvalidDateFormat");
            }
        }

        /// <summary>
        /// This template is also raw; the caller fills {0} with the field name.
        /// </summary>
        public static string MsgFieldIsInvalidDateRange
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("MsgFieldIsInvalidDateRange");
            }
        }

        public static string Msg_InvalidData
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("Msg_InvalidData");
            }
        }

        public static string Msg_FillInPatientData
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("Msg_FillInPatientData");
            }
        }

        public static string Msg_UnsavedData
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("Msg_UnsavedData");
            }
        }

        public static string Msg_SaveNotification
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("Msg_SaveNotification");
            }
        }

        public static string Msg_SaveOK
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("Msg_SaveOK");
            }
        }

        /// <summary>
        /// If a key here were missing from the active provider, GetLocalizedString would return an
        /// empty string, so the message would silently show blank.
        /// </summary>
        public static string Msg_ParentCoNotSet
        {
            get
            {
                return Instance._stringProvider.GetLocalizedString("Msg_ParentCoNotSet");
            }
        }

    }
}
