// Stands in for Noah's Privevex.Noah.ClientIF assembly: the interfaces and types through which the
// business API (Privevex.Noah) talks to the Noah client service over .NET remoting. Only the types
// and members Privevex.Noah uses are here; the objects passed across are [Serializable].
using System;

namespace Privevex.Noah.ClientIF
{
    /// <summary>
    /// One module's connection to the Noah client, handed out by NoahClientConnect.Connect.
    /// </summary>
    public partial interface INoahClient
    {
        int InstanceID { get; }
        void Initialize(INCEventSink EventSink);
        IStaticCmds StaticCommands { get; }
        ISettings Settings { get; }
        System.Collections.Generic.IList<IManufacture> GetManufacturers();
        System.Collections.Generic.IList<IActionConverter> GetActionConverters();
        System.Collections.Generic.IList<IActionCategory> GetActionCategories();
        System.Collections.Generic.IList<IModuleCategory> GetModuleCategories();
        System.Collections.Generic.IList<IModuleAlias> GetModuleAliases();
        System.Collections.Generic.IList<IUnBoundAction> GetUnboundActions();
        void Disconnect();
    }

    /// <summary>
    /// The object the Noah client service publishes at tcp://host:port/NoahClient; each module connects
    /// through it.
    /// </summary>
    public abstract partial class NoahClientConnect : MarshalByRefObject
    {
        public const string URI = "NoahClient";
        public abstract INoahClient Connect(long AppType);
    }

    /// <summary>
    /// The module's side of the events: the Noah client calls it back through a remoting proxy.
    /// </summary>
    public interface INCEventSink
    {
        void NoahClientEventHandler(INCEventArgs args);
    }

    /// <summary>
    /// A Noah client event with the data it carries.
    /// </summary>
    [Serializable]
    public class NCEventArgs : INCEventArgs
    {
        public NCEventArgs(NCEventType EventType)
        {
            this.EventType = EventType;
        }
        public NCEventType EventType { get; set; }
        public int PatientID { get; set; }
        public int SessionID { get; set; }
        public IDashboardAlert DashboardAlert { get; set; }
    }

    /// <summary>
    /// A Noah client object with its named fields.
    /// </summary>
    public interface IObject
    {
        System.Collections.Generic.IDictionary<string, object> Fields { get; }
    }

    /// <summary>
    /// A data type as the Noah client stores it in an object's fields.
    /// </summary>
    [Serializable]
    public partial struct DataType
    {
        public short Code;
        public short Format;
        public short FormatExt;
    }

    /// <summary>
    /// The Noah client's commands that need no login.
    /// </summary>
    public partial interface IStaticCmds
    {
        bool GetCurrentUserID(out object UserID);
        string NoahConsoleWebstationURL();
        int GetInstanceID();
        string ServerNameFromWSUrl { get; }
        void GetManufacturerSetupKeys(int ManufacturerID, out object[] Keys);
        void GetManufacturerSetupKeysEx(int ManufacturerID, string[] Keys, out IManufacturerSetup[] Results);
        void DelManufacturerSetup(int ManufacturerID, string Key);
        void PutManufacturerSetupEx(IManufacturerSetup[] Data);
        void PutAppAccessRight(int ModuleID, string AppPermissions);
        void GetAppAccessRight(int ModuleID, out string AppPermissions);
        void DelAppAccessRight(int ModuleID, string AppPermissions);
        void PutAppPermissions(string AppPermissions);
        void GetAppPermissions(out string AppPermissions);
        void DelAppPermissions(string AppPermissions);
        void PutAcceptState(int InstanceID, AcceptState State);
        void GetMobileCnf(out IMobileCnf Cnf);
        void PutMobileCnf(IMobileCnf Cnf);
        void SaveInstanceAppAccess(ref int InstanceID);
        void ProvisionCreate(out IProvision2 Provision);
        void GetPatientDataOk(Guid PatientGUID, out object PatientData);
        void GetDashboardAlerts(out object Alerts, IDashboardAlertSearchOptions SearchOptions);
        void AddDashboardAlert(IDashboardAlert Alert);
        void UpdateDashboardAlert(IDashboardAlert Alert);
        void ArchiveDashboardAlert(Guid AlertGUID);
        void GetActionIDsFromDashboardGroup(Guid Group, out object ActionIDs);
        string GetUserEmailOfOkUser(Guid UserAccountID);
        void GetLicenseInfo(out LicenseInfo LicenseInfo);
    }

