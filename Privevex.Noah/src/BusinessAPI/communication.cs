/*
 * Connects one business-API instance to the Noah client over .NET Remoting TCP, forwards the
 * client's events to NewNoahClientEvent, and wraps the client's calls. The first read of
 * _noahClient connects lazily under the process-wide NoahClientAccessLocker through SetUpRemoting.
 * SetUpRemoting gets the client's entry object through GetNoahClientConnect, registers the
 * connection with NoahManager and sets the call context; CloseRemoting undoes these steps.
 * Initialize clears WaitForLicenceCheck, hands this object to the client as its event sink and
 * fills the cached lists. Static fields hold the location and options set before any connection,
 * and Dispose stops events and disconnects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using Privevex.Noah.ClientIF;
using Microsoft.Win32;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("NoahSync4.Tests")]

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// Delegate of communication.NewNoahClientEvent
    /// </summary>
    internal delegate void NoahClientToBSEventHandler(object source, BusinessAPIEventArg e);

    internal partial class communication : MarshalByRefObject, IDisposable, INCEventSink
    {
        /// <summary>
        /// A single lock for the whole process, which guards connecting, channel registration and
        /// disconnecting for every instance.
        /// </summary>
        internal static Object NoahClientAccessLocker = new Object();
        /// <summary>
        /// Null until the first read of _noahClient, and null again after CloseRemoting.
        /// </summary>
        public INoahClient _connectedNoahClient;
        NoahClientConnect _connection;
        /// <summary>
        /// Kept so that CloseRemoting can tell NoahManager which connection to drop.
        /// </summary>
        public int _noahClientInstanceId;
        IPatient _patient;
        ISettings _settings;
        /// <summary>
        /// These lists hold copies of the client's arrays, each replaced as a whole by its Get
        /// method, and stay null until filled.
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
        /// Volatile because event calls come in on remoting threads while Dispose sets the flag on
        /// another thread.
        /// </summary>
        volatile bool _IgnoreEvents;
        /// <summary>
        /// Where and as what this instance connects; a server name or port left null takes
        /// LocationSelection or LocationTCPPort as they are when the connection is made.
        /// </summary>
        string _serverName;
        int? _serverTCPPort;
        NoahAppType _appType;
        string _bpiToken;
        string _idPServerName;
        int _idPPortNo;
        /// <summary>
        /// The process's one channel to the Noah client; it also takes the client's event calls.
        /// </summary>
        static TcpChannel _channel;

        internal event NoahClientToBSEventHandler NewNoahClientEvent;

        public INoahClient _noahClient
        {
            get
            {
                // The first use connects, so the location set before it is the one reached.
                lock (NoahClientAccessLocker)
                {
                    if (_connectedNoahClient == null)
                    {
                        // Checked only while not connected, so a client that is already connected
                        // is returned even if the flag is set.
                        if (WaitForLicenceCheck)
                        {
                            throw new Privevex.Noah.Exceptions.Noah_E_BusinessAPI_AllreadyDisConnectedException("Noah: not connected; Initialize has not passed the licence check.");
                        }
                        // SetUpRemoting runs inside this lock, and GetNoahClientConnect takes the
                        // same lock again on the same thread, which Monitor allows.
                        SetUpRemoting(_serverName, _serverTCPPort, _appType, _bpiToken, _idPServerName, _idPPortNo);
                    }
                    return _connectedNoahClient;
                }
            }
            set
            {
                // Assigning here skips connecting and NoahManager registration; the given client
                // is then used as it is.
                _connectedNoahClient = value;
            }
        }

        public communication(NoahAppType AppType)
            : this(false, AppType)
        { }

        /// <summary>
        /// Passes nulls and 0, so the server and port come from the static location settings at
        /// connect time.
        /// </summary>
        public communication(bool initClientHierarchy, NoahAppType AppType)
            : this(initClientHierarchy, null, null, AppType, null, null, null, 0)
        { }

        public communication(bool initClientHierarchy, string ServerName, int? ServerTCPPort, NoahAppType AppType
                             , IBSCallBack callBack, string BPIToken, string IdPServerName, int IdPPortNo)
        {
            _serverName = ServerName;
            _serverTCPPort = ServerTCPPort;
            _appType = AppType;
            _callBack = callBack;
            _bpiToken = BPIToken;
            _idPServerName = IdPServerName;
            _idPPortNo = IdPPortNo;
            // With true, the constructor itself connects, because the first call in
            // InitializeClientHierarchy reads _noahClient.
            if (initClientHierarchy)
            {
                InitializeClientHierarchy();
            }
        }

        public void ExerciseRemoting()
        { }

        public List<IRunningModuleDescr> RunningModules
        {
            get
            {
                // Asks the client on every read and returns a new list.
                return new List<IRunningModuleDescr>(_noahClient.GetRunningModules());
            }
        }
        private void InitializeClientHierarchy()
        {
            // GetManufactures is the first to read _noahClient, so an unconnected instance
            // connects here. If any call throws, the lists after it keep their old values.
            GetManufactures();
            GetActionConverters();
            GetActionCategories();
            GetModuleCategories();
            GetModuleAliases();
            GetUnboundActions();
            InitializeSettingsCollections();
            RefreashModuleList();
        }

        internal void GetManufactures()
        {
            _manufacturers = new List<IManufacture>(_noahClient.GetManufacturers());
        }

        internal void GetActionConverters()
        {
            _actionConverters = new List<IActionConverter>(_noahClient.GetActionConverters());
        }

        internal void GetActionCategories()
        {
            _actionCategories = new List<IActionCategory>(_noahClient.GetActionCategories());
        }

        internal void GetModuleCategories()
        {
            _moduleCategories = new List<IModuleCategory>(_noahClient.GetModuleCategories());
        }

        internal void GetModuleAliases()
        {
            _moduleAliases = new List<IModuleAlias>(_noahClient.GetModuleAliases());
        }

        internal void GetUnboundActions()
        {
            _unBoundActions = new List<IUnBoundAction>(_noahClient.GetUnboundActions());
        }

        private void InitializeSettingsCollections()
        {
            _settings = _noahClient.Settings;
            // Both lists are copied from the one Settings object read above.
            _dataTypes = new List<IDataType>(_settings.DataTypes);
            _protocols = new List<IProtocol>(_settings.Protocols);
        }

        public void RefreashModuleList()
        {
            _modules = new List<IModule>(_noahClient.GetModules());
        }

        public override object InitializeLifetimeService()
        {
            // A null lease gives an infinite lifetime, so this object, which the client holds as
            // its event sink, is not disconnected by lease expiry.
            return null;
        }

        /// <summary>
        /// The stand-in Noah client has no identity provider: the token and IdP settings are kept
        /// but not sent.
        /// </summary>
        private void SetUpRemoting(string ServerName, int? ServerTCPPort, NoahAppType AppType,
                                   string BPIToken, string IdPServerName, int IdPPortNo)
        {
            // The instance ID is read from the new client before NoahManager is told, because
            // CloseRemoting later uses that ID to undo the registration.
            _connection = GetNoahClientConnect(ServerName, ServerTCPPort);
            // The app type is sent as its number, widened to long.
            _connectedNoahClient = _connection.Connect((long)AppType);
            _noahClientInstanceId = _connectedNoahClient.InstanceID;
            Managers.NoahManager.instance.Connect(this);
            // Each connection gets the static ModuleInitialCallContext as it stands when that
            // connection is made.
            _connectedNoahClient.CallContext = ModuleInitialCallContext;
        }

        /// <summary>
        /// Registers the process's channel once (port 0: the client calls back on a port the system
        /// picks) and returns the Noah client's entry object at ServerName:ServerTCPPort, or at
        /// LocationSelection (127.0.0.1 when unset):LocationTCPPort.
        /// </summary>
        internal static NoahClientConnect GetNoahClientConnect(string ServerName, int? ServerTCPPort)
        {
            lock (NoahClientAccessLocker)
            {
                // Only the first caller creates and registers the channel; later calls from any
                // instance reuse it.
                if (_channel == null)
                {
                    IDictionary properties = new Hashtable();
                    properties["name"] = "NoahBusinessAPI";
                    properties["port"] = 0;
                    // bindTo keeps the callback listener on the loopback address.
                    properties["bindTo"] = "127.0.0.1";
                    BinaryServerFormatterSinkProvider serverSink = new BinaryServerFormatterSinkProvider();
                    // Full lets calls arriving on this channel carry object references and any
                    // serializable type, beyond the restricted Low set.
                    serverSink.TypeFilterLevel = TypeFilterLevel.Full;
                    _channel = new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), serverSink);
                    ChannelServices.RegisterChannel(_channel, false);
                }
            }
            string server = !String.IsNullOrWhiteSpace(ServerName) ? ServerName
                : !String.IsNullOrWhiteSpace(LocationSelection) ? LocationSelection : "127.0.0.1";
            int port = ServerTCPPort ?? LocationTCPPort;
            // GetObject only builds a proxy for the URL and sends nothing, so an unreachable
            // client first shows up at Connect.
            return (NoahClientConnect)Activator.GetObject(typeof(NoahClientConnect),
                "tcp://" + server + ":" + port + "/" + NoahClientConnect.URI);
        }

        /// <summary>
        /// Tears down what SetUpRemoting set up. The process's channel stays for the other
        /// instances.
        /// </summary>
        private void CloseRemoting()
        {
            lock (NoahClientAccessLocker)
            {
                // An instance that never connected or is already closed has nothing to close, so
                // Dispose can run more than once.
                if (_connectedNoahClient == null)
                {
                    return;
                }
                try
                {
                    _connectedNoahClient.Disconnect();
                }
                catch (SocketException)
                {
                    // A Noah client that is gone has nothing left to disconnect.
                }
                catch (RemotingException)
                {
                }
                // Runs even when the client's Disconnect failed with one of the two caught errors,
                // so the local registration is still dropped.
                Managers.NoahManager.instance.Disconnect(_noahClientInstanceId);
                // Cleared last; a later read of _noahClient connects again unless
                // WaitForLicenceCheck is set.
                _connectedNoahClient = null;
                _connection = null;
            }
        }

        public void NoahClientEventHandler(INCEventArgs args)
        {
            // The client's event type is matched by name, so a named value maps to the business
            // API's value with the same name whatever its number.
            BusinessAPI.NOAHEventType eventType;
            // Events after Dispose, and client events the business API has no type for, are dropped.
            if (_IgnoreEvents || !Enum.TryParse(args.EventType.ToString(), out eventType))
            {
                return;
            }
            BusinessAPIEventArg arg = new BusinessAPIEventArg(eventType);
            // The two checks are separate, so an argument whose type is both gets the patient,
            // session and alert data as well as the module data.
            NCEventArgs data = args as NCEventArgs;
            if (data != null)
            {
                arg.PatientID = data.PatientID;
                arg.SessionID = data.SessionID;
                arg.NCDashboardAlert = data.DashboardAlert;
            }
            NCModuleEventArgs module = args as NCModuleEventArgs;
            if (module != null)
            {
                arg.ModuleID = module.ModuleID;
                arg.RunningModuleID = module.RunningModuleID;
            }
            OnNewNoahClientEvent(arg);
        }


        private void OnNewNoahClientEvent(BusinessAPIEventArg arg)
        {
            // Copying the delegate first means that a handler removed on another thread between
            // the check and the call cannot leave a null to invoke.
            NoahClientToBSEventHandler handler = NewNoahClientEvent;
            if (handler != null)
            {
                // Handlers run synchronously on the thread that delivered the client's event.
                handler(this, arg);
            }
        }

        public void Dispose()
        {
            // Set before disconnecting so that events arriving during the teardown are dropped.
            _IgnoreEvents = true;
            CloseRemoting();
        }
    }

    /// <summary>
    /// The settings the business API gives before connecting, and the Noah client calls it makes
    /// through this connection.
    /// </summary>
    internal partial class communication
    {
        /// <summary>
        /// When this is null or whitespace and no server name is given, GetNoahClientConnect falls
        /// back to 127.0.0.1.
        /// </summary>
        internal static string LocationSelection;
        /// <summary>
        /// Default port for connections that are given no port of their own.
        /// </summary>
        internal static int LocationTCPPort = 8200;
        /// <summary>
        /// App type used by the parameterless constructor, read when that constructor runs.
        /// </summary>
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
        /// <summary>
        /// Set on a business API's connection: the Noah client is not reached until Initialize has
        /// passed the licence check.
        /// </summary>
        internal bool WaitForLicenceCheck;

        /// <summary>
        /// Takes the static AppType at construction, loads no hierarchy and leaves the whole
        /// location to connect time.
        /// </summary>
        public communication()
            : this(AppType)
        { }

        internal int InstanceID
        {
            get { return _noahClientInstanceId; }
        }

        // The members below are calls to the Noah client.
        /// <summary>
        /// Connects (if not yet), asks the Noah client for its events and fills the caches; false
        /// when the Noah client cannot be reached.
        /// </summary>
        internal bool Initialize(IBSCallBack callBack)
        {
            // A null callback keeps the one given to the constructor.
            if (callBack != null)
            {
                _callBack = callBack;
            }
            // Cleared before the first read of _noahClient, so this call connects instead of
            // throwing.
            WaitForLicenceCheck = false;
            try
            {
                // This object goes to the client as its INCEventSink, and the null lease from
                // InitializeLifetimeService keeps it from expiring while the client holds it.
                _noahClient.Initialize(this);
                InitializeClientHierarchy();
            }
            catch (SocketException)
            {
                // Only network and remoting failures become false; any other exception, including
                // one from a cache fill, reaches the caller, and WaitForLicenceCheck stays cleared
                // either way.
                return false;
            }
            catch (RemotingException)
            {
                return false;
            }
            return true;
        }

        internal bool StaticCommands(out IStaticCmds cmds)
        {
            cmds = _noahClient.StaticCommands;
            // True only when the client returned a command object.
            return cmds != null;
        }

        /// <summary>
        /// Stores an action or unbound action at the Noah client and binds it to the stored copy;
        /// for an action, returns the stored copy as actions.
        /// </summary>
        internal Actions AddNoahObject(object obj, object context)
        {
            Action action = obj as Action;
            if (action != null)
            {
                // The action is sent as data, and the client returns the action it stored.
                IAction stored = _noahClient.AddAction(ToActionData(action));
                // The caller's object is rebound to the stored action and takes its GUID, so from
                // now on it refers to the client's copy.
                action.noahActionReference = stored;
                action._actionGUID = new Guid(stored.ActionGUID);
                Actions added = new Actions();
                // The returned collection holds a new Action built from the stored one, not the
                // object that was passed in.
                added.Add(new Action(InstanceID, stored));
                return added;
            }
            UnboundAction unboundAction = obj as UnboundAction;
            if (unboundAction != null)
            {
                IUnBoundAction stored = _noahClient.AddUnboundAction(ToUnboundActionData(unboundAction));
                unboundAction.noahUnboundActionReference = stored;
                unboundAction._actionGUID = new Guid(stored.ActionGUID);
            }
            // Unbound actions, and objects of any other type, give null.
            return null;
        }

        internal bool SetNoahObject(object obj, object context)
        {
            // A user object makes that user the current user.
            User user = obj as User;
            if (user != null)
            {
                return _noahClient.SetCurrentUserID(user.ID);
            }
            // An action of the Noah client's is updated there with its changed values.
            Action action = obj as Action;
            if (action != null && action.WrappedAction != null)
            {
                return _noahClient.UpdateAction(ToActionData(action, (ActionData)action.WrappedAction));
            }
            // Any other object, or an action with no wrapped client action, is not sent and gives
            // false.
            return false;
        }

        internal void RemoveNoahObject(object obj, object context)
        {
            // Remove, Restore and Purge each send only the object's GUID, as ObjectGUID derives
            // it.
            _noahClient.RemoveObject(ObjectGUID(obj));
        }

        internal void RestoreNoahObject(object obj, object context)
        {
            _noahClient.RestoreObject(ObjectGUID(obj));
        }

        internal void PurgeNoahObject(object obj, object context)
        {
            _noahClient.PurgeObject(ObjectGUID(obj));
        }

        internal IUser GetUser(NCUserOption option)
        {
            return _noahClient.GetUser(option);
        }

        internal NCUsers GetUsers()
        {
            return _noahClient.GetUsers();
        }

        internal void LogOff(NCUserLogOff logOff)
        {
            _noahClient.LogOff(logOff);
        }

        internal void GetPreference(int dwID, out object preference, object context)
        {
            _noahClient.GetPreference(dwID, out preference);
        }

        internal void SetPreference(int dwID, object preference, bool allowUpdate)
        {
            _noahClient.SetPreference(dwID, preference, allowUpdate);
        }

        internal int GetNumberOfConnectedNoahClients()
        {
            return _noahClient.GetNumberOfConnectedNoahClients();
        }

        internal IEnumerable<ConnectedPcClientInfo> GetListOfConnectedPcClients()
        {
            // A null answer stays null, while an empty array gives an empty list, so callers can
            // tell the two cases apart.
            PcClientInfo[] clients = _noahClient.GetListOfConnectedPcClients();
            if (clients == null)
            {
                return null;
            }
            List<ConnectedPcClientInfo> result = new List<ConnectedPcClientInfo>();
            foreach (PcClientInfo client in clients)
            {
                // Each client entry is copied field by field into the business API's own type.
                result.Add(new ConnectedPcClientInfo { ComputerName = client.ComputerName, IpAddress = client.IpAddress, ProcessId = client.ProcessId, PatientId = client.PatientId });
            }
            return result;
        }

        internal void SendNotification(object notification)
        {
            _noahClient.SendNotification(notification);
        }

        internal NoahDataWrapper DataAccessNoLogin(ref object obj)
        {
            return _noahClient.DataAccessNoLogin(ref obj);
        }

        internal void NoahConsoleActionRequest(NoahConsoleAction action, NoahConsoleActionIcon icon, string text, int timeout)
        {
            _noahClient.NoahConsoleActionRequest(action, icon, text, timeout);
        }

        internal byte[] ConvertPublicData(short dataTypeCode, short fromFormat, short toFormat, byte[] publicData)
        {
            // The client converts the bytes between the two formats of the given data type.
            return _noahClient.ConvertPublicData(dataTypeCode, fromFormat, toFormat, publicData);
        }

        /// <summary>
        /// Reached through the static command object instead of through the client itself.
        /// </summary>
        internal Privevex.Noah.ClientIF.NoahProperties GetNoahProperties()
        {
            IStaticCmds cmds;
            StaticCommands(out cmds);
            return cmds.GetNoahProperties();
        }

        internal bool LockPatientIDForDelete(int patientID, out int lockedByUserID)
        {
            return _noahClient.LockPatientIDForDelete(patientID, out lockedByUserID);
        }

        /// <summary>
        /// Locks each patient; the patients that could not be locked are returned with who holds
        /// them.
        /// </summary>
        internal PatientLockFail[] LockPatientIDsForDelete(int[] patientIDs)
        {
            List<PatientLockFail> fails = new List<PatientLockFail>();
            // Each ID is tried on its own, and locks already taken are not released when a later
            // one fails. For [5, 7] with 7 held by user 3, the result is one entry {7, 3} and 5
            // stays locked; an empty array gives an empty result.
            foreach (int patientID in patientIDs)
            {
                int lockedByUserID;
                if (!LockPatientIDForDelete(patientID, out lockedByUserID))
                    fails.Add(new PatientLockFail { PatientID = patientID, LockedByUserID = lockedByUserID });
            }
            return fails.ToArray();
        }

        internal bool UnlockPatientID(int patientID)
        {
            return _noahClient.UnlockPatientID(patientID);
        }

        /// <summary>
        /// Unlocks each patient; returns the patients that could not be unlocked.
        /// </summary>
        internal int[] UnlockPatientIDs(int[] patientIDs)
        {
            List<int> fails = new List<int>();
            // As with locking, each ID is tried separately: for [5, 7] where only 7 fails, the
            // result is [7], and a duplicate that fails is reported once per occurrence.
            foreach (int patientID in patientIDs)
                if (!UnlockPatientID(patientID))
                    fails.Add(patientID);
            return fails.ToArray();
        }

        internal IList<IPatient> GetPatients()
        {
            // Builds a new list on every call; nothing is cached.
            return new List<IPatient>(_noahClient.GetPatients());
        }

        internal void RequestNoahClientsToDisconnect()
        {
            _noahClient.RequestNoahClientsToDisconnect();
        }

        internal void MsgToAllNoahClients(bool excludeRequester, string msg)
        {
            _noahClient.MsgToAllNoahClients(excludeRequester, msg);
        }

        internal bool IsHostNameAvailable(string hostName)
        {
            return _noahClient.IsHostNameAvailable(hostName);
        }

        internal void AddHostNameToRemoteHost(string hostName)
        {
            _noahClient.AddHostNameToRemoteHost(hostName);
        }

        internal void DeleteHostNameForRemoteHost(string hostName)
        {
            _noahClient.DeleteHostNameForRemoteHost(hostName);
        }

        internal INameManagement NameManagement
        {
            // Each read of this property goes to the client.
            get { return _noahClient.NameManagement; }
        }

        internal void ChangeEmail(string email)
        {
            _noahClient.ChangeEmail(email);
        }

        internal void RestartMobileServices(bool iNet, bool local)
        {
            _noahClient.RestartMobileServices(iNet, local);
        }

        /// <summary>
        /// A null for either service is passed on to the client as it is.
        /// </summary>
        internal void SetMobileServicesRunningState(bool? iNetStart, bool? localStart)
        {
            _noahClient.SetMobileServicesRunningState(iNetStart, localStart);
        }

        internal void GetMobileServicesRunningState(out bool iNetRunning, out bool localRunning)
        {
            _noahClient.GetMobileServicesRunningState(out iNetRunning, out localRunning);
        }

        internal void PutServiceAppDataRequirements(int moduleID, AppDataRequirements appDataRequirements)
        {
            // The business API's requirements are converted into the client's form before they are
            // sent.
            _noahClient.PutServiceAppDataRequirements(moduleID, ToNCAppDataRequirements(appDataRequirements));
        }
    }
}
