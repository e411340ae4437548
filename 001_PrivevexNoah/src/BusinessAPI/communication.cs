using System;
using System.Collections.Generic;
using Privevex.Noah.ClientIF;
using Microsoft.Win32;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// Delegate of communication.NewNoahClientEvent
    /// </summary>
    internal delegate void NoahClientToBSEventHandler(object source, BusinessAPIEventArg e);

    internal partial class communication : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// This static lock is shared by every instance, so access to the client is serialised
        /// across all connections in the process.
        /// </summary>
        internal static Object NoahClientAccessLocker = new Object();
        /// <summary>
        /// Backing connection for the _noahClient property; access to it should go through that
        /// property.
        /// </summary>
        public INoahClient _noahClient2;
        NoahClientConnect _connection;
        public int _noahClientInstanceId;
        IPatient _patient;
        ISettings _settings;
        /// <summary>
        /// These caches hold the server's reference lists, filled by the Get methods and the
        /// settings initialisation.
        /// </summary>
        public List<IActionCategory> _actionCategories;
        public List<IActionConverter> _actionConverters;
        public List<IDataType> _dataTypes;
        public List<IManufacture> _manufacturers;
        public List<IModuleAlias> _moduleAliases;
        public List<IModuleCategory> _moduleCategories;
        public List<IModule> _modules;
        public List<IProtocol> _protocols;
        public List<IUnBoundAction> _unBoundActions;
        IBSCallBack _callBack;
        /// <summary>
        /// It is volatile, because it is read on remoting callback threads while other threads set
        /// it.
        /// </summary>
        volatile bool _IgnoreEvents;

        /// <summary>
        /// Server events are relayed to business-layer subscribers through this event.
        /// </summary>
        internal event NoahClientToBSEventHandler NewNoahClientEvent;

        public INoahClient _noahClient
        {
            get
            {
                return default(INoahClient);
            }
            set
            { }
        }

        public communication(NoahAppType AppType)
        { }

        public communication(bool initClientHierarchy, NoahAppType AppType)
        { }

        /// <summary>
        /// ServerTCPPort is nullable, so leaving it out lets the connection choose its own port.
        /// </summary>
        public communication(bool initClientHierarchy, string ServerName, int? ServerTCPPort, NoahAppType AppType
                             , IBSCallBack callBack, string BPIToken, string IdPServerName, int IdPPortNo)
        { }

        public void ExerciseRemoting()
        { }

        public List<IRunningModuleDescr> RunningModules
        {
            get
            {
                return default(List<IRunningModuleDescr>);
            }
        }
        private void InitializeClientHierarchy()
        { }

        internal void GetManufactures()
        { }

        internal void GetActionConverters()
        { }

        internal void GetActionCategories()
        { }

        internal void GetModuleCategories()
        { }

        internal void GetModuleAliases()
        { }

        internal void GetUnboundActions()
        { }

        private void InitializeSettingsCollections()
        { }

        public void RefreashModuleList()
        { }

        /// <summary>
        /// Overridden because the class derives from MarshalByRefObject, whose remoting lifetime
        /// lease would otherwise let the proxy expire.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return default(object);
        }

        private void SetUpRemoting(string ServerName, int? ServerTCPPort, NoahAppType AppType,
                                   string BPIToken, string IdPServerName, int IdPPortNo)
        { }

        /// <summary>
        /// Tears down what SetUpRemoting set up.
        /// </summary>
        private void CloseRemoting()
        { }

        /// <summary>
        /// This is the entry point for server events; OnNewNoahClientEvent passes them on to
        /// NewNoahClientEvent.
        /// </summary>
        public void NoahClientEventHandler(INCEventArgs args)
        { }


        private void OnNewNoahClientEvent(BusinessAPIEventArg arg)
        { }

        public void Dispose()
        { }
    }

    /// <summary>
    /// The settings the business API gives before connecting, and the Noah client calls it makes
    /// through this connection.
    /// </summary>
    internal partial class communication
    {
        internal static string LocationSelection;
        internal static int LocationTCPPort = 8200;
        internal static NoahAppType AppType;
        internal static string InitialBPIToken;
        internal static string InitialBPIIdpLocation;
        internal static int InitialBPIIdPPort;
        internal static object ModuleInitialCallContext;
        internal static bool MobileAppEditPatientsEnable;
        internal static bool HIPAALogEnable;
        internal static bool EditOldActionsAllowed;
        internal static bool FastViewsEnabled;

        internal static bool MobileAppEditPatientsEnabled
        {
            get { return MobileAppEditPatientsEnable; }
        }

        internal bool WaveSpecificsAreFlagSet;
        internal bool RequestToDisconnectFromNoah;

        public communication()
            : this(AppType)
        { }

        internal int InstanceID
        {
            get { return _noahClientInstanceId; }
        }

        // The members below are calls to the Noah client; the issues of the jobs N1-N7 finish them.
        internal bool Initialize(IBSCallBack callBack)
        {
            return false;
        }

        internal bool StaticCommands(out IStaticCmds cmds)
        {
            cmds = null;
            return false;
        }

        internal Actions AddNoahObject(object obj, object context)
        {
            return null;
        }

        internal bool SetNoahObject(object obj, object context)
        {
            return false;
        }

        internal void RemoveNoahObject(object obj, object context)
        { }

        internal void RestoreNoahObject(object obj, object context)
        { }

        internal void PurgeNoahObject(object obj, object context)
        { }

        internal IUser GetUser(NCUserOption option)
        {
            return null;
        }

        internal NCUsers GetUsers()
        {
            return null;
        }

        internal void LogOff(NCUserLogOff logOff)
        { }

        internal void GetPreference(int dwID, out object preference, object context)
        {
            preference = null;
        }

        internal void SetPreference(int dwID, object preference, bool allowUpdate)
        { }

        internal int GetNumberOfConnectedNoahClients()
        {
            return 0;
        }

        internal IEnumerable<ConnectedPcClientInfo> GetListOfConnectedPcClients()
        {
            return null;
        }

        internal void SendNotification(object notification)
        { }

        internal NoahDataWrapper DataAccessNoLogin(ref object obj)
        {
            return null;
        }

        internal void NoahConsoleActionRequest(NoahConsoleAction action, NoahConsoleActionIcon icon, string text, int timeout)
        { }

        internal byte[] ConvertPublicData(short dataTypeCode, short fromFormat, short toFormat, byte[] publicData)
        {
            return null;
        }

        internal Privevex.Noah.ClientIF.NoahProperties GetNoahProperties()
        {
            return null;
        }

        internal bool LockPatientIDForDelete(int patientID, out int lockedByUserID)
        {
            lockedByUserID = 0;
            return false;
        }

        internal PatientLockFail[] LockPatientIDsForDelete(int[] patientIDs)
        {
            return new PatientLockFail[0];
        }

        internal bool UnlockPatientID(int patientID)
        {
            return false;
        }

        internal int[] UnlockPatientIDs(int[] patientIDs)
        {
            return new int[0];
        }

        internal IList<IPatient> GetPatients()
        {
            return new List<IPatient>();
        }

        internal void RequestNoahClientsToDisconnect()
        { }

        internal void MsgToAllNoahClients(bool excludeRequester, string msg)
        { }

        internal bool IsHostNameAvailable(string hostName)
        {
            return false;
        }

        internal void AddHostNameToRemoteHost(string hostName)
        { }

        internal void DeleteHostNameForRemoteHost(string hostName)
        { }

        internal INameManagement NameManagement
        {
            get { return null; }
        }

        internal void ChangeEmail(string email)
        { }

        internal void RestartMobileServices(bool iNet, bool local)
        { }

        internal void SetMobileServicesRunningState(bool? iNetStart, bool? localStart)
        { }

        internal void GetMobileServicesRunningState(out bool iNetRunning, out bool localRunning)
        {
            iNetRunning = false;
            localRunning = false;
        }

        internal void PutServiceAppDataRequirements(int moduleID, AppDataRequirements appDataRequirements)
        { }
    }
}
