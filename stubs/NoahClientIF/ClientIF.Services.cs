// Stands in for Noah's Privevex.Noah.ClientIF assembly (continued): the members and types the business
// API (Privevex.Noah) uses for the HIPAA log, mobile apps and services, remote host names, console
// actions and messages to the clients, and the engine commands of its software update and remote log.
using System;
using NoahSystemCS_SharedLib;

namespace Privevex.Noah.ClientIF
{
    public partial interface INoahClient
    {
        void HIPAALogEnable(bool Enable);
        void HIPAALogActivity(HIPAAActivityInf ActivityInf, string Notes, object ProprietaryData);
        /// <summary>
        /// The entries logged between the two times; ArchiveFile null reads the current log.
        /// </summary>
        HIPAALogRecord[] HIPAALogRetrieveRecs(DateTime StartDate, DateTime StopDate, string ArchiveFile);

        IMobileApp[] GetMobileApps();
        void MobileAppEditPatientsEnable(bool Enable);
        void RestartMobileServices(bool INet, bool Local);
        void SetMobileServicesRunningState(bool? INetStart, bool? LocalStart);
        void GetMobileServicesRunningState(out bool INetRunning, out bool LocalRunning);
        void PutServiceAppDataRequirements(int ModuleID, AppDataRequirements Requirements);

        bool IsHostNameAvailable(string HostName);
        void AddHostNameToRemoteHost(string HostName);
        void DeleteHostNameForRemoteHost(string HostName);
        INameManagement NameManagement { get; }

        void NoahConsoleActionRequest(NoahConsoleAction Action, NoahConsoleActionIcon Icon, string Text, int Timeout);
        void SendNotification(object Notification);
        void MsgToAllNoahClients(bool ExcludeRequester, string Msg);
        void RequestNoahClientsToDisconnect();
        int GetNumberOfConnectedNoahClients();
        PcClientInfo[] GetListOfConnectedPcClients();
        NoahDataWrapper DataAccessNoLogin(ref object Obj);

        /// <summary>
        /// A command of the Noah client's engine (update files, file transfer in chunks).
        /// </summary>
        object Noah4EngineCommand(Noah4EngineCommandEnum Cmd, object Data);
    }

    public abstract partial class NoahClientConnect
    {
        /// <summary>
        /// A business system of the app type announces itself before it connects; the Noah client
        /// calls it back through CallBack (patients by their information, login).
        /// </summary>
        public abstract bool PreInit(NoahAppType AppType, IBSCallBack CallBack);
        public abstract bool PreUninit(NoahAppType AppType);
    }

    public partial interface IBSCallBack
    {
        bool SetPatientIDByInfo(int[] PatientIDs, out int PatientID);
        bool GetPatientIDsByInfo(object PatientInfo, out int[] PatientID);
        bool Login(out int UserID);
    }

    /// <summary>
    /// What a HIPAA activity is: its kind (Action, Patient, User, System), the activity's name and
    /// code, and for action and patient activities the data type or the patient.
    /// </summary>
    public partial class HIPAAActivityInf
    {
        public string ActivityType { get; set; }
        public string Activity { get; set; }
        public int Code { get; set; }
        public short ActionTypeCode { get; set; }
        public int PatientID { get; set; }
        public string PatientFirstName { get; set; }
        public string PatientMiddleName { get; set; }
        public string PatientLastName { get; set; }
        public string PatientNo { get; set; }
    }

    /// <summary>
    /// One entry of the Noah client's HIPAA log.
    /// </summary>
    [Serializable]
    public class HIPAALogRecord
    {
        public DateTime Time { get; set; }
        public string NoahUser { get; set; }
        public string ComputerName { get; set; }
        public string NoahVersion { get; set; }
        public HIPAAActivityInf ActivityInf { get; set; }
        public string Notes { get; set; }
        public object ProprietaryData { get; set; }
    }

    /// <summary>
    /// An app's data requirements as the Noah client keeps them.
    /// </summary>
    public partial class AppDataRequirements
    {
        public string Version { get; set; }
        public int[] ReadDataTypeCodes { get; set; }
        public int[] WriteDataTypeCodes { get; set; }
        public int[] MessageDataTypeCodes { get; set; }
        public int[] MessageManufacturers { get; set; }
        public int[] MessageTypes { get; set; }
        public NCAppAccessLevel ReadPatientData { get; set; }
        public bool WritePatientData { get; set; }
        public bool MessagePatientData { get; set; }
    }

    public partial interface IMobileApp
    {
        int ModuleID { get; }
        string Version { get; }
        string Name { get; }
        int ManufacturerID { get; }
        MobileAppType MobileAppType { get; }
        AcceptState AcceptState { get; }
        AppDataRequirements ActiveRequirements { get; }
        AppDataRequirements PendingRequirements { get; }
    }

    [Serializable]
    public class MobileAppData : IMobileApp
    {
        public int ModuleID { get; set; }
        public string Version { get; set; }
        public string Name { get; set; }
        public int ManufacturerID { get; set; }
        public MobileAppType MobileAppType { get; set; }
        public AcceptState AcceptState { get; set; }
        public AppDataRequirements ActiveRequirements { get; set; }
        public AppDataRequirements PendingRequirements { get; set; }
    }

    [Serializable]
    public class Provision2Data : IProvision2
    {
        public string Salt { get; set; }
        public string Address { get; set; }
        public int PortNo { get; set; }
        public string AccessCode { get; set; }
        public DateTime Expiration { get; set; }
        public string AppName { get; set; }
        public NCAppAccessLevel AccessLevel { get; set; }
    }

    /// <summary>
    /// A PC client connected to the Noah system.
    /// </summary>
    [Serializable]
    public class PcClientInfo
    {
        public string ComputerName { get; set; }
        public string IpAddress { get; set; }
        public int ProcessId { get; set; }
        public int PatientId { get; set; }
    }

    /// <summary>
    /// A message from another client (MsgToAllNoahClients).
    /// </summary>
    [Serializable]
    public class NCMessageEventArgs : NCEventArgs
    {
        public NCMessageEventArgs(string Message, int SenderInstanceID)
            : base(NCEventType.MessageToClients)
        {
            this.Message = Message;
            this.SenderInstanceID = SenderInstanceID;
        }
        public string Message { get; set; }
        public int SenderInstanceID { get; set; }
    }
}