    public interface IPatient { }

    public interface ISession
    {
        DateTime CreateDate { get; }
        bool IsRemoved { get; }
        System.Collections.Generic.IList<IAction> OnEventActions { get; }
    }

    public interface IAction
    {
        bool CanModify { get; }
        DateTime CreateDate { get; }
        IDataType DataType { get; }
        short DeviceType { get; }
        bool Hidden { get; }
        DateTime LastModifiedDate { get; }
        int Module { get; }
        string UserInitials { get; }
        int ModuleID { get; }
        string ActionGUID { get; }
        string ActionGroupGUID { get; }
        string UserGUID { get; }
        IFastView FastView { get; }
        Exception ValidationException { get; }
        void ValidateData(ActionValidationType ValidationType);
        void ReceiveEvent(object Sender, NCEventType EventType);
        void SendEvent(object Sender, NCEventType EventType);
    }

    public interface IUnBoundAction
    {
        string ActionGUID { get; }
        string ActionGroupGUID { get; }
        string UserGUID { get; }
    }

    public interface INCEventArgs
    {
        NCEventType EventType { get; }
    }

    public interface IAppPermission
    {
        int ID { get; }
        string Text { get; }
    }

    public interface ISettings
    {
        System.Collections.Generic.IList<IDataType> DataTypes { get; }
        System.Collections.Generic.IList<IProtocol> Protocols { get; }
    }

    public interface IRunningModuleDescr
    {
        int ModuleID { get; }
        int RunningModuleID { get; }
    }

    public interface IModuleCategory
    {
        short Code { get; set; }
        string Name { get; set; }
        Cardinality Cardinality { get; set; }
        string CzechName { get; }
        void AddModuleCategory();
    }

    public interface IModuleAlias
    {
        long ModuleID { get; }
        long CanReplaceModuleID { get; }
    }

    public interface IModule
    {
        int[] moduleAccessList { get; }
        short moduleCategory { get; }
        string filename { get; }
        int manufacturerID { get; }
        string typeName { get; }
        short moduleCode { get; }
        string helpPath { get; }
        string imcServer { get; }
        DateTime installedDate { get; }
        string logoDLLPath { get; }
        int moduleID { get; }
        int manufacturerModuleID { get; }
        string moduleName { get; }
        string printHandler { get; }
        bool show { get; }
        int noahVersion { get; }
        string moduleVersion { get; }
        IDataDescr[] moduleCanMake { get; }
        IDataDescr[] moduleCanShow { get; }
    }

    public interface IMobileCnf
    {
        int ID { get; set; }
        bool Enabled { get; set; }
        bool Internet { get; set; }
        string InetAppName { get; set; }
        string InetAppPassword { get; set; }
        bool LAN { get; set; }
        string LANAppName { get; set; }
        string LANAppPassword { get; set; }
        bool LANPortSpecified { get; set; }
        int LANPort { get; set; }
        string SuiteAppName { get; set; }
        NCAppAccessLevel RequireAccept { get; set; }
        bool RequireConfirmAction { get; set; }
        int ConfirmExpitation { get; set; }
        int ConfirmCodeTimeout { get; set; }
        bool SendEmailForAction { get; set; }
        string EmailforConfAction { get; set; }
        string EmailContentForAction { get; set; }
        string PhoneForSMS { get; set; }
        string SMSContentForAction { get; set; }
        bool RequireDataProcAgr { get; set; }
    }

    public interface IManufacturerSetup
    {
        int ManufacturerID { get; }
        string Key { get; }
        NCDataType DataType();
        bool LanguageDependent { get; }
        int LanguageID { get; }
        object Data();
    }

