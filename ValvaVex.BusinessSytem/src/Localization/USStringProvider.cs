/*
 * Builds the table of US English display texts held in the _labels field inherited from
 * LocalizedStringProvider. The constructor creates a new Dictionary, stores it in _labels and then
 * adds each label key with its text, so every instance fills its own table. Some entries are
 * composite format strings whose numbered placeholders need matching arguments when the text is
 * formatted. The rest are plain captions, button texts and messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValvaVex.BusinessSytem.Localization
{
    /// <summary>
    /// Adds no members besides its constructor, so everything other than the filling of _labels
    /// comes from LocalizedStringProvider.
    /// </summary>
    public class USStringProvider :LocalizedStringProvider
    {
        /// <summary>
        /// Dictionary.Add throws ArgumentException when a key is already present, so every key
        /// below must stay unique or construction fails partway, leaving the table half-filled.
        /// </summary>
        public USStringProvider()
        {
            // Assigned before any Add call, otherwise the first Add would hit a null field. The
            // default string comparer is ordinal and case-sensitive, so a lookup must spell a key
            // exactly as written here, including its capitals.
            _labels = new Dictionary<string, string>();

            //Generic Message Box Messages
            _labels.Add("GenericMessageBoxCaption", "ValvaVex Sync 4 - Message");
            _labels.Add("OfflineModeWarning", "You are entering the ValvaVex Sync 4 in offline mode and any updates or actions taken while this is running will not be saved. Please record the data you are entering and re-enter the information properly when connectivity to the Ixdavia Network has been restored.");
            _labels.Add("ErrorSettingLocale", "Error setting specific locale, defaulting to US-en");
            // The single placeholder {0} comes after the line break, so the supplied detail shows
            // on its own second line.
            _labels.Add("GenericErrorMsgFormat", "Something went wrong. Please contact support.\n{0}");
            _labels.Add("UniqueInstanceAllowed", "Only one instance of ValvaVex Sync 4 application is allowed. Please try again or make sure there is no other session running BRIVAVIK4 on the same computer.");
            _labels.Add("ValvaVexSyncNotRunningNonAdmin", "ValvaVex Sync Service is not running. Please log off and restart your computer. If this message continues to appear please contact Ixdavia Support as leaving this problem unresolved can lead to data loss.");
            _labels.Add("ValvaVexSyncNotRunningAdmin", "ValvaVex Sync Service is not running. Please select \"Yes\" when prompted by the \"User Account Control\" in order to start the service, otherwise leaving this problem unresolved can lead to data loss.");
            // {0} is the first word of the message, so the argument is the name of whatever is
            // reported as not running, for example an argument "Sync" gives "Sync is not running."
            // followed by the restart advice on a new line.
            _labels.Add("ServiceNotRunningFormat", "{0} is not running.\nPlease restart your computer. If this message continues to appear please contact Ixdavia Support as leaving this problem unresolved can lead to data loss.");

            _labels.Add("ZipCodeLabel", "Zip/Postal Code");
            _labels.Add("DobLabel", "Date of Birth");
            _labels.Add("Address1Label", "Street 1");
            _labels.Add("Address2Label", "Street 2");
            _labels.Add("EmailAddressLabel", "Email Address");
            _labels.Add("PhysicianLabel", "Primary Physician");
            _labels.Add("ReferralLabel", "Referring Physician");
            _labels.Add("StateLabel", "State/Province");
            _labels.Add("CityLabel", "City");
            // This text is the same as the LicenseInfoHeader entry below; they are separate keys,
            // so editing one leaves the other unchanged.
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

            //Patient Form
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
            // The license text is assembled one line at a time, each ending in \r\n, so the
            // finished string also ends with a line break.
            string licenseInfo = "";
            // {0} and {1} share one line separated by a space; with arguments "A" and "B" this
            // line reads "User: A B".
            licenseInfo += "User: {0} {1}\r\n";
            licenseInfo += "Company: {2}\r\n";
            licenseInfo += "Days Left: {3}\r\n";
            licenseInfo += "License Type: {4}\r\n";
            // {5} is the highest placeholder, so formatting this text needs at least six
            // arguments; with fewer, string.Format throws FormatException.
            licenseInfo += "Serial No.: {5}\r\n";

            // Stored only after all five lines are appended, so the entry holds the complete
            // multi-line text.
            _labels.Add("NoahLicenseInfoFormat", licenseInfo);
            _labels.Add("PatientInfoHeader", "Patient Information");


            //Web Status Labels
            _labels.Add("DataSubmitting", "Data is being submitted");
            
            //Proxy Credentials Form
            _labels.Add("ProxyCredentialsLabel", "Your connection needs proxy authentication");
            _labels.Add("EnterCredentialsLabel", "Please enter your credentials");
            _labels.Add("UserLabel", "User");
            _labels.Add("PwdLabel", "Password");

            //Web Update Notification Form
            _labels.Add("WebUpdate_NewVersion_Line1", "There is a new version of ValvaVex Sync available for download.");
            _labels.Add("WebUpdate_NewVersion_Line2", "The update contains stability improvements for ValvaVex Sync.");
            _labels.Add("WebUpdate_NewVersion_Line3", "* ValvaVex Sync will close if you choose to Update Now. *");
            _labels.Add("WebUpdate_NewVersion_Line4", "You can re-open the current patient from Ixdavia once installation is finished.");
            _labels.Add("WebUpdate_AdminRequired", "You need to be an administrator to install the update.");
            _labels.Add("WebUpdate_RunNowBtn", "Update Now");
            // The 24 hours here is only wording; changing this string does not change any reminder
            // timing.
            _labels.Add("WebUpdate_RemindMeAgainBtn", "Remind me again in 24 hours");
            _labels.Add("WebUpdate_ContactUsBtn", "Need Help? - Contact Us");

            _labels.Add("Msg_MoreRecentInformation", "More recent information for this patient is pending to be uploaded. BRIVAVIK will use that instead.");
            // Takes two arguments: {0} sits inside the parentheses and {1} follows the text on the
            // second line after \n.
            _labels.Add("Msg_ErrorClosingBRIVAVIK_Format", "An error has ocurred closing EVDERIA (Error referenec: {0}), please check Log file.\n CreateXmlFromDB - {1}.");
            // The 30 seconds is fixed wording in the message and is not read from any setting.
            _labels.Add("Msg_DataNotSubmited", "Data was not submitted in 30 seconds. Poor connectivity conditions may be the cause. The Sync Service will keep trying to post the data in the background.");
            
            //Module not Installed Message
            _labels.Add("Msg_ModuleNotAvailable", "The Module that created this action is not installed\ndo you want to open it with another module?");
            _labels.Add("Msg_ModuleNoOtherAvailable", "The Module that created this action is not installed and there is no other compatible module to open it.");
            _labels.Add("Msg_CantLaunchModule", "Unable to launch the module. The module is already running.");
            _labels.Add("Msg_CantLaunchModuleGeneric", "Unable to launch the module.");
            _labels.Add("Msg_ModulesStillRunning", "There are modules still running. Please save and close all open modules before exiting ValvaVex Sync 4.");
            _labels.Add("Msg_ModulesStillRunning_Save", "There are modules still running. Please close all open modules before saving.");
            
            //SCL validation
            _labels.Add("Msg_SclInvalid","SCL seems to be invalid.");

            //Field Validation
            _labels.Add("MsgFieldIsRequiredFormat", "{0} is required.");
            // The xx/xx/xxxx pattern is literal text shown to the user, not a format specifier.
            _labels.Add("MsgFieldIsInvalidDateFormat", "{0} value is not a valid date (xx/xx/xxxx).");
            _labels.Add("MsgFieldIsInvalidDateRange", "{0} is out of the valid range.");
            
            //Services status
            _labels.Add("SvcNoahAnyServiceNotRunning", "Either Noah Client or Noah Server Service is not running.\nPlease restart your computer. If this message continues to appear please contact Ixdavia Support as leaving this problem unresolved can lead to data loss.");

            //Save/Export
            _labels.Add("Msg_ExportCompleted", "Export Completed.");
            _labels.Add("Msg_ExportError", "There was an error exporting patient data.");
            _labels.Add("Msg_InvalidData", "Data is not valid. Please review fields in red.");
            _labels.Add("Msg_FillInPatientData", "Please fill in required patient data.");
            _labels.Add("Msg_UnsavedData", "There is unsaved data. Click Yes to close the application and discard it. Otherwise, click No and save it before closing again.");
            _labels.Add("Msg_SaveNotification", "Saving now will prepare a file for upload when you are next connected to Ixdavia and end this patient session. Click OK to proceed and start a new patient session, or click Cancel to continue working with the current patient.");
            _labels.Add("Msg_SaveOK", "Patient saved.");
            _labels.Add("Msg_ParentCoNotSet", "Warning: Parent Co ID not set.");


            // Callers must use this key exactly as written for the lookup to match.
            _labels.Add("SelectOutpuPathLabel","Select output path");
            _labels.Add("OfflineDataLabel", "Offline Data");
            // The only key here named after its own text, with no Label or Msg prefix.
            _labels.Add("Save", "Save");
        }
    }
}
