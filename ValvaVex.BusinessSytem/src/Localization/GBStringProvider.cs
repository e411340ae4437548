/*
 * Builds the British English table of interface text, keyed by label name, that
 * LocalizedStringTable reads through the inherited GetLocalizedString. The constructor fills
 * _labels once with Dictionary.Add, so a key repeated here would make construction throw
 * ArgumentException. Keys are matched exactly and case-sensitively, so each key must match the
 * string used by the LocalizedStringTable property that reads it. Values containing {0}, {1} and
 * so on are composite format templates; the table returns them raw or through string.Format.
 * RefreshLocale picks this provider when the uppercased UI culture name contains "GB", unless its
 * later "US" or "ES" checks also match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValvaVex.BusinessSytem.Localization
{
    public class GBStringProvider : LocalizedStringProvider
    {
        public GBStringProvider()
        {
            // The base class leaves _labels null, and GetLocalizedString reads it without a check,
            // so it must be assigned before any Add and before any lookup.
            _labels = new Dictionary<string, string>();

            //CRITICAL MSGS
            _labels.Add("GenericMessageBoxCaption", "ValvaVex Sync 4 - Message");
            _labels.Add("OfflineModeWarning", "You are entering the ValvaVex Sync 4 in offline mode and any updates or actions taken while this is running will not be saved. Please record the data you are entering and re-enter the information properly when connectivity to the Ixdavia Network has been restored.");
            _labels.Add("ErrorSettingLocale", "Error setting specific locale, defaulting to US-en");
            // GetGenericErrorMessage fills {0}, and the \n puts the detail on its own line: the
            // error "Timeout" gives "Something went wrong. Please contact support." followed by
            // "Timeout" on the next line.
            _labels.Add("GenericErrorMsgFormat", "Something went wrong. Please contact support.\n{0}");
            _labels.Add("UniqueInstanceAllowed", "Only one instance of ValvaVex Sync 4 application is allowed. Please try again or make sure there is no other session running BRIVAVIK4 on the same computer.");
            _labels.Add("ValvaVexSyncNotRunningNonAdmin", "ValvaVex Sync Service is not running. Please log off and restart your computer. If this message continues to appear please contact Ixdavia Support as leaving this problem unresolved can lead to data loss.");
            // The escaped quotes put literal double quotes around Yes and User Account Control in
            // the displayed text.
            _labels.Add("ValvaVexSyncNotRunningAdmin", "ValvaVex Sync Service is not running. Please select \"Yes\" when prompted by the \"User Account Control\" in order to start the service, otherwise leaving this problem unresolved can lead to data loss.");
            // The ServiceNotRunning property returns this template unformatted, so the caller must
            // supply the service name for {0} with string.Format.
            _labels.Add("ServiceNotRunningFormat", "{0} is not running.\nPlease restart your computer. If this message continues to appear please contact Ixdavia Support as leaving this problem unresolved can lead to data loss.");
           
            //OTHER MSGS
            _labels.Add("ZipCodeLabel", "Postcode");
            _labels.Add("DobLabel", "Date of Birth");
            _labels.Add("Address1Label", "Address Line 1");
            _labels.Add("Address2Label", "Address Line 2");
            _labels.Add("EmailAddressLabel", "Email Address");
            _labels.Add("PhysicianLabel", "Primary Physician");
            _labels.Add("ReferralLabel", "Referring Physician");
            _labels.Add("StateLabel", "County");
            _labels.Add("CityLabel", "Town");

            // Both this key and LicenseInfoHeader hold the same text here, but each has its own
            // property in LocalizedStringTable, so they can differ per language.
            _labels.Add("LicenseLabel", "Noah License Information");
            _labels.Add("LicenseInfoHeader", "Noah License Information");
            _labels.Add("UpdateAvailableLabel", "Update Available!");
            _labels.Add("LastSessionLabel", "Last Session");
            _labels.Add("LastAudiogramLabel", "Latest Audiogram");
            _labels.Add("PatientSummaryLabel", "Patient Summary");
            _labels.Add("InstalledModulesLabel", "Installed Modules");
            _labels.Add("EditPatientLabel", "Display Patient Information");
            _labels.Add("AllSessionsLabel", "All Sessions");
            _labels.Add("CloseLabel", "Close");

            _labels.Add("FormPatientID", "Patient ID");
            _labels.Add("FormFirstName", "First Name");
            _labels.Add("FormLastName", "Last Name");
            _labels.Add("FormMiddleInitial", "Middle Initial");
            _labels.Add("FormGender", "Gender");
            _labels.Add("FormSecondaryInsurance", "Secondary Insurance");
            _labels.Add("FormHomePhone", "Home Phone");
            _labels.Add("FormWorkPhone", "Work Phone");
            _labels.Add("FormPrimaryInsurance", "Primary Insurance");
            _labels.Add("FormExportData", "Export Patient Data");
            _labels.Add("FormReference", "Reference");
            
            // The template is built line by line and uses indexes 0 to 5, so string.Format needs
            // at least six arguments or it throws FormatException. For example, the arguments "A",
            // "B", "C", 30, "T", "S1" give "User: A B", "Company: C", "Days Left: 30" and so on.
            // Every line ends in \r\n, so the result also ends with a line break.
            string licenseFormat = "";
            licenseFormat += "User: {0} {1}\r\n";
            licenseFormat += "Company: {2}\r\n";
            licenseFormat += "Days Left: {3}\r\n";
            licenseFormat += "License Type: {4}\r\n";
            licenseFormat += "Serial No.: {5}\r\n";
            _labels.Add("NoahLicenseInfoFormat", licenseFormat);
            _labels.Add("PatientInfoHeader", "Patient Information");
            _labels.Add("DataSubmitting", "Data is being submitted");
            _labels.Add("ProxyCredentialsLabel", "Your connection needs proxy authentication");
            _labels.Add("EnterCredentialsLabel", "Please enter your credentials");
            _labels.Add("UserLabel", "User");
            _labels.Add("PwdLabel", "Password");

            // The new version notice is stored as four separate keys, each read by its own
            // property, so the caller decides how the lines are laid out.
            _labels.Add("WebUpdate_NewVersion_Line1", "There is a new version of ValvaVex Sync available for download.");
            _labels.Add("WebUpdate_NewVersion_Line2", "The update contains stability improvements for ValvaVex Sync.");
            _labels.Add("WebUpdate_NewVersion_Line3", "* ValvaVex Sync will close if you choose to Update Now. *");
            _labels.Add("WebUpdate_NewVersion_Line4", "You can re-open the current patient from Ixdavia once installation is finished.");
            _labels.Add("WebUpdate_AdminRequired", "You need to be an administrator to install the update.");
            _labels.Add("WebUpdate_RunNowBtn", "Update Now");
            _labels.Add("WebUpdate_RemindMeAgainBtn", "Remind me again in 24 hours");
            _labels.Add("WebUpdate_ContactUsBtn", "Need Help? - Contact Us");
            _labels.Add("Msg_MoreRecentInformation", "More recent information for this patient is pending to be uploaded. BRIVAVIK will use that instead.");
            // This template has two placeholders: {0} is the error reference and {1} follows the
            // text "CreateXmlFromDB - ".
            _labels.Add("Msg_ErrorClosingBRIVAVIK_Format", "An error has ocurred closing EVDERIA (Error referenec: {0}), please check Log file.\n CreateXmlFromDB - {1}.");
            _labels.Add("Msg_DataNotSubmited", "Data was not submitted in 30 seconds. Poor connectivity conditions may be the cause. The Sync Service will keep trying to post the data in the background.");
            _labels.Add("Msg_ModuleNotAvailable", "The Module that created this action is not installed\ndo you want to open it with another module?");
            _labels.Add("Msg_ModuleNoOtherAvailable", "The Module that created this action is not installed and there is no other compatible module to open it.");
            _labels.Add("Msg_CantLaunchModule", "Unable to launch the module. The module is already running.");
            _labels.Add("Msg_CantLaunchModuleGeneric", "Unable to launch the module.");
            _labels.Add("Msg_ModulesStillRunning", "There are modules still running. Please save and close all open modules before exiting ValvaVex Sync 4.");
            _labels.Add("Msg_ModulesStillRunning_Save", "There are modules still running. Please close all open modules before saving.");
            _labels.Add("Msg_SclInvalid", "SCL seems to be invalid.");
            // In these three templates, {0} is filled with a field's display name. For example,
            // "Postcode" gives "Postcode is required.". The "(xx/xx/xxxx)" text is printed as
            // written, not replaced.
            _labels.Add("MsgFieldIsRequiredFormat", "{0} is required.");
            _labels.Add("MsgFieldIsInvalidDateFormat", "{0} value is not a valid date (xx/xx/xxxx).");
            _labels.Add("MsgFieldIsInvalidDateRange", "{0} is out of the valid range.");
            _labels.Add("Msg_InvalidData", "Data is not valid. Please review fields in red.");
            _labels.Add("Msg_FillInPatientData", "Please fill in required patient data.");
            _labels.Add("Msg_UnsavedData", "There is unsaved data. Click Yes to close the application and discard it. Otherwise, click No and save it before closing again.");
            _labels.Add("Msg_SaveNotification", "Saving now will prepare a file for upload when you are next connected to Ixdavia and end this patient session. Click OK to proceed and start a new patient session, or click Cancel to continue working with the current patient.");
            _labels.Add("Msg_SaveOK", "Patient saved.");
            _labels.Add("Msg_ParentCoNotSet", "Warning: Parent Co ID not set.");
            

            // The \n splits the message so that the advice to restart starts on a new line.
            _labels.Add("SvcNoahAnyServiceNotRunning", "Either Noah Client or Noah Server Service is not running.\nPlease restart your computer. If this message continues to appear please contact Ixdavia Support as leaving this problem unresolved can lead to data loss.");

            _labels.Add("Msg_ExportCompleted", "Export Completed.");
            _labels.Add("Msg_ExportError", "There was an error exporting patient data.");
            _labels.Add("SelectOutpuPathLabel", "Select output path");
            _labels.Add("OfflineDataLabel", "Offline Data");
            // The "Save" key is read by the LocalizedStringTable.Save property.
            _labels.Add("Save", "Save");
        }
    }
}