    public interface IManufacture
    {
        short Code { get; }
        string Name { get; }
    }
    public interface IFastView
    {
        string Contents { get; set; }
        byte[] PrivateContents { get; }
        byte[] PublicContents { get; }
    }
    public interface IDataType { }

    public interface IDataProcessingAgreement
    {
        int ManufacturerID { get; set; }
        string ManufacturerName { get; set; }
        string Agreement { get; set; }
        bool Accepted { get; set; }
    }

    public interface IAcceptDataProcessingAgreement
    {
        int ManufacturerID { get; set; }
        bool Accepted { get; set; }
    }

    public interface IActionCategory
    {
        short Code { get; }
        string Description { get; }
        short Ear { get; }
        string IconPath { get; }
        string Name { get; }
    }
    public interface IActionConverter
    {
        string CLSID { get; }
        short DataType { get; }
        short FromDataFmt { get; }
        short ToDataFmt { get; }
        bool ValidateFlag { get; }
    }

    public interface IUser
    {
        int ID { get; }
        string UserGUID { get; }
        string Initials { get; }
        string Name { get; }
        string LoginName { get; }
        byte[] Setup { get; }
    }

    public interface IProtocol { }
    public interface IManufacModulIds { }
    public interface IFileTransferProgress { }
    public interface IDataDescr
    {
        short Code { get; }
        short Format { get; }
        short FormatExt { get; }
    }
    public partial interface IBSCallBack { }

    public interface IProvision2
    {
        string Salt { get; }
        string Address { get; }
        int PortNo { get; }
        string AccessCode { get; }
        DateTime Expiration { get; }
        string AppName { get; }
        NCAppAccessLevel AccessLevel { get; }
    }

    public interface IDashboardAlertSearchOptions
    {
        bool Archived { get; }
        DateTime DateStart { get; }
        DateTime DateEnd { get; }
    }

    public interface IDashboardAlert
    {
        Guid GUID { get; }
        long AlertSerialNumber { get; }
        Priority Priority { get; }
        DateTime AddedTimestamp { get; }
        DateTime LastUpdateTimestamp { get; }
        string UserDescription { get; }
        string SystemDescription { get; }
        string ItemGroup { get; }
        Guid[] ItemGUIDs { get; }
        AlertAssignee[] Assignees { get; }
        AlertObsoletedState ObsoletedStatus { get; }
        string AdditionalInformation { get; }
        int CompletionStatus { get; }
        string SystemRequestedAction { get; }
        string SystemRequestedActionParameters { get; }
        string ExternalAlertId { get; set; }
        string GPSLocation { get; set; }
        Guid _itemGroupOwner { get; }
    }

    public partial interface IMobileApp { }

    public enum NCDataType { }
    public enum Cardinality { SINGEL, MULTIPLE }
    /// <summary>
    /// Numbered as the business API's AppAccessLevel names them, which it casts to and from by number.
    /// </summary>
    public enum NCAppAccessLevel { APP_ACCESS_REMOTE = 3, APP_ACCESS_LAN, APP_ACCESS_SUITE }
    public enum FastViewDataFormat { }
    /// <summary>
    /// The Noah client's event types: besides FieldContentChanged and MessageToClients (a message
    /// MsgToAllNoahClients sends to the other clients), the events of the business API under the same names.
    /// </summary>
    public enum NCEventType
    {
        FieldContentChanged, CloseModule, CloseModuleDecline, CloseModuleAccept, ModuleConnected, MustDisconnect,
        ModuleDisconnected, ActionAdded, ActionsAdded, ActionUpdated, ActionRemoved, ActionRestored, ActionPurged,
        SessionAdded, SessionPurged, UserChanged, UserSetupChanged, UserSetupUpdated, UserSetupDeleted, UserUpdated,
        PatientChanged, HIPAALogChanged, LanguageChanged, RegionChanged, SessionFilterChanged, ModuleFilterChanged,
        ModuleAdded, ModuleRemoved, ModuleUpdated, ActionConverterAdded, ActionConverterRemoved, UnBoundActionRemoved,
        UnBoundActionRestored, UnBoundActionPurged, UnBoundActionAdded, UnBoundActionUpdated, ActionActivated,
        ServerConnectionLostReconnecting, ServerReconnected, StorageUpdated, StoragePurged, ActionCategoriesUpdated,
        EnableEtona, EtonaEnabled, EtonaDisabled, ActionRefsDeleted, ActionRefsUpdated, StateReetsablished, GPDPEvent,
        PatientSetupUpdated, PatientSetupDeleted, ResumeSuspendStartRecover, ResumeSuspendEndRecover, PatientUpdated,
        MobileAppAdded, MobileAppRemoved, MobileInternetEnabled, MobileInternetDisabled, MobileLANEnabled,
        MobileLANDisabled, GlobalClientSettingsChanged, ServerConnectionLost, PatientDeleted, MobileAppUpdated,
        AlertAdded, AlertUpdated, AlertArchived, MessageToClients
    }
    public enum NoahAppType
    {
        BusinessSystem, IntegratedDE, WebClient, MedicalDocumentSystem, IntegratedAdministrator,
        IntegratedDMS, IntegratedILS, IntegratedPDE
    }
    public enum SwitchPatientRes
    {
        patientSwitchOk, patientSwitchModuleRefuseSwitch, patientSwitchModuleTooManyModulesRunning,
        patientSwitchLockedByAnotherUser, patientSwitchInProgress, patientSwitchModulesNotAllowedToSwitchPatient
    }
    public enum NoahConsoleAction
    {
        consoleActionShowBaloonTip, consoleActionActivateHIPAALogPlugin, consoleActionActivateBackupPlugin,
        consoleActionActivateInformationPlugin, consoleActionActivateUserAdministrationPlugin,
        consoleActionActivateLogUtilityPlugin, consoleActionActivateNetworkToolConfigPlugin,
        consoleActionActivatePatientNumberingPlugin
    }
    public enum NoahConsoleActionIcon { consoleActionIconNone, consoleActionIconInfo, consoleActionIconWarning, consoleActionIconError }
    public enum Priority { PriorityNormal, PriorityHight, PriorityLow }
    public enum AlertObsoletedState { }
    public enum MobileAppType { }
    public enum ActionValidationType { Full }

    /// <summary>
    /// The event types of action events, as the business API's action collections name them.
    /// </summary>
    public static class NCActionEventType
    {
        public const string ACTION_ADDED = "AddAction";
        public const string ACTION_REMOVED = "DeleteAction";
        public const string ACTION_RESTORED = "RestoreAction";
        public const string ACTION_PURGED = "PurgeAction";
        public const string ACTION_UPDATED = "UpdateAction";
    }

    [Serializable]
    public partial class PatientData { }

    [Serializable]
    public class AcceptState
    {
        public AcceptState(int InstanceID, int ID, string Text, string HelpText, bool Mandatory, bool Selected,
                           int PedantryLevel, int TimeAllowed, DateTime TimeValid)
        {
            this.InstanceID = InstanceID;
            this.ID = ID;
            this.Text = Text;
            this.HelpText = HelpText;
            this.Mandatory = Mandatory;
            this.Selected = Selected;
            this.PedantryLevel = PedantryLevel;
            this.TimeAllowed = TimeAllowed;
            this.TimeValid = TimeValid;
        }
        public int InstanceID { get; set; }
        public int ID { get; set; }
        public string Text { get; set; }
        public string HelpText { get; set; }
        public bool Mandatory { get; set; }
        public bool Selected { get; set; }
        public int PedantryLevel { get; set; }
        public int TimeAllowed { get; set; }
        public DateTime TimeValid { get; set; }
    }

    [Serializable]
    public class DashboardAlert : IDashboardAlert
    {
        public DashboardAlert(Guid GUID, long AlertSerialNumber, Priority Priority, DateTime AddedTimestamp,
            DateTime LastUpdateTimestamp, string UserDescription, string SystemDescription, string ItemGroup,
            Guid[] ItemGUIDs, AlertAssignee[] Assignees, AlertObsoletedState ObsoletedStatus,
            string AdditionalInformation, int CompletionStatus, string SystemRequestedAction,
            string SystemRequestedActionParameters)
        {
            this.GUID = GUID;
            this.AlertSerialNumber = AlertSerialNumber;
            this.Priority = Priority;
            this.AddedTimestamp = AddedTimestamp;
            this.LastUpdateTimestamp = LastUpdateTimestamp;
            this.UserDescription = UserDescription;
            this.SystemDescription = SystemDescription;
            this.ItemGroup = ItemGroup;
            this.ItemGUIDs = ItemGUIDs;
            this.Assignees = Assignees;
            this.ObsoletedStatus = ObsoletedStatus;
            this.AdditionalInformation = AdditionalInformation;
            this.CompletionStatus = CompletionStatus;
            this.SystemRequestedAction = SystemRequestedAction;
            this.SystemRequestedActionParameters = SystemRequestedActionParameters;
        }
        public Guid GUID { get; set; }
        public long AlertSerialNumber { get; set; }
        public Priority Priority { get; set; }
        public DateTime AddedTimestamp { get; set; }
        public DateTime LastUpdateTimestamp { get; set; }
        public string UserDescription { get; set; }
        public string SystemDescription { get; set; }
        public string ItemGroup { get; set; }
        public Guid[] ItemGUIDs { get; set; }
        public AlertAssignee[] Assignees { get; set; }
        public AlertObsoletedState ObsoletedStatus { get; set; }
        public string AdditionalInformation { get; set; }
        public int CompletionStatus { get; set; }
        public string SystemRequestedAction { get; set; }
        public string SystemRequestedActionParameters { get; set; }
        public string ExternalAlertId { get; set; }
        public string GPSLocation { get; set; }
        public Guid _itemGroupOwner { get; set; }
    }

    [Serializable]
    public class DashboardAlertSearchOptions : IDashboardAlertSearchOptions
    {
        public DashboardAlertSearchOptions(bool Archived, DateTime DateStart, DateTime DateEnd)
        {
            this.Archived = Archived;
            this.DateStart = DateStart;
            this.DateEnd = DateEnd;
        }
        public bool Archived { get; set; }
        public DateTime DateStart { get; set; }
        public DateTime DateEnd { get; set; }
    }

    [Serializable]
    public class AlertAssignee
    {
        public AlertAssignee(int ID, string Type)
        {
            this.ID = ID;
            this.Type = Type;
        }
        public int ID { get; set; }
        public string Type { get; set; }
    }

    [Serializable]
    public class NCGeoLocation
    {
        public double Latitude { get; set; }
        public double Longtitude { get; set; }
        public DateTime GetTimeStamp { get; set; }
    }

    [Serializable]
    public partial class HIPAAActivityInf { }
    [Serializable]
    public partial class AppDataRequirements { }

    [Serializable]
    public partial class NoahProperties { }

    [Serializable]
    public class ANPermission : IAppPermission
    {
        public ANPermission(int ID, string Text, int[] AllowedAccessForApps, bool Selected)
        {
            this.ID = ID;
            this.Text = Text;
            this.AllowedAccessForApps = AllowedAccessForApps;
            this.Selected = Selected;
        }
        public int ID { get; set; }
        public string Text { get; set; }
        public int[] AllowedAccessForApps { get; set; }
        public bool Selected { get; set; }
    }

    [Serializable]
    public class BSEventContext
    {
        public BSEventContext(object Session, object Source, object Actions, string EventType)
        {
            this.Session = Session;
            this.Source = Source;
            this.Actions = Actions;
            this.EventType = EventType;
        }
        public object Session { get; set; }
        public object Source { get; set; }
        public object Actions { get; set; }
        public string EventType { get; set; }
    }

    [Serializable]
    public class ManufacturerSetupData : IManufacturerSetup
    {
        private NCDataType m_DataType;
        private object m_Data;
        public ManufacturerSetupData(int ManufacturerID, string Key, NCDataType DataType, bool LanguageDependent, int LanguageID, object Data)
        {
            this.ManufacturerID = ManufacturerID;
            this.Key = Key;
            m_DataType = DataType;
            this.LanguageDependent = LanguageDependent;
            this.LanguageID = LanguageID;
            m_Data = Data;
        }
        public int ManufacturerID { get; set; }
        public string Key { get; set; }
        public NCDataType DataType() { return m_DataType; }
        public bool LanguageDependent { get; set; }
        public int LanguageID { get; set; }
        public object Data() { return m_Data; }
    }

    [Serializable]
    public class MobileCnfData : IMobileCnf
    {
        public int ID { get; set; }
        public bool Enabled { get; set; }
        public bool Internet { get; set; }
        public string InetAppName { get; set; }
        public string InetAppPassword { get; set; }
        public bool LAN { get; set; }
        public string LANAppName { get; set; }
        public string LANAppPassword { get; set; }
        public bool LANPortSpecified { get; set; }
        public int LANPort { get; set; }
        public string SuiteAppName { get; set; }
        public NCAppAccessLevel RequireAccept { get; set; }
        public bool RequireConfirmAction { get; set; }
        public int ConfirmExpitation { get; set; }
        public int ConfirmCodeTimeout { get; set; }
        public bool SendEmailForAction { get; set; }
        public string EmailforConfAction { get; set; }
        public string EmailContentForAction { get; set; }
        public string PhoneForSMS { get; set; }
        public string SMSContentForAction { get; set; }
        public bool RequireDataProcAgr { get; set; }
    }

    [Serializable]
    public class DataProcessingAgreementData : IDataProcessingAgreement
    {
        public int ManufacturerID { get; set; }
        public string ManufacturerName { get; set; }
        public string Agreement { get; set; }
        public bool Accepted { get; set; }
    }

    [Serializable]
    public class AcceptDataProcessingAgreement : IAcceptDataProcessingAgreement
    {
        public int ManufacturerID { get; set; }
        public bool Accepted { get; set; }
    }

    [Serializable]
    public class BaseType
    {
        public string Value { get; set; }
    }

    [Serializable]
    public class NCLanguage
    {
        public int ID { get; set; }
        public string LangReg { get; set; }
        public string Language6393 { get; set; }
        public string LanguageGlobal { get; set; }
    }

    [Serializable]
    public class NCCustomer
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    [Serializable]
    public class NCCompanyLicense
    {
        public long ID { get; set; }
        public int Type { get; set; }
        public int Level { get; set; }
        public BaseType[] Versions { get; set; }
        public string PatientNumberFormat { get; set; }
        public int InstanceIDLevel { get; set; }
        public string Name { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string ProvinceCountry { get; set; }
        public string PeronalNumber1 { get; set; }
        public string PeronalNumber2 { get; set; }
        public string PeronalNumberXT { get; set; }
        public string Email { get; set; }
        public string Fax { get; set; }
        public string Region { get; set; }
        public NCLanguage Language { get; set; }
        public bool Released { get; set; }
        public NCCustomer Customer { get; set; }
    }

    [Serializable]
    public class LicenseInfo
    {
        public NCCompanyLicense CompanyLicense { get; set; }
    }

    public enum NCUserOption { eUserCurrent }

    /// <summary>
    /// The users the Noah client knows, with their login check.
    /// </summary>
    public interface NCUsers
    {
        bool Login(string LoginName, object Password, Guid TenantId, out int UserID);
    }

    /// <summary>
    /// The host names the Noah client keeps for remote access.
    /// </summary>
    public interface INameManagement
    {
        string[] GetHostNames();
    }

    /// <summary>
    /// A reply of the Noah client's data access: the type name of the object and its serialised bytes.
    /// </summary>
    [Serializable]
    public class NoahDataWrapper
    {
        public string ObjType { get; set; }
        public byte[] DataBytes { get; set; }
    }

    public enum NCUserLogOff { USERLOGOFF_OPEN_SESSION, USERLOGOFF_ALL_SESSIONS }
}
