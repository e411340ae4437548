/*
 * Wraps a connection to the Noah client, held in m_root, in an API for modules. Initialize
 * connects, checks the app type against the license and loads the collections that the properties
 * expose. Client events enter at m_root_NewNoahClientEvent, where HandleEventFromNoahClient
 * refreshes what changed and sets Broadcast; a copy goes to BusinessAPIEvent only when Broadcast
 * is true. Action changes made through a session's Actions arrive as the static
 * BusinessSystem.ActionEvent and are sent on to the client. Most other members convert types and
 * pass calls through m_root or its static commands. ConnectionState and several communication
 * settings are static, so every instance in the process shares them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Text.RegularExpressions;
using Privevex.Noah.UtilityLibrarySourceCode;
using Privevex.Noah.ClientIF;
using System.Net;


namespace Privevex.Noah.BusinessAPI
{
	public class BusinessAPI : IDisposable
	{

        /// <summary>
        /// AddAction reads this to attach categories, and remove, restore and purge use it to turn
        /// an Action back into the client's IAction. GetActionCategories reloads it on connect, on
        /// ActionCategoriesUpdated and on reconnect.
        /// </summary>
        private ActionCategories actionCategoriesCollection;

        /// <summary>
        /// GetActionConverters replaces this before every AddAction and on each converter event.
        /// AddAction looks up a converter by type code and class ID when an action names none.
        /// </summary>
        private ActionConverters actionConvertersCollection;
        /// <summary>
        /// Static, so one state is shared by every BusinessAPI in the process. Each constructor
        /// resets it to disconnected, and InitializeConnected and the server-connection events
        /// change it.
        /// </summary>
        private static NOAHConnectionState currentConnectionState;
        private int currentLanguageID;
        private int currentRegionID;
        /// <summary>
        /// Set by a patient switch, by PatientChanged from the client, or by AddAction when no
        /// patient is current. The current session is replaced along with it.
        /// </summary>
        private Patient currentPatientObj;
        private string currentServerLocation;
        /// <summary>
        /// The session that AddAction stamps on new actions. BusinessSystem_ActionEvent also uses
        /// it when the requesting Actions has no parent session.
        /// </summary>
        private Session currentSessionObj;
        /// <summary>
        /// Replaced, or set to null, whenever a User this class subscribed to raises RefreshUser.
        /// LogoffCurrentUserID clears it.
        /// </summary>
        private User currentUserObj;
        private DataTypes dataTypeCollection;
        /// <summary>
        /// Static and read-only, so only the static constructor sets it. The static registry
        /// methods log through it as well.
        /// </summary>
        private static readonly log4net.ILog log;
        /// <summary>
        /// The connection that nearly every member goes through. Dispose disposes it and sets it to
        /// null, and after that BusinessSystem_ActionEvent ignores events.
        /// </summary>
        private communication m_root;

        /// <summary>
        /// The connection to the Noah client, for the collections that load through it.
        /// </summary>
        internal communication Communication
        {
            get { return m_root; }
        }
        /// <summary>
        /// Set by GetManufactures, which also hands it to Managers.NoahManager. GetMobileApps and
        /// FilterModules read it.
        /// </summary>
        private Manufacturers manufacturersCollection;
        private ModuleAliases moduleAliasesCollection;
        private ModuleCategories moduleCategoriesCollection;
        /// <summary>
        /// The Modules object built by InitializeModulesList. Its CloseModule and NewModuleList
        /// events drive closing and re-filtering, and ModuleConnected and ModuleDisconnected keep
        /// its running modules current.
        /// </summary>
        private Modules moduleListNew;
        /// <summary>
        /// The filtered list behind the Modules property. On the first connect it comes from
        /// RestoreAddNotWorking; after that, FilterModules remakes it from modulesCollectionInitial
        /// on each NewModuleList.
        /// </summary>
        private Modules modulesCollection;
        /// <summary>
        /// The unfiltered list from moduleListNew.getModules(). Every filter starts again from it,
        /// so a new filter does not build on the previous one.
        /// </summary>
        private Modules modulesCollectionInitial;
        /// <summary>
        /// GetRunningModules rebuilds this on connect and again whenever a module connects or
        /// disconnects.
        /// </summary>
        private RunningModules runningModulesCollection;
        private UnboundActions unboundActionsCollection;
        /// <summary>
        /// Refreshed only when the MobileApps property is read. Patient objects created here get
        /// whatever it holds at that moment, which is null if MobileApps has never been read.
        /// </summary>
        private MobileApps mobileAppsCollection;
        /// <summary>
        /// Filled on the first read of LicenseInfo and kept for the life of the instance.
        /// </summary>
        private LicenseInfo licenseInfo;


        /// <summary>
        /// Values of the shared currentConnectionState. The constructor sets DISCONNECTED,
        /// InitializeConnected sets CONNECTED, and the matching client events set
        /// SERVERCONNECTIONLOST and SERVERRECONNECTED.
        /// </summary>
        public enum NOAHConnectionState
        {
            NOAH_CONNECTION_CONNECTED = 0,
            NOAH_CONNECTION_DISCONNECTED = 1,
            NOAH_CONNECTION_SERVERCONNECTIONLOST = 2,
            NOAH_CONNECTION_SERVERRECONNECTED = 3,
            NOAH_CONNECTION_CLOSING = 4
        }

        /// <summary>
        /// The event kinds carried in BusinessAPIEventArg.EventType, which
        /// HandleEventFromNoahClient switches on. The explicit numbers fix each member's value, so
        /// reordering the members does not change any of them.
        /// </summary>
        public enum NOAHEventType
        {
            CloseModule = 0,
            CloseModuleDecline = 1,
            CloseModuleAccept = 2,
            ModuleConnected = 3,
            MustDisconnect = 4,
            ModuleDisconnected = 5,
            ActionAdded = 6,
            ActionsAdded = 7,
            ActionUpdated = 8,
            ActionRemoved = 9,
            ActionRestored = 10,
            ActionPurged = 11,
            SessionAdded = 12,
            SessionPurged = 13,
            UserChanged = 14,
            UserSetupChanged = 15,
            UserSetupUpdated = 16,
            UserSetupDeleted = 17,
            UserUpdated = 18,
            PatientChanged = 19,
            HIPAALogChanged = 20,
            LanguageChanged = 21,
            RegionChanged = 22,
            SessionFilterChanged = 23,
            ModuleFilterChanged = 24,
            ModuleAdded = 25,
            ModuleRemoved = 26,
            ModuleUpdated = 27,
            ActionConverterAdded = 28,
            ActionConverterRemoved = 29,
            UnBoundActionRemoved = 30,
            UnBoundActionRestored = 31,
            UnBoundActionPurged = 32,
            UnBoundActionAdded = 33,
            UnBoundActionUpdated = 34,
            ActionActivated = 35,
            ServerConnectionLostReconnecting = 36,
            ServerReconnected = 37,
            StorageUpdated = 38,
            StoragePurged = 39,
            ActionCategoriesUpdated = 40,
            EnableEtona = 41,
            EtonaEnabled = 42,
            EtonaDisabled = 43,
            ActionRefsDeleted = 44,
            ActionRefsUpdated = 45,
            StateReetsablished = 46,
            GPDPEvent = 47,
            PatientSetupUpdated = 48,
            PatientSetupDeleted = 49,
            ResumeSuspendStartRecover = 50,
            ResumeSuspendEndRecover = 51,
            PatientUpdated = 52,
            MobileAppAdded = 53,
            MobileAppRemoved = 54,
            MobileInternetEnabled = 55,
            MobileInternetDisabled = 56,
            MobileLANEnabled = 57,
            MobileLANDisabled = 58,
            GlobalClientSettingsChanged = 59,
            ServerConnectionLost = 60,
            PatientDeleted = 61,
            MobileAppUpdated = 62,
            AlertAdded = 63,
            AlertUpdated = 64,
            AlertArchived = 65
        }

        /// <summary>
        /// Result of SetCurrentPatientIDEx, mapped from the client's SwitchPatientRes by
        /// ToBusinessAPISwitchPatientRes. Ok is 0 and the remaining members count up from it.
        /// </summary>
        public enum SwitchPatientRes
		{
			Ok = 0,
			ModuleRefuseSwitch,
			TooManyModulesRunning,
			LockedByAnotherUser,
			PatientSwitchInProgress,
			ModulesNotAllowedToSwitchPatient
		}

		public enum UserRights
		{
			x = 1
		}

		/// <summary>
		/// Null until HIPAALogEnable is called on this instance; HIPAALogEnabled treats null as
		/// false.
		/// </summary>
		private bool? hipaaLogEnabled;

		/// <summary>
		/// Static, so LockPatientIDsForDelete calls from all instances in the process run one at a
		/// time.
		/// </summary>
		private static object PatientLock = new object();

        /// <summary>
        /// Returns the underlying NoahCommunication object... NOT FOR GENERAL USE
        /// </summary>
        internal Privevex.Noah.ClientIF.INoahClient m_TheClient
		{
			get
			{
				return this.m_root._noahClient;
			}
		}
		/// <summary>
		/// Raised with this instance as the sender. Initialize subscribes the callback's
		/// BusinessAPIEvent method, and every event of this API reaches modules through it.
		/// </summary>
		public event BusinessAPIEventDelegate BusinessAPIEvent;

		/// <summary>
		/// Runs once per process, before the first use of the class. Any exception from loading or
		/// from getting the log4net logger is caught, so the type still initializes.
		/// </summary>
		static BusinessAPI()
		{
			try
			{
                LoadConfigFile();
				BusinessAPI.log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            }
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Creates the client connection without connecting; Initialize does that. The handlers are
		/// hooked here, before Initialize, so events from the first connection already reach
		/// HandleEventFromNoahClient. The subscription to the static BusinessSystem.ActionEvent
		/// keeps this instance reachable until Dispose removes it. Because the state is static,
		/// resetting it marks every instance as disconnected.
		/// </summary>
		public BusinessAPI()
		{
			this.moduleListNew = null;

			this.m_root = new communication();
			this.m_root.WaitForLicenceCheck = true;
			this.m_root.NewNoahClientEvent += new NoahClientToBSEventHandler(this.m_root_NewNoahClientEvent);
			BusinessSystem.ActionEvent += this.BusinessSystem_ActionEvent;
			BusinessAPI.currentConnectionState = BusinessAPI.NOAHConnectionState.NOAH_CONNECTION_DISCONNECTED;
		}

        private static void LoadConfigFile()
        {
        }

        public ActionCategories ActionCategories
        {
            get
            {
                return this.actionCategoriesCollection;
            }
            internal set
            {
                this.actionCategoriesCollection = value;
            }
        }

        public ActionConverters ActionConverters
        {
            get
            {
                return this.actionConvertersCollection;
            }
            internal set
            {
                this.actionConvertersCollection = value;
            }
        }

        /// <summary>
        /// Reads and writes the static field, so every instance returns the same value.
        /// </summary>
        public NOAHConnectionState ConnectionState
        {
            get
            {
                return BusinessAPI.currentConnectionState;
            }
            internal set
            {
                BusinessAPI.currentConnectionState = value;
            }
        }

        public Patient CurrentPatient
        {
            get
            {
                return this.currentPatientObj;
            }
            internal set
            {
                this.currentPatientObj = value;
            }
        }

        public Session CurrentSession
        {
            get
            {
                return this.currentSessionObj;
            }
            internal set
            {
                this.currentSessionObj = value;
            }
        }

        public User CurrentUser
        {
            get
            {
                return this.currentUserObj;
            }
            internal set
            {
                this.currentUserObj = value;
            }
        }

        public DataTypes DataTypes
        {
            get
            {
                return this.dataTypeCollection;
            }
            internal set
            {
                this.dataTypeCollection = value;
            }
        }

        /// <summary>
        /// InitializeConnected overwrites this from the client through SetLanguageID. The setter
        /// only changes the local field; it does not tell the client.
        /// </summary>
        public int LanguageID
        {
            get
            {
                return this.currentLanguageID;
            }
            set
            {
                this.currentLanguageID = value;
            }
        }

        /// <summary>
        /// InitializeConnected overwrites this from the client through SetRegionID. The setter only
        /// changes the local field.
        /// </summary>
        public int RegionID
        {
            get
            {
                return this.currentRegionID;
            }
            set
            {
                this.currentRegionID = value;
            }
        }

        public Manufacturers Manufactures
        {
            get
            {
                return this.manufacturersCollection;
            }
            internal set
            {
                this.manufacturersCollection = value;
            }
        }

        /// <summary>
        /// Unlike most collections here it has a public setter. Even so, GetModuleAliases replaces
        /// it from the client whenever the module list is rebuilt.
        /// </summary>
        public ModuleAliases ModuleAliases
        {
            get
            {
                return this.moduleAliasesCollection;
            }
            set
            {
                this.moduleAliasesCollection = value;
            }
        }

        public ModuleCategories ModuleCategories
        {
            get
            {
                return this.moduleCategoriesCollection;
            }
            internal set
            {
                this.moduleCategoriesCollection = value;
            }
        }

        public Modules Modules
        {
            get
            {
                return this.modulesCollection;
            }
            internal set
            {
                this.modulesCollection = value;
            }
        }

        /// <summary>
        /// There is no setter; only GetRunningModules replaces this collection, on connect and on
        /// each module connect or disconnect event.
        /// </summary>
        public RunningModules RunningModules
        {
            get
            {
                return this.runningModulesCollection;
            }
        }

        private Modules ModulesInitial
        {
            get
            {
                return this.modulesCollectionInitial;
            }
            set
            {
                this.modulesCollectionInitial = value;
            }
        }

        /// <summary>
        /// Builds a new MobileApps from the client's current list on every call. It passes in the
        /// manufacturers last read by GetManufactures, which are null before the first
        /// GetManufactures.
        /// </summary>
        private void GetMobileApps()
        {
            this.mobileAppsCollection = new MobileApps(this.m_root.InstanceID, this.m_root.GetMobileApps(), this.manufacturersCollection);
        }

        /// <summary>
        /// The mobile apps as the Noah client has them now.
        /// </summary>
        public MobileApps MobileApps
        {
            // Every read asks the client again and replaces mobileAppsCollection. Patient objects
            // created after the read receive this new collection.
            get
            {
                this.GetMobileApps();
                return this.mobileAppsCollection;
            }
        }

        /// <summary>
        /// InitializeConnected sets this to the host name of this machine from Dns.GetHostName, not
        /// to the server named in Initialize.
        /// </summary>
        public string ServerLocation
        {
            get
            {
                return this.currentServerLocation;
            }
            internal set
            {
                this.currentServerLocation = value;
            }
        }

        public UnboundActions UnboundActions
        {
            get
            {
                return this.unboundActionsCollection;
            }
            internal set
            {
                this.unboundActionsCollection = value;
            }
        }

		/// <summary>
		/// Turns an action event of an Actions collection into a BusinessAPIEvent with Broadcast
		/// false and a single action. For added, removed, restored and updated that action is the
		/// first of arg.Action. For purged it is a new Action that carries only arg.ActionID.
		/// ACTION_ADDED becomes the plural ActionsAdded, and any other event type raises nothing.
		/// </summary>
		private void ActionsCollection_ActionEvent(object obj, ActionEventArg arg)
		{
            BusinessAPIEventArg businessAPIEventArg;
            if (arg.EventType == NCActionEventType.ACTION_ADDED)
            {
                businessAPIEventArg = new BusinessAPIEventArg();
                businessAPIEventArg.EventType = Privevex.Noah.BusinessAPI.BusinessAPI.NOAHEventType.ActionsAdded;
                Action[] actionArray = new Action[1];
                actionArray[0] = (Action)arg.Action[0];
                businessAPIEventArg.Actions = actionArray;
                businessAPIEventArg.Broadcast = false;
                businessAPIEventArg.DisplayName = arg.DisplayName;
                businessAPIEventArg.FirstNameRef = arg.FirstNameReference;
                businessAPIEventArg.LastNameRef = arg.LastNameReference;
                businessAPIEventArg.ManufacturerName = arg.ManufacturerName;
                businessAPIEventArg.ModuleName = arg.ModuleName;
                businessAPIEventArg.MRNRef = arg.MRNRefrence;
                businessAPIEventArg.PatientID = arg.PatientID;
                businessAPIEventArg.Sender = arg.Sender;
                this.OnRaiseEvent(businessAPIEventArg);
            }
            else if (arg.EventType == NCActionEventType.ACTION_REMOVED)
            {
                businessAPIEventArg = new BusinessAPIEventArg();
                businessAPIEventArg.EventType = Privevex.Noah.BusinessAPI.BusinessAPI.NOAHEventType.ActionRemoved;
                Action[] actionArray = new Action[1];
                actionArray[0] = (Action)arg.Action[0];
                businessAPIEventArg.Actions = actionArray;
                businessAPIEventArg.Broadcast = false;
                businessAPIEventArg.DisplayName = arg.DisplayName;
                businessAPIEventArg.FirstNameRef = arg.FirstNameReference;
                businessAPIEventArg.LastNameRef = arg.LastNameReference;
                businessAPIEventArg.ManufacturerName = arg.ManufacturerName;
                businessAPIEventArg.ModuleName = arg.ModuleName;
                businessAPIEventArg.MRNRef = arg.MRNRefrence;
                businessAPIEventArg.PatientID = arg.PatientID;
                businessAPIEventArg.Sender = arg.Sender;
                this.OnRaiseEvent(businessAPIEventArg);
            }
            else if (arg.EventType == NCActionEventType.ACTION_RESTORED)
            {
                businessAPIEventArg = new BusinessAPIEventArg();
                businessAPIEventArg.EventType = Privevex.Noah.BusinessAPI.BusinessAPI.NOAHEventType.ActionRestored;
                Action[] actionArray = new Action[1];
                actionArray[0] = (Action)arg.Action[0];
                businessAPIEventArg.Actions = actionArray;
                businessAPIEventArg.Broadcast = false;
                businessAPIEventArg.DisplayName = arg.DisplayName;
                businessAPIEventArg.FirstNameRef = arg.FirstNameReference;
                businessAPIEventArg.LastNameRef = arg.LastNameReference;
                businessAPIEventArg.ManufacturerName = arg.ManufacturerName;
                businessAPIEventArg.ModuleName = arg.ModuleName;
                businessAPIEventArg.MRNRef = arg.MRNRefrence;
                businessAPIEventArg.PatientID = arg.PatientID;
                businessAPIEventArg.Sender = arg.Sender;
                this.OnRaiseEvent(businessAPIEventArg);
            }
            else if (arg.EventType == NCActionEventType.ACTION_PURGED)
            {
                businessAPIEventArg = new BusinessAPIEventArg();
                businessAPIEventArg.EventType = Privevex.Noah.BusinessAPI.BusinessAPI.NOAHEventType.ActionPurged;
                Action action = new Action();
                action.ID = arg.ActionID;
                Action[] actionArray = new Action[1];
                actionArray[0] = action;
                businessAPIEventArg.Actions = actionArray;
                businessAPIEventArg.Broadcast = false;
                businessAPIEventArg.DisplayName = arg.DisplayName;
                businessAPIEventArg.FirstNameRef = arg.FirstNameReference;
                businessAPIEventArg.LastNameRef = arg.LastNameReference;
                businessAPIEventArg.ManufacturerName = arg.ManufacturerName;
                businessAPIEventArg.ModuleName = arg.ModuleName;
                businessAPIEventArg.MRNRef = arg.MRNRefrence;
                businessAPIEventArg.PatientID = arg.PatientID;
                businessAPIEventArg.Sender = arg.Sender;
                this.OnRaiseEvent(businessAPIEventArg);
            }
            else if (arg.EventType == NCActionEventType.ACTION_UPDATED)
            {
                businessAPIEventArg = new BusinessAPIEventArg();
                businessAPIEventArg.EventType = Privevex.Noah.BusinessAPI.BusinessAPI.NOAHEventType.ActionUpdated;
                Action[] actionArray = new Action[1];
                actionArray[0] = (Action)arg.Action[0];
                businessAPIEventArg.Actions = actionArray;
                businessAPIEventArg.Broadcast = false;
                businessAPIEventArg.DisplayName = arg.DisplayName;
                businessAPIEventArg.FirstNameRef = arg.FirstNameReference;
                businessAPIEventArg.LastNameRef = arg.LastNameReference;
                businessAPIEventArg.ManufacturerName = arg.ManufacturerName;
                businessAPIEventArg.ModuleName = arg.ModuleName;
                businessAPIEventArg.MRNRef = arg.MRNRefrence;
                businessAPIEventArg.PatientID = arg.PatientID;
                businessAPIEventArg.Sender = arg.Sender;
                this.OnRaiseEvent(businessAPIEventArg);
            }
        }

        /// <summary>
        /// Converts each raw client action through the action categories. It then makes sure the
        /// action's last-update module is in modulesCollection, creating the list when it is null,
        /// before AddAction needs to find that module. An empty array does nothing.
        /// </summary>
        private void AddActions(object[] actions, Session session)
		{
			for (int i = 0; i < actions.Length; i++)
			{
                Action action = this.actionCategoriesCollection.NewActionFromIActionNP(actions[i], this.modulesCollection, true);
                Modules modules = this.modulesCollection;
                if (modules == null)
                {
                    modules = new Modules();
                    this.modulesCollection = modules;
                }
                // The lookup uses the action's ModuleID together with the list's own
                // ModuleVersion. A miss adds a new module built from the action's module.
                if (modules[action.LastUpdateModule.ModuleID, modules.ModuleVersion] == null)
                {
                    modules.Add(modules.NewModule(action.LastUpdateModule), true);
                }
                this.AddAction(action, session);
            }
        }

		/// <summary>
		/// Sends one new action to the client, then brings local state in line with it: converter
		/// name, current patient and session, categories, obsolete unbound actions, and the
		/// module's last-update time. Both BusinessSystem_ActionEvent and AddActions call it.
		/// </summary>
		private void AddAction(Action action, Session session)
		{
			Actions actions;
            // The converters are reloaded on every call, so a converter registered since the last
            // action is found.
            this.GetActionConverters();
            // Only an action without a converter name gets one here. When no converter is
            // registered for the type code and class ID, the action takes the name of a new
            // default ActionConverter.
            if (string.IsNullOrEmpty(action.ConverterName))
            {
                ActionConverter actionConverter = this.actionConvertersCollection[action.TypeCode.ToString(), action.ClassIDCode];
                if (actionConverter == null)
                {
                    actionConverter = new ActionConverter();
                }
                action.ConverterName = actionConverter.Name;
            }
            // When no patient is current, the first patient the client lists becomes current and
            // the session is tied to it. If the client has no patients at all, the call throws
            // before anything is sent.
            if (currentPatientObj == null)
            {
                Patients patients = new Patients();
                patients.GetPatients(this);
                currentPatientObj = new Patient();
                if (patients.Count == 0)
                {
                    throw new Exception("You can not add action if there is no patient. If there no other patient then create a dummy patient");
                }
                else
                {
                    uint countAction = 0;
                    // Only the count of that patient's actions is used, and only to log a warning
                    // when the patient has none.
                    patients[0].GetActions(session, false, out countAction, this);
                    currentPatientObj.ID = patients[0].ID;
                    session.PatientID = currentPatientObj.ID;
                    if (countAction == 0)
                    {
                        string warning = string.Format("Adding Anonimous action to dummy patiten (ID:{0})", currentPatientObj.ID);
                        log.Warn(warning);
                    }
                    // An existing current session is kept; the given session becomes current only
                    // when there is none.
                    if (currentSessionObj == null)
                    {
                        currentSessionObj = session;
                    }
                }
            }
            // These three IDs are stamped on the action just before it is sent, so they name the
            // current patient, the current session and this connection's instance.
            action.PatientID = currentPatientObj.ID;
            action.SessionID = currentSessionObj.ID;
            action.InstanceID = this.m_root.InstanceID;
            
            Actions actionsList = new Actions();
            log.Debug("Sending new action to NC.");
            // The client returns what it stored. Only the first entry is used, and the later steps
            // of this method update that entry.
            actionsList = this.m_root.AddNoahObject(action, null);
            log.Debug("Imported action to list in BusinessAPI.");
            actions = new Actions();
            actions.Add(actionsList[0]);
            // When the categories collection is empty it is loaded first, so GetCategories has
            // categories to attach.
            if (this.actionCategoriesCollection.Count == 0)
            {
                this.GetActionCategories();
            }
            actions.GetCategories(this.actionCategoriesCollection, null);
            if (this.unboundActionsCollection != null && this.unboundActionsCollection.Count != 0)
            {
                // ToArray takes a copy, so calling Remove inside the loop does not disturb the
                // enumeration.
                foreach (UnboundAction unboundAction in this.unboundActionsCollection.ToArray())
                {
                    if (unboundAction.IsObsolete(actions[0]))
                    {
                        this.unboundActionsCollection.Remove(unboundAction);
                    }
                }
            }
            if (this.modulesCollection != null && actions.Count > 0)
            {
                // The client's copy names its module by id: it is the module of the list.
                actions[0].LastUpdateModule = this.GetModuleFromID(actions[0].LastUpdateModule.ModuleID);
                // The module with the matching name, version and minor version gets the action's
                // ActionWhen as LastUpdatedAction before Save. A failing save is only logged,
                // because the action has already been stored at the client by then.
                this.modulesCollection[actions[0].LastUpdateModule.ModuleName, actions[0].LastUpdateModule.ModuleVersion, actions[0].LastUpdateModule.ModuleVersionMinor].LastUpdatedAction = new DateTime?(actions[0].ActionWhen);
                try
                {
                    this.modulesCollection.Save(actions[0], this.m_root);
                }
                catch (Exception exception)
                {
                    log.Error("Save module failed {0} {1}", exception);
                }
            }
        }

		/// <summary>
		/// When the collection is missing or empty it is loaded first, which also hooks its
		/// UnBoundActionEvent. The action then goes to the client and is added to the local
		/// collection.
		/// </summary>
		private void AddUnboundAction(UnboundAction action)
		{
			if (this.unboundActionsCollection == null || this.unboundActionsCollection.Count == 0)
			{
				this.GetUnboundActions();
			}
			this.m_root.AddNoahObject(action, null);
			this.unboundActionsCollection.Add(action);
		}

		[Obsolete]
		public void EtonaEnabledDeclined(string Description)
		{
		}

		public User GetCurrentUser()
		{
			return this.currentUserObj;
		}

		/// <summary>
		/// The new collection is fully loaded before the field is replaced, so if loading throws
		/// the previous categories stay in place.
		/// </summary>
		private void GetActionCategories()
		{
			ActionCategories actionCategories = new ActionCategories();
			actionCategories.GetActionCategories(this);
			this.actionCategoriesCollection = actionCategories;
		}

		/// <summary>
		/// As with the categories, the field is replaced only after a successful load, so a
		/// throwing load keeps the old converters.
		/// </summary>
		private void GetActionConverters()
		{
			ActionConverters actionConverters = new ActionConverters();
			actionConverters.GetActionConverters(this);
			this.actionConvertersCollection = actionConverters;
		}

		/// <summary>
		/// Reloads the current user from the Noah client; null when nobody is logged on.
		/// </summary>
		void userObj_RefreshUser(object obj, UserRefreshEventArg e)
		{
			// The field is cleared first, so when the client reports no current user, CurrentUser
			// becomes null.
			this.currentUserObj = null;
			IUser user = this.m_root.GetUser(NCUserOption.eUserCurrent);
			if (user != null)
			{
				this.currentUserObj = new User(this.m_root.InstanceID, user);
				// Each new User gets this same handler, so later refreshes keep replacing the
				// current user.
				this.currentUserObj.RefreshUser += new User.UserRefreshHandler(this.userObj_RefreshUser);
			}
		}

		/// <summary>
		/// Null when the Noah client has no user with the login name.
		/// </summary>
		public User GetUser(string LoginName)
		{
			User user = null;
			IUser nCUser = this.m_root.GetUser(LoginName);
			if (nCUser != null)
			{
				user = new User(this.m_root.InstanceID, nCUser);
			}
			return user;
		}

		/// <summary>
		/// Reads the manufacturers from the Noah client; they are also the module manager's.
		/// </summary>
		private void GetManufactures()
		{
			// The client call fills m_root._manufacturers, which the next line wraps, so the two
			// steps must stay in this order.
			this.m_root.GetManufactures();
			Manufacturers manufacturers = new Manufacturers(this.m_root.InstanceID, this.m_root._manufacturers);
			this.manufacturersCollection = manufacturers;
			Managers.NoahManager.Manufacturers = manufacturers;
		}

		private void GetModuleAliases()
		{
			// The client call fills m_root._moduleAliases before it is wrapped here.
			this.m_root.GetModuleAliases();
			ModuleAliases moduleAliases = new ModuleAliases(this.m_root.InstanceID, this.m_root._moduleAliases);
			this.moduleAliasesCollection = moduleAliases;
		}

		/// <summary>
		/// A linear scan of modulesCollection. With duplicate IDs the last match wins, and no match
		/// gives null. The only caller, AddAction, checks modulesCollection for null before
		/// calling.
		/// </summary>
		private Module GetModuleFromID(int moduleId)
		{
			Module module = null;
			foreach (Module listed in this.modulesCollection)
				if (listed.ModuleID == moduleId)
					module = listed;
			return module;
		}

		/// <summary>
		/// Reads the module categories from the Noah client; they are also the module manager's.
		/// </summary>
		private void GetModuleCategories()
		{
			// The client call fills m_root._moduleCategories before it is wrapped and shared with
			// the module manager.
			this.m_root.GetModuleCategories();
			ModuleCategories moduleCategories = new ModuleCategories(this.m_root.InstanceID, this.m_root._moduleCategories);
			this.moduleCategoriesCollection = moduleCategories;
			Managers.NoahManager.ModuleCategories = moduleCategories;
		}

		private void GetRunningModules()
		{
			// Wraps the client's current running modules in a new collection. It is rebuilt after
			// every module connect or disconnect instead of being updated in place.
			this.runningModulesCollection = new RunningModules(this.m_root.InstanceID, this.m_root.RunningModules, this);
		}

		/// <summary>
		/// The collection is loaded with the current converters and module list, so the converters
		/// should be loaded first. The event handler is attached to each new collection because
		/// each one replaces the field.
		/// </summary>
		private void GetUnboundActions()
		{
			UnboundActions unboundActions = new UnboundActions();
			unboundActions.GetUnboundActions(this, this.actionConvertersCollection, this.modulesCollection);
			unboundActions.UnBoundActionEvent += this.UnboundActions_UnBoundActionEvent;

			this.unboundActionsCollection = unboundActions;
		}

		/// <summary>
		/// The collections of actions a connected module reads: categories, converters, unbound
		/// actions and data types.
		/// </summary>
		internal void InitializeActionCollections()
		{
			// The order matters here, because GetUnboundActions reads the converters loaded just
			// before it. On the first connect modulesCollection is still null at this point, since
			// InitializeConnected loads the modules only afterwards.
			this.GetActionCategories();
			this.GetActionConverters();
			this.GetUnboundActions();
			// Wraps the data types held by the connection in m_root._dataTypes.
			this.dataTypeCollection = new DataTypes(this.m_root.InstanceID, this.m_root._dataTypes);
		}

		/// <summary>
		/// The add, remove, restore and purge requests of a session's Actions go to the Noah client;
		/// the Noah client's events then tell the module. Requests of other instances are not ours.
		/// </summary>
		private void BusinessSystem_ActionEvent(object sender, BSEventArgs e)
		{
			// BusinessSystem.ActionEvent is static, so every live instance receives every request.
			// Dispose sets m_root to null, so a disposed instance drops these events too.
			if (this.m_root == null || e.BusinessSystem.InstanceID != this.m_root.InstanceID)
			{
				return;
			}
			// The event context of this instance's session holds the requesting collection and its
			// actions.
			BSEventContext context = Session.GetInstance(e.BusinessSystem.InstanceID).EventContext;
			Actions source = context.Source as Actions;
			// The session is the parent of the requesting Actions when it has one; otherwise it is
			// the current session.
			Session session = source != null && source.Parent != null ? source.Parent : this.currentSessionObj;
			foreach (Action action in (Action[])context.Actions)
			{
				switch (e.EventType)
				{
					case NCActionEventType.ACTION_ADDED:
						this.AddAction(action, session);
						break;
					case NCActionEventType.ACTION_REMOVED:
						this.RemoveAction(action, session);
						// Removed is set on the local object only after the client call returns,
						// so a throwing call leaves the flag unchanged.
						action.Removed = true;
						break;
					case NCActionEventType.ACTION_RESTORED:
						this.RestoreAction(action, session);
						action.Removed = false;
						break;
					case NCActionEventType.ACTION_PURGED:
						this.PurgeAction(action, session);
						break;
				}
			}
		}

		/// <summary>
		/// An unbound action added to the collection is added at the Noah client. Remove, restore and
		/// purge go through HandleEventFromNoahClient, which passes them to the Noah client and on to
		/// the module.
		/// </summary>
		private void UnboundActions_UnBoundActionEvent(string eventType, object item, UnboundActions source)
		{
			// item is either the UnboundAction itself or an int index into source.
			UnboundAction unboundAction = item as UnboundAction ?? source[(int)item];
			BusinessAPIEventArg eventArg = new BusinessAPIEventArg();
			eventArg.UnboundAction = unboundAction;
			// The event names are compared exactly, case included. The added event spells UnBound
			// with a capital B, while the other three spell it Unbound.
			switch (eventType)
			{
				case "EventUnBoundActionAdded":
					// An add goes to the client and to the local collection and raises nothing
					// here. Any name not listed is ignored.
					this.AddUnboundAction(unboundAction);
					return;
				case "EventUnboundActionRemoved":
					eventArg.EventType = BusinessAPI.NOAHEventType.UnBoundActionRemoved;
					break;
				case "EventUnboundActionRestored":
					eventArg.EventType = BusinessAPI.NOAHEventType.UnBoundActionRestored;
					break;
				case "EventUnboundActionPurged":
					eventArg.EventType = BusinessAPI.NOAHEventType.UnBoundActionPurged;
					break;
				default:
					return;
			}
			// The arg carries only the unbound action and the event type, and source is passed as
			// the sender.
			this.m_root_NewNoahClientEvent(source, eventArg);
		}

		private bool HandleEventFromNoahClient(BusinessAPIEventArg eventArg)
		{
			// Enum.GetName returns null for a number outside NOAHEventType, so only named events
			// are logged. The switch still runs for the others, and they fall to default.
			if (Enum.GetName(typeof(BusinessAPI.NOAHEventType), eventArg.EventType) != null)
			{
				BusinessAPI.log.Debug(Enum.GetName(typeof(BusinessAPI.NOAHEventType), eventArg.EventType));
			}
			// Each case updates local state. Broadcast then decides whether
			// m_root_NewNoahClientEvent re-raises a copy. Cases that return without setting
			// Broadcast leave the value the event arrived with.
			switch (eventArg.EventType)
			{
				case BusinessAPI.NOAHEventType.ActionsAdded:
				case BusinessAPI.NOAHEventType.ActionRemoved:
				case BusinessAPI.NOAHEventType.ActionRestored:
				case BusinessAPI.NOAHEventType.ActionPurged:
				case BusinessAPI.NOAHEventType.ActionUpdated:
				case BusinessAPI.NOAHEventType.ActionActivated:
				case BusinessAPI.NOAHEventType.ActionRefsDeleted:
				case BusinessAPI.NOAHEventType.ActionRefsUpdated:
				{
					// Action events go to the client once, through RefreshCurrentActionCollection.
					this.RefreshCurrentActionCollection(eventArg);
					// Broadcast is cleared because the event has just been raised directly;
					// leaving it set would deliver the event to subscribers twice.
					eventArg.Broadcast = false;
					return false;
                }
                case BusinessAPI.NOAHEventType.PatientChanged:
				{
					// The Noah client has switched its current patient: it becomes the module's
					// current patient, with its latest session as the current session.
					if (this.currentPatientObj == null || this.currentPatientObj.ID != eventArg.PatientID)
					{
						IPatient patient = this.m_root.GetCurrentPatient();
						// When the client has no current patient, both the patient and the session
						// are cleared.
						if (patient == null)
						{
							this.SetNoCurrentPatient();
						}
						else
						{
							// The new patient gets the current module list and the mobile apps
							// last read through MobileApps.
							this.currentPatientObj = new Patient(this.m_root.InstanceID, patient, this.modulesCollection, this.mobileAppsCollection, this);
							this.currentSessionObj = this.currentPatientObj.GetLatestSession();
						}
					}
					eventArg.Broadcast = true;
					return false;
				}
                case BusinessAPI.NOAHEventType.SessionAdded:
				{
					throw new Exception("TBD: refresh session object and raise event");
                }
                case BusinessAPI.NOAHEventType.UserChanged:
				{
					// The event goes straight to the subscribers using the original arg, not a
					// copy.
					this.BusinessAPIEvent(this, eventArg);
					return false;
                }
                case BusinessAPI.NOAHEventType.HIPAALogChanged:
				{
					throw new Exception("TBD: refresh HIPAA Log collection and raise event");
                }
                case BusinessAPI.NOAHEventType.LanguageChanged:
				{
					throw new Exception("TBD: set language and raise event");
                }
                case BusinessAPI.NOAHEventType.RegionChanged:
				{
					throw new Exception("TBD: set Region and raise event");
                }
                case BusinessAPI.NOAHEventType.ModuleAdded:
				case BusinessAPI.NOAHEventType.ModuleRemoved:
				case BusinessAPI.NOAHEventType.ModuleUpdated:
				{
					// Any module change reloads the module list, re-filters it with an empty filter
					// and raises ModuleFilterChanged.
					this.m_root.RefreashModuleList();
					// Besides the module list, InitializeModulesList also reloads the module
					// categories and aliases, so any module change refreshes those as well.
					this.InitializeModulesList();
					this.ModuleListNew_NewModuleList(this, new ModuleFilterEventArg());
					eventArg.Broadcast = true;
					return false;
                }
                case BusinessAPI.NOAHEventType.ModuleConnected:
				{
					// A started module joins its module's running modules and the running-module list.
					Module module = this.moduleListNew == null ? null : this.moduleListNew[eventArg.ModuleID, null];
					// The module is looked up by ModuleID alone, with null as the second index.
					// When the ID is unknown or the list has not been built, the bookkeeping is
					// skipped, but the running-module collection is still rebuilt.
					if (module != null)
					{
						module.AddModuleToListOfRunningModules(new RunningModule(eventArg.ModuleID, eventArg.RunningModuleID));
						// RunningInstances is recounted from the module's list after the add, not
						// incremented.
						module.RunningInstances = module.RunningModules.Count;
					}
					this.GetRunningModules();
					eventArg.Broadcast = true;
					return false;
				}
				case BusinessAPI.NOAHEventType.ModuleDisconnected:
				{
					// The running module is removed from the module list by its module ID and
					// running-module ID.
					if (this.moduleListNew != null)
						this.moduleListNew.RemoveRunningModule(new RunningModule(eventArg.ModuleID, eventArg.RunningModuleID));
					this.GetRunningModules();
					eventArg.Broadcast = true;
					return false;
				}
                case BusinessAPI.NOAHEventType.ActionConverterAdded:
				case BusinessAPI.NOAHEventType.ActionConverterRemoved:
				{
					// The new converter list is put on the arg, so the broadcast copy carries it
					// to subscribers.
					this.GetActionConverters();
					eventArg.ActionConverters = this.actionConvertersCollection;
					eventArg.Broadcast = true;
					return false;
                }
                case BusinessAPI.NOAHEventType.UnBoundActionRemoved:
				{
					// The unbound action is mapped to its client object and the request goes to
					// the client. Restore and purge below follow the same pattern.
					this.RemoveUnboundAction(eventArg.UnboundAction);
					eventArg.Broadcast = true;
					return false;
                }
                case BusinessAPI.NOAHEventType.UnBoundActionRestored:
				{
					this.RestoreUnboundAction(eventArg.UnboundAction);
					eventArg.Broadcast = true;
					return false;
                }
                case BusinessAPI.NOAHEventType.UnBoundActionPurged:
				{
					this.PurgeUnboundAction(eventArg.UnboundAction);
					eventArg.Broadcast = true;
					return false;
                }
                case BusinessAPI.NOAHEventType.UnBoundActionAdded:
				case BusinessAPI.NOAHEventType.UnBoundActionUpdated:
				{
					// Unbound adds and updates change nothing here. They reach subscribers only if
					// they arrived with Broadcast already set.
					return true;
                }
                case BusinessAPI.NOAHEventType.ServerConnectionLostReconnecting:
				{
					// Only the shared state changes. Subscribers see this event only if it arrived
					// with Broadcast set.
					BusinessAPI.currentConnectionState = BusinessAPI.NOAHConnectionState.NOAH_CONNECTION_SERVERCONNECTIONLOST;
					return true;
				}
				case BusinessAPI.NOAHEventType.ServerReconnected:
				case BusinessAPI.NOAHEventType.StateReetsablished:
				{
					BusinessAPI.currentConnectionState = BusinessAPI.NOAHConnectionState.NOAH_CONNECTION_SERVERRECONNECTED;
					// reInit runs after the state is set to reconnected and reloads the categories
					// and the module list.
					this.reInit();
					return true;
				}
				case BusinessAPI.NOAHEventType.StorageUpdated:
				case BusinessAPI.NOAHEventType.StoragePurged:
				{
					return true;
				}
				case BusinessAPI.NOAHEventType.ActionCategoriesUpdated:
				{
					// The categories are reloaded so that later AddAction, remove, restore and
					// purge calls use the new set.
					this.GetActionCategories();
					return true;
				}
				case BusinessAPI.NOAHEventType.EnableEtona:
				{
					// The request travels as a ModuleCloseArgServer with one empty parameter
					// string. Its callback goes to ModuleClosure_CloseModule, which raises
					// CloseModule.
					ModuleCloseArgServer moduleCloseArgServer = new ModuleCloseArgServer();
					string[] parameterStrings = new string[1];
					parameterStrings[0] = "";
					moduleCloseArgServer.ParameterString = parameterStrings;
					ModuleClosureCallWaiter closureWaiter = new ModuleClosureCallWaiter();
					closureWaiter.CloseModule += new ModuleClosureCallbackDelegate(this.ModuleClosure_CloseModule);
					ModuleCallClose moduleCallClose = new ModuleCallClose(closureWaiter.CloseModule);
					// The event is raised to subscribers when the call fails, when there is no
					// response, when the response is not a string, or when it is exactly the
					// string checked below. Any other string response ends the case without
					// raising it.
					if (this.m_root.SetNoahObject(moduleCloseArgServer, moduleCallClose))
					{
						if (moduleCloseArgServer.ModuleResponse == null)
						{
							this.BusinessAPIEvent(this, eventArg);
							return false;
						}
						string response = moduleCloseArgServer.ModuleResponse as string;
						if (response != null)
						{
							if (response != "DeactivateICE.exe")
							{
								return false;
							}
							this.BusinessAPIEvent(this, eventArg);
							return false;
						}
						else
						{
							this.BusinessAPIEvent(this, eventArg);
							return false;
						}
					}
					else
					{
						this.BusinessAPIEvent(this, eventArg);
						return false;
                    }
				}
				// The Etona, GPDP, resume/suspend, mobile, settings, connection-lost and
				// patient-deleted events from here on change nothing locally. They are re-raised
				// by m_root_NewNoahClientEvent because Broadcast is set.
				case BusinessAPI.NOAHEventType.EtonaEnabled:
				case BusinessAPI.NOAHEventType.EtonaDisabled:
				{
					eventArg.Broadcast = true;
					return false;
				}
				case BusinessAPI.NOAHEventType.GPDPEvent:
				{
					eventArg.Broadcast = true;
					return false;
				}
				case BusinessAPI.NOAHEventType.PatientSetupUpdated:
				case BusinessAPI.NOAHEventType.PatientSetupDeleted:
				{
					return true;
				}
				case BusinessAPI.NOAHEventType.ResumeSuspendStartRecover:
				{
					eventArg.Broadcast = true;
					return false;
				}
				case BusinessAPI.NOAHEventType.ResumeSuspendEndRecover:
				{
					eventArg.Broadcast = true;
					return false;
				}
				case BusinessAPI.NOAHEventType.MobileAppAdded:
				case BusinessAPI.NOAHEventType.MobileAppRemoved:
				case BusinessAPI.NOAHEventType.MobileLANEnabled:
				case BusinessAPI.NOAHEventType.MobileLANDisabled:
				{
					eventArg.Broadcast = true;
					return false;
                }
                case BusinessAPI.NOAHEventType.GlobalClientSettingsChanged:
                    {
                        eventArg.Broadcast = true;
                        return false;
                    }
                case BusinessAPI.NOAHEventType.ServerConnectionLost:
                    {
                        eventArg.Broadcast = true;
                        return false;
				}
            case BusinessAPI.NOAHEventType.PatientDeleted:
                {
                    eventArg.Broadcast = true;
                    return false;
                }
            case NOAHEventType.AlertAdded:case NOAHEventType.AlertUpdated:case NOAHEventType.AlertArchived:
                {
                        // The client's alert is converted into this API's DashboardAlert before
                        // the broadcast. The client form stays on the arg as well.
                        if (eventArg.NCDashboardAlert != null)
                            eventArg.DashboardAlert = this.ToDataBAPIDashboadAlert(eventArg.NCDashboardAlert);
                        eventArg.Broadcast = true;
                        return false;
                    }
            default:
                {
					// Events not listed change nothing here. They are re-raised only if they
					// arrived with Broadcast set.
					return true;
                }
            }
        }

		/// <summary>
		/// For an event about another patient it asks the connection to disconnect and returns
		/// false; for the current patient it returns true. currentPatientObj must be set before
		/// calling.
		/// </summary>
		private bool SendEventToClient(int patientId)
		{
			bool flag;
			if (patientId != this.currentPatientObj.ID)
			{
				this.m_root.RequestToDisconnectFromNoah = true;
				flag = false;
			}
			else
			{
				flag = true;
			}
			return flag;
		}

		/// <summary>
		/// Reads the module categories, aliases and modules from the Noah client; a close request of
		/// one of the modules goes to the caller and to the Noah client.
		/// </summary>
		private void InitializeModulesList()
		{
			// Categories and aliases are reloaded on every call, not only the module list.
			// getModules gives the unfiltered list that every later filter starts from.
			this.GetModuleCategories();
			this.GetModuleAliases();
			this.moduleListNew = new Modules(this.m_root.InstanceID, true);
			this.moduleListNew.CloseModule += new Modules.ModuleClose(this.mods_CloseModule);
			this.moduleListNew.NewModuleList += new Modules.ModuleFilterUpdateHandler(this.ModuleListNew_NewModuleList);
            this.modulesCollectionInitial = this.moduleListNew.getModules();
        }

		private void InitializeUnboundActionCollection()
		{
			// Loads the converters and starts an empty unbound-action collection. Unlike
			// GetUnboundActions, it does not read unbound actions from the client and does not
			// hook UnBoundActionEvent.
			this.GetActionConverters();
			this.unboundActionsCollection = new UnboundActions();
		}

		private void m_root_NewNoahClientEvent(object obj, BusinessAPIEventArg e)
		{
			// The handler runs first and may fill in the arg, for example converters or a
			// dashboard alert, and set Broadcast. The copy below is made afterwards, so it carries
			// those changes.
			this.HandleEventFromNoahClient(e);
			if (e.Broadcast)
			{
				// Subscribers get a new arg copied field by field, with e.Action as the single
				// element of Actions.
				BusinessAPIEventArg businessAPIEventArg = new BusinessAPIEventArg();
				businessAPIEventArg.EventType = e.EventType;
				Action[] action = new Action[1];
				action[0] = e.Action;
				businessAPIEventArg.Actions = action;
				businessAPIEventArg.Broadcast = e.Broadcast;
				businessAPIEventArg.DisplayName = e.DisplayName;
				businessAPIEventArg.FirstNameRef = e.FirstNameRef;
				businessAPIEventArg.LastNameRef = e.LastNameRef;
				businessAPIEventArg.ManufacturerName = e.ManufacturerName;
				businessAPIEventArg.ModuleName = e.ModuleName;
				businessAPIEventArg.MRNRef = e.MRNRef;
				businessAPIEventArg.PatientID = e.PatientID;
				businessAPIEventArg.Sender = e.Sender;
				businessAPIEventArg.SessionID = e.SessionID;
				businessAPIEventArg.ModuleID = e.ModuleID;
				businessAPIEventArg.RunningModuleID = e.RunningModuleID;
				businessAPIEventArg.ModuleState = e.ModuleState;
				businessAPIEventArg.ModuleStateArg = e.ModuleStateArg;
				businessAPIEventArg.UserRelated = e.UserRelated;
				businessAPIEventArg.DashboardAlert = e.DashboardAlert;
				businessAPIEventArg.NCDashboardAlert = e.NCDashboardAlert;
				businessAPIEventArg.UnboundAction = e.UnboundAction;
				businessAPIEventArg.ActionConverters = e.ActionConverters;
				businessAPIEventArg.CloseModuleArg = e.CloseModuleArg;
				businessAPIEventArg.CustomEventData = e.CustomEventData;
				this.OnRaiseEvent(businessAPIEventArg);
			}
		}

		private void mods_CloseModule(object obj, ModuleClosureArg e)
		{
            // Subscribers are told first. Only after BusinessAPIEvent returns is the client asked
            // to close the running module.
            BusinessAPIEventArg businessAPIEventArg = new Privevex.Noah.BusinessAPI.BusinessAPIEventArg
            {
                EventType = Privevex.Noah.BusinessAPI.BusinessAPI.NOAHEventType.CloseModule,
                CloseModuleArg = e,
                ModuleID = e.ModuleID,
                RunningModuleID = e.RunningModuleID
            };
            this.BusinessAPIEvent(this, businessAPIEventArg);
            this.m_root.CloseModule(e.ModuleID, e.RunningModuleID);
        }

		private void ModuleClosure_CloseModule(object obj, ModuleClosureArg e)
		{
			// Unlike mods_CloseModule, only CloseModuleArg is set here. ModuleID and
			// RunningModuleID keep their defaults, and the client is not asked to close anything.
			BusinessAPIEventArg businessAPIEventArg = new BusinessAPIEventArg();
			businessAPIEventArg.EventType = BusinessAPI.NOAHEventType.CloseModule;
			businessAPIEventArg.CloseModuleArg = e;
			this.BusinessAPIEvent(this, businessAPIEventArg);
		}

		private void ModuleListNew_NewModuleList(object sender, ModuleFilterEventArg e)
		{
            // The manufacturers are reloaded first because FilterModules takes them. The filter is
            // applied to modulesCollectionInitial, so InitializeModulesList must already have run.
            this.GetManufactures();
            this.modulesCollection = this.modulesCollectionInitial.FilterModules(e.ModuleFilter, this.manufacturersCollection, this);
            BusinessAPIEventArg businessAPIEventArg = new BusinessAPIEventArg();
			businessAPIEventArg.EventType = BusinessAPI.NOAHEventType.ModuleFilterChanged;
			this.OnRaiseEvent(businessAPIEventArg);
		}

		private void ModuleRemoved_RemoveModule(object sender, ModuleRemovedEventArg e)
		{
			if (this.modulesCollection == null)
			{
				return;
			}
			// The index starts at Length and counts down. The bounds check skips i == Length, and
			// going downward means a removal does not shift modules still to be checked. With
			// three modules, i = 3 is skipped and 2, 1 and 0 are compared; every module with the
			// removed ID is removed.
			for (int i = this.modulesCollection.Length; i >= 0; i--)
			{
                if (i < this.modulesCollection.Length)
                {
                    Module item = this.modulesCollection[i];
                    if (e.RemovedModule.ModuleID != item.ModuleID)
                    {
                        continue;
                    }
                    this.modulesCollection.Remove(item);
                }
            }
        }

		private void OnRaiseEvent(BusinessAPIEventArg arg)
		{
			this.BusinessAPIEvent(this, arg);
		}

		private void PurgeAction(Action action, Session session)
		{
			// The action is mapped back to its client IAction through the categories and the
			// client is asked to purge it. Remove and restore below work the same way.
			IAction nCActionFromAction = this.actionCategoriesCollection.GetNCActionFromAction(action);
			this.m_root.PurgeNoahObject(nCActionFromAction, null);
		}

		private void PurgeUnboundAction(UnboundAction action)
		{
			// Unbound actions are mapped back through the unbound-action collection instead of the
			// categories.
			IUnBoundAction nCUnboundActionFromUnboundAction = this.unboundActionsCollection.GetNCUnboundActionFromUnboundAction(action);
			this.m_root.PurgeNoahObject(nCUnboundActionFromUnboundAction, null);
		}

		private void RefreshCurrentActionCollection(BusinessAPIEventArg eventArg)
		{
            // Raises the action event unchanged to subscribers; no collection is reloaded here.
            this.BusinessAPIEvent(this, eventArg);
        }

		private void reInit()
		{
			// Runs on reconnect. Categories and modules are read again and re-filtered with an
			// empty filter, which raises ModuleFilterChanged. Converters, unbound actions and the
			// current patient are left as they were.
			this.GetActionCategories();
			this.InitializeModulesList();
			this.ModuleListNew_NewModuleList(this, new ModuleFilterEventArg());
		}

		private void RemoveAction(Action action, Session session)
		{
			IAction nCActionFromAction = this.actionCategoriesCollection.GetNCActionFromAction(action);
			this.m_root.RemoveNoahObject(nCActionFromAction, null);
		}

		private void RemoveUnboundAction(UnboundAction unboundAction)
		{
			IUnBoundAction nCUnboundActionFromUnboundAction = this.unboundActionsCollection.GetNCUnboundActionFromUnboundAction(unboundAction);
			this.m_root.RemoveNoahObject(nCUnboundActionFromUnboundAction, null);
		}

		private void RestoreAction(Action action, Session session)
		{
			IAction nCActionFromAction = this.actionCategoriesCollection.GetNCActionFromAction(action);
			this.m_root.RestoreNoahObject(nCActionFromAction, null);
		}

		private void RestoreUnboundAction(UnboundAction action)
		{
			IUnBoundAction nCUnboundActionFromUnboundAction = this.unboundActionsCollection.GetNCUnboundActionFromUnboundAction(action);
			this.m_root.RestoreNoahObject(nCUnboundActionFromUnboundAction, null);
		}

		public void PutStaticCallContext(string CallContext)
		{
			// Sets a static value of communication, so it applies to the whole process, not just
			// this instance.
			communication.ModuleInitialCallContext = CallContext;
		}

		private void SetLanguageID()
		{
			// Copies the language the connection reports; InitializeConnected calls this.
			this.currentLanguageID = this.m_root.LanguageID;
		}

		[Obsolete]
		public void SetObject(object obj)
		{
			this.m_root.SetNoahObject(obj, null);
		}

		private void SetRegionID()
		{
			this.currentRegionID = this.m_root.RegionID;
		}

		#region	IDispose()
		public void Dispose()
		{
			//	This is to dispose any remaining resource...!!
			BusinessSystem.ActionEvent -= this.BusinessSystem_ActionEvent;
			// m_root is disposed and cleared. Calling Dispose again only repeats the unsubscribe
			// above, which then does nothing.
			if (this.m_root != null)
			{
				this.m_root.Dispose();
				this.m_root = null;
			}
		}
		#endregion

        #region get number of clients currently connected to Noah
        public int GetNumberOfConnectedNoahClients()
        {
            return m_root.GetNumberOfConnectedNoahClients();

        }
        #endregion

        #region get list of pc clients currently connected to Noah
        public List<ConnectedPcClientInfo> GetListOfConnectedPcClients()
        {
            var ret = m_root.GetListOfConnectedPcClients();
            // A null from the client stays null; otherwise the result is copied into a new List.
            if (ret == null) return null;
            return ret.ToList();
        }

        #endregion


        #region	GetPreference(int, out object)
        public void GetPreference(int dwID, out object preference)
		{
			this.m_root.GetPreference(dwID, out preference, null);
		}
		#endregion

		#region	GetReportGenerator()
		[Obsolete()]
		public void GetReportGenerator()
		{
		}
		#endregion

		#region	HandleNoahDataWrapper(ref object)
		/// <summary>
		/// A NoahDataWrapper holding report template administrators is replaced by them; any other
		/// object stays as it is.
		/// </summary>
		public void HandleNoahDataWrapper(ref object obj)
		{
            // The type name is matched ordinally, ignoring case. On a match the wrapper's bytes
            // are deserialized into a new object constructed with a null argument.
            NoahDataWrapper wrapper = obj as NoahDataWrapper;
            if (wrapper != null && wrapper.ObjType.Equals("Privevex.Noah.ReportTemplatesRelease3.ReportTemplateAdmins"
                   , StringComparison.OrdinalIgnoreCase))
            {
                Privevex.Noah.ReportTemplatesRelease3.ReportTemplateAdmins rec = new Privevex.Noah.ReportTemplatesRelease3.ReportTemplateAdmins(null);
                byte[] bytes = wrapper.DataBytes;
                rec.Deserialize(ref bytes);
                obj = rec;
            }
        }
		#endregion

		#region	Initialize(IBSCallBack, NoahAppType)
		public void Initialize(IBSCallBack callBack, NoahAppType AppType)
		{
			// Same as the full overload with no server, port or token, so the static location
			// settings of communication stay as they are.
			this.Initialize(null, null, callBack, AppType);
		}
		#endregion

		#region	Initialize(string, int?, IBSCallBack, NoahAppType)
		public void Initialize(string ServerName, int? ServerTCPPort, IBSCallBack callBack, NoahAppType AppType)
		{
			// This will call the other initialize() method with no BSI token.
			this.Initialize(ServerName, ServerTCPPort, callBack, AppType, null, null, 0);
        }
		#endregion

		#region	Initialize(string, int?, IBSCallBack, NoahAppType, string, string, int)
		public void Initialize(string ServerName, int? ServerTCPPort, IBSCallBack callBack, NoahAppType AppType, string BPIToken, string IdPServerName, int IdPPortNo)
		{
			// The callback is subscribed before the AppType checks. If a check throws, the
			// subscription stays in place, and a retry does not subscribe it a second time.
			this.BusinessAPIEvent -= new BusinessAPIEventDelegate(callBack.BusinessAPIEvent);
			this.BusinessAPIEvent += new BusinessAPIEventDelegate(callBack.BusinessAPIEvent);

			// Wave4 - we need to make sure that the app type matches what is in the license.
			if (!Enum.IsDefined(typeof(NoahAppType), AppType))
			{
				// Wave4 - Need to extend if more app types are added.
				throw new ArgumentException("Invalid AppType, expected '" + NoahAppType.CareCoordinationSuite + "', '" + NoahAppType.FluidHealth + "' or '" + NoahAppType.NoahSuite + "'.");
            }
			// CheckNoahAppType reads LicenseInfo, which on first use fetches the license through a
			// separate connection. The error message names the licensed type.
			if (!CheckNoahAppType(AppType))
			{
				throw new ArgumentException("Invalid AppType, License require '" + LicenseInfo.CompanyLicense.Type + "'.");
			}

            // A port is applied only together with a non-blank server name. These are static
            // settings of communication, shared within the process.
            if (!String.IsNullOrWhiteSpace(ServerName))
            {
                communication.LocationSelection = ServerName;
                if (ServerTCPPort != null)
                {
                    communication.LocationTCPPort = (int)ServerTCPPort;
                }
            }
			communication.AppType = AppType;
            // The token, IdP server and IdP port are taken only when the token is non-blank;
            // otherwise IdPServerName and IdPPortNo are ignored.
            if (!string.IsNullOrWhiteSpace(BPIToken))
            {
                communication.InitialBPIToken = BPIToken;
                communication.InitialBPIIdpLocation = IdPServerName;
                communication.InitialBPIIdPPort = IdPPortNo;
            }
			// A false from Initialize throws NoahIsDownException before any state or collection is
			// set.
			if (!this.m_root.Initialize(null))
			{
				throw new NoahIsDownException("Noah:No data is found. Ensure the LocationSelection or Observer properties are set correctly.");
			}
			this.InitializeConnected();
		}

		/// <summary>
		/// What Initialize does once the Noah client is connected: the state, the module lists and
		/// the running modules, language, region and location.
		/// </summary>
		internal void InitializeConnected()
		{
			BusinessAPI.currentConnectionState = BusinessAPI.NOAHConnectionState.NOAH_CONNECTION_CONNECTED;
			this.InitializeActionCollections();

			// Modules, manufacturers and running modules are loaded only when no module list
			// exists yet, so a later call keeps the current filtered list. The first list comes
			// from RestoreAddNotWorking(null), not from FilterModules, so no ModuleFilterChanged
			// is raised.
			if (this.modulesCollection == null)
			{
				this.GetManufactures();
				this.InitializeModulesList();
				this.GetRunningModules();

                this.modulesCollection = this.modulesCollectionInitial.RestoreAddNotWorking(null);
			}
			this.SetLanguageID();
			this.SetRegionID();
			this.currentServerLocation = System.Net.Dns.GetHostName();
        }
        #endregion


		#region ReloadCurrentPatient()
		public void ReloadCurrentPatient()
		{
            // With no current patient nothing happens. Otherwise the patient is reloaded and its
            // latest session becomes current.
            if (currentPatientObj != null)
            {
                currentPatientObj.Reload();
                currentSessionObj = currentPatientObj.GetLatestSession();
            }
        }
		#endregion

		#region SetNoCurrentPatient()
		private void SetNoCurrentPatient()
		{
            currentPatientObj = null;
            currentSessionObj = null;
        }
		#endregion

		#region ToBusinessAPISwitchPatientRes(Privevex.Noah.ClientIF.SwitchPatientRes)
		private SwitchPatientRes ToBusinessAPISwitchPatientRes(Privevex.Noah.ClientIF.SwitchPatientRes res)
		{
			// Each client result maps to the member of the same meaning. A value with no case
			// throws an Exception whose message names SetCurrentPatientIDEx.
			switch (res)
			{
				case Privevex.Noah.ClientIF.SwitchPatientRes.patientSwitchOk:
					{
						return SwitchPatientRes.Ok;
					}
				case Privevex.Noah.ClientIF.SwitchPatientRes.patientSwitchModuleRefuseSwitch:
					{
						return SwitchPatientRes.ModuleRefuseSwitch;
					}
				case Privevex.Noah.ClientIF.SwitchPatientRes.patientSwitchModuleTooManyModulesRunning:
					{
						return SwitchPatientRes.TooManyModulesRunning;
					}
				case Privevex.Noah.ClientIF.SwitchPatientRes.patientSwitchLockedByAnotherUser:
					{
						return SwitchPatientRes.LockedByAnotherUser;
					}
				case Privevex.Noah.ClientIF.SwitchPatientRes.patientSwitchInProgress:
					{
						return SwitchPatientRes.PatientSwitchInProgress;
					}
				case Privevex.Noah.ClientIF.SwitchPatientRes.patientSwitchModulesNotAllowedToSwitchPatient:
					{
						return SwitchPatientRes.ModulesNotAllowedToSwitchPatient;
					}
			}
			throw new Exception("BusinessAPI.SetCurrentPatientIDEx");
        }

		#endregion


		/// <summary>
		/// Once the Noah client has switched, the patient is the current patient and its latest
		/// session the current session.
		/// </summary>
		public bool SetCurrentPatientID(int PatientID, out int LockedByUserID)
		{
            // A new Patient with no client data asks the client to switch. LockedByUserID comes
            // from Patient.SetCurrentPatient, and when the switch fails the current patient and
            // session stay as they were.
            Patient patient = this.NewCurrentPatient();
            bool ok =  patient.SetCurrentPatient(PatientID, out LockedByUserID);
            if (ok)
            {
                this.SetCurrentPatient(patient);
            }
            return ok;
        }

        public SwitchPatientRes SetCurrentPatientIDEx(int PatientID, out int LockedByUserID)
		{
            BusinessAPI.log.Debug("SetCurrentPatientID " + PatientID.ToString());
            Patient patient = this.NewCurrentPatient();
			// The client's result is returned after mapping, and only patientSwitchOk changes the
			// current patient.
			Privevex.Noah.ClientIF.SwitchPatientRes result = patient.SetCurrentPatientEx(PatientID, out LockedByUserID);
            if (result == Privevex.Noah.ClientIF.SwitchPatientRes.patientSwitchOk)
            {
                this.SetCurrentPatient(patient);
            }
			return ToBusinessAPISwitchPatientRes(result);
		}

        private Patient NewCurrentPatient()
        {
            // Built with no client patient, together with the current module list and the mobile
            // apps last read.
            return new Patient(this.m_root.InstanceID, null, this.modulesCollection, this.mobileAppsCollection, this);
        }

        private void SetCurrentPatient(Patient patient)
        {
            this.currentPatientObj = patient;
            this.currentSessionObj = patient.GetLatestSession();
        }

		public bool SetCurrentUserID(int userID)
        {
            // The public overload raises UserChanged on success.
            return this.SetCurrentUserID(userID, false);
        }

        /// <summary>
        /// quiet suppresses the UserChanged event. ValidateLogin uses this so that a login raises
        /// no event. CurrentUser is reloaded from the Noah client, which refuses (false) an unknown user.
        /// </summary>
        private Boolean SetCurrentUserID(int userID, Boolean quiet)
		{
            // A bare User with only its ID set is sent as the client's user object. The client
            // decides whether that user becomes current.
            User user = new User();
			user.ID = userID;
			bool ok = this.m_root.SetNoahObject(user.TheUser, null);
			// The refresh runs whether or not the client accepted. currentUserObj therefore ends
			// up as whatever the client reports as current, even after a refusal.
			user.RefreshUser += new User.UserRefreshHandler(this.userObj_RefreshUser);
			user.Refresh();
			if (!ok)
			{
				return false;
			}
			if (!quiet)
			{
				BusinessAPIEventArg businessAPIEventArg = new BusinessAPIEventArg();
				businessAPIEventArg.EventType = BusinessAPI.NOAHEventType.UserChanged;
				this.OnRaiseEvent(businessAPIEventArg);
			}
            return true;
        }

        public Boolean LogoffCurrentUserID()
        {
            return this.LogoffCurrentUserID(true);
        }

        public Boolean LogoffCurrentUserID(bool LogOffOnThisDevice)
        {
            NCUserLogOff logOff;
            // true logs off the open session on this device, and false logs off all sessions of
            // the user. The local user is cleared and true is returned in both cases.
            if (LogOffOnThisDevice)
            {
                logOff = NCUserLogOff.USERLOGOFF_OPEN_SESSION;
            }
            else
            {
                logOff = NCUserLogOff.USERLOGOFF_ALL_SESSIONS;
            }
            this.m_root.LogOff(logOff);
            this.currentUserObj = null;
            return true;
        }

        public bool ValidateLogin(string LoginName, object Password, out int UserID)
		{
			// Guid.Empty is passed as the tenant.
			return this.ValidateLogin(Guid.Empty, LoginName, Password, out UserID);
        }

        public bool ValidateLogin(Guid TenantId, string LoginName, object Password, out int UserID)
        {
            // UserID stays 0 unless the login succeeds. After a successful login the user is made
            // current quietly, and that result is what is returned, so true means both steps
            // worked.
            UserID = 0;
            NCUsers users = this.m_root.GetUsers();
            bool ret = users.Login(LoginName, Password, TenantId, out int outUserId);
            if (ret)
            {
                UserID = outUserId;
                return SetCurrentUserID(UserID, true);
            }
            return ret;
        }

        public object NoahCallContext
		{
			get
			{
				return this.m_root.CallContext;
			}
			set
			{
				this.m_root.CallContext = value;
			}
		}

		public void SendNotification(object Notification)
		{
            this.m_root.SendNotification(Notification);
        }


        public void SetPreference(int dwID, object preference, bool allowUpdate)
		{
            m_root.SetPreference(dwID, preference, allowUpdate);
        }

        public bool StartNoahGUI()
		{
            return true;
        }

        public bool LockPatientIDForDelete(int PatientID, out int LockedByUserID)
        {
            LockedByUserID = 0;
            // A new Patients collection does the locking. LockedByUserID is 0 unless the call sets
            // it.
            Patients patients = new Patients();
            return patients.LockPatientIDForDelete(PatientID, out LockedByUserID, this);
        }

        public PatientLockFail[] LockPatientIDsForDelete(int[] PatientIDs)
        {
            // All locks of one call are taken under the static PatientLock, so concurrent bulk
            // calls within this process do not interleave.
            lock (PatientLock)
            {
                Patients patients = new Patients();
                return patients.LockPatientIDsForDelete(PatientIDs, this);
            }
        }

        public bool UnlockPatientID(int PatientID)
        {
            Patients patients = new Patients();
            return patients.UnlockPatientID(PatientID, this);
        }

        public int[] UnlockPatientIDs(int[] PatientIDs)
        {
            Patients patients = new Patients();
            return patients.UnlockPatientIDs(PatientIDs, this);
        }

        public void ModulesCanSetPatient(bool Enable)
        {
            // The flag property is set on the connection before the client is told.
            m_root.WaveSpecificsAreFlagSet = Enable;
            m_root.ModulesCanSetPatient(Enable);
        }

        public static NoahProperties GetNoahProperties()
        {
            // Static: it loads the properties without using any instance's connection.
            return NoahProperties.Load();
        }

        public object DataAccessNoLogin(object obj)
        {
            // obj goes by ref and may be changed by the call. No wrapper gives null, and a wrapper
            // holding report template admins gives the deserialized object. Any other wrapper
            // gives obj as the call left it, not the wrapper.
            NoahDataWrapper result = m_root.DataAccessNoLogin(ref obj);
            if (result == null)
                return null;

            if (result.ObjType.Equals("Privevex.Noah.ReportTemplatesRelease3.ReportTemplateAdmins"
                   , StringComparison.OrdinalIgnoreCase))
            {
                Privevex.Noah.ReportTemplatesRelease3.ReportTemplateAdmins rec = new Privevex.Noah.ReportTemplatesRelease3.ReportTemplateAdmins(null);
                byte[] bytes = result.DataBytes;
                rec.Deserialize(ref bytes);
                return rec;
            }

            return obj;

        }


        #region Mobile/Web client settings related

        public void MobileAppEditPatientsEnable(bool Enable)
		{
			// The static flag is set as well as the client's. MobileAppEditPatientsEnabled reads
			// that static flag, not the client.
			communication.MobileAppEditPatientsEnable = Enable;
			this.m_root.SetMobileAppEditPatientsEnable(Enable);
		}

		public bool MobileAppEditPatientsEnabled()
		{
			return communication.MobileAppEditPatientsEnabled;
        }

        #endregion

        #region HIPAA log

        #region HIPAA log .. enable

        public void HIPAALogEnable(bool Enable)
		{
			// The instance flag, the static communication flag and the client are all set, but
			// HIPAALogEnabled reads only the instance flag.
			this.hipaaLogEnabled = new bool?(Enable);
			communication.HIPAALogEnable = Enable;
			this.m_root.SetHIPAALogEnable(Enable);
		}

        public bool HIPAALogEnabled
        {
            get
            {
                // Returns false until HIPAALogEnable is called on this instance, whatever the
                // client's setting is.
                return this.hipaaLogEnabled.GetValueOrDefault();
            }
        }
        #endregion


        #region	HIPAALogActionActivity(HIPAActionActivityInf, short, string, object)
        public void HIPAALogActionActivity(HIPAActionActivityInf ActivityInf, short ActionTypeCode, string Notes, object ProprietaryData)
		{
			// The action type code is added to the converted record before it is logged.
			Privevex.Noah.ClientIF.HIPAAActivityInf activityInf = HIPAALog.ConvertActionActivityInf(ActivityInf);
			activityInf.ActionTypeCode = ActionTypeCode;
			this.m_root.HIPAALogActivity(activityInf, Notes, ProprietaryData);
		}
		#endregion

		#region	HIPAALogPatientActivity(HIPAPatientActivityInf, string, string, int, string, object, string, string)
		public void HIPAALogPatientActivity(HIPAPatientActivityInf ActivityInf, string PatientFirstName, string PatientLastName, int PatientID, string Notes, object ProprietaryData, string PatientMiddleName, string PatientNo)
		{
			// The patient ID and name fields are written onto the converted record before it is
			// logged.
			Privevex.Noah.ClientIF.HIPAAActivityInf activityInf = HIPAALog.ConvertPatientActivityInf(ActivityInf);
			activityInf.PatientID = PatientID;
			activityInf.PatientFirstName = PatientFirstName;
			activityInf.PatientMiddleName = PatientMiddleName;
			activityInf.PatientLastName = PatientLastName;
			activityInf.PatientNo = PatientNo;
			this.m_root.HIPAALogActivity(activityInf, Notes, ProprietaryData);
		}
		#endregion

		#region	HIPAALogUserActivity(HIPAUserActivityInf, string, object)
		public void HIPAALogUserActivity(HIPAUserActivityInf ActivityInf, string Notes, object ProprietaryData)
		{
			this.m_root.HIPAALogActivity(HIPAALog.ConvertUserActivityInf(ActivityInf), Notes, ProprietaryData);
		}
		#endregion

		#region	HIPAALogSystemActivity(HIPAASystemActivityInf, string)
		public void HIPAALogSystemActivity(HIPAASystemActivityInf ActivityInf, string Notes)
		{
			// System activity is logged with no proprietary data.
			this.m_root.HIPAALogActivity(HIPAALog.ConvertSystemActivityInf(ActivityInf), Notes, null);
		}
		#endregion

        #region	HIPAALogRetrieveRecs(DateTime, DateTime)
        public List<HIPAALog> HIPAALogRetrieveRecs(DateTime StartDate, DateTime StopDate)
        {
            List<HIPAALog> logs = new List<HIPAALog>();
            // A null archive file reads the live records; HIPAALogRetrieveArchivedRecs passes a
            // file name instead.
            foreach (HIPAALogRecord rec in this.m_root.HIPAALogRetrieveRecs(StartDate, StopDate, null))
            {
                logs.Add(HIPAALog.FromRecord(rec));
            }
            return logs;
        }
        #endregion

        #region	HIPAALogRetrieveArchivedRecs(DateTime, DateTime, string)
        public List<HIPAALog> HIPAALogRetrieveArchivedRecs(DateTime StartDate, DateTime StopDate, string archiveFile)
        {
            List<HIPAALog> logs = new List<HIPAALog>();
            foreach (HIPAALogRecord rec in this.m_root.HIPAALogRetrieveRecs(StartDate, StopDate, archiveFile))
            {
                logs.Add(HIPAALog.FromRecord(rec));
            }
            return logs;
        }
        #endregion

        #region	HIPAALog..GetArchivedPath(int)
        private string HIPAALogGetArchivedPath(int InstanceID)
        {
            return null;
        }
        #endregion

        #region HIPAALog..SaveArchivedPath(int, string)
        private bool HIPAALogSaveArchivedPath(int InstanceID, string path)
        {
            return true;
        }
        #endregion

        #region	HIPAALog..GetArchivedFiles(int)
        private string[] HIPAALogGetArchivedFiles(int InstanceID)
        {
            return null;
        }
        #endregion

        #region	HippALog..ArchiveRecords(int, DateTime)
        private int HIPAALogArchiveRecords(int InstanceID, DateTime priorToDate)
        {
            return 0;
        }
        #endregion

        #region	HippALog..DeleteRecords(int, DateTime)
        private int HIPAALogDeleteRecords(int InstanceID, DateTime priorToDate)
        {
            return 0;
        }
        #endregion

        #region	HippALog..GetCapabilties(int)
        private HIPAALogCapabilities HIPAALogGetCapabilties(int InstanceID)
        {
            return default(HIPAALogCapabilities);
        }
        #endregion
        #endregion

        #region User Login & User Name & clients computer name


        public bool GetUserIDFromUserManager(out int UserID)
        {
            // UserID stays 0 and false is returned when the static commands are unavailable, when
            // the call fails, or when the ID is not an integer. The ID object goes through
            // ToString and int.TryParse, so 42 and "42" both give 42.
            UserID = 0;
            IStaticCmds cmds;
            object uid;
            bool ok = m_root.StaticCommands(out cmds);
            if (ok && cmds != null)
            {
                ok = cmds.GetCurrentUserID(out uid);
                if (ok)
                {
                    if (int.TryParse(uid.ToString(), out int intUserId))
                    {
                        UserID = intUserId;
                        return true;
                    }
                    return false;
                }
                else
                {
                    return false;
                }

            }
            else
            {
                return false;
            }
        }

        #endregion
        #region Noah Console Action Methods

        #region Common Methods

        private Privevex.Noah.ClientIF.NoahConsoleAction MapToNCAction(NoahConsoleAction Action)
        {
            // Any member without its own case maps to consoleActionShowBaloonTip, ShowBaloonTip
            // included. ActivateNoahConsole never reaches the client; NoahConsoleActionRequest
            // hands it to LaunchBrowserNoahES instead.
            switch (Action)
            {
                case BusinessAPI.NoahConsoleAction.ActivateHIPAALogPlugin:
                    {
                        return Privevex.Noah.ClientIF.NoahConsoleAction.consoleActionActivateHIPAALogPlugin;
                    }
                case BusinessAPI.NoahConsoleAction.ActivateBackupPlugin:
                    {
                        return Privevex.Noah.ClientIF.NoahConsoleAction.consoleActionActivateBackupPlugin;
                    }
                case BusinessAPI.NoahConsoleAction.ActivateInformationPlugin:
                    {
                        return Privevex.Noah.ClientIF.NoahConsoleAction.consoleActionActivateInformationPlugin;
                    }
                case BusinessAPI.NoahConsoleAction.ActivateUserAdministrationPlugin:
                    {
                        return Privevex.Noah.ClientIF.NoahConsoleAction.consoleActionActivateUserAdministrationPlugin;
                    }
                case BusinessAPI.NoahConsoleAction.ActivateLogUtilityPlugin:
                    {
                        return Privevex.Noah.ClientIF.NoahConsoleAction.consoleActionActivateLogUtilityPlugin;
                    }
                case BusinessAPI.NoahConsoleAction.ActivateNetworkToolConfigPlugin:
                    {
                        return Privevex.Noah.ClientIF.NoahConsoleAction.consoleActionActivateNetworkToolConfigPlugin;
                    }
                case BusinessAPI.NoahConsoleAction.ActivatePatientNumberingPlugin:
                    {
                        return Privevex.Noah.ClientIF.NoahConsoleAction.consoleActionActivatePatientNumberingPlugin;
                    }
                default:
                    {
                        return Privevex.Noah.ClientIF.NoahConsoleAction.consoleActionShowBaloonTip;
                    }
            }
        }

        private Privevex.Noah.ClientIF.NoahConsoleActionIcon MapToNCIcon(NoahConsoleActionIcon Icon)
        {
            // None and any value without a case map to consoleActionIconNone.
            switch (Icon)
            {
                case BusinessAPI.NoahConsoleActionIcon.Info:
                    {
                        return Privevex.Noah.ClientIF.NoahConsoleActionIcon.consoleActionIconInfo;
                    }
                case BusinessAPI.NoahConsoleActionIcon.Warning:
                    {
                        return Privevex.Noah.ClientIF.NoahConsoleActionIcon.consoleActionIconWarning;
                    }
                case BusinessAPI.NoahConsoleActionIcon.Error:
                    {
                        return Privevex.Noah.ClientIF.NoahConsoleActionIcon.consoleActionIconError;
                    }
                default:
                    {
                        return Privevex.Noah.ClientIF.NoahConsoleActionIcon.consoleActionIconNone;
                    }
            }
        }

        /// <summary>
        /// NoahConsoleActionRequest sends every member except ActivateNoahConsole through the
        /// client, after mapping it with MapToNCAction.
        /// </summary>
        public enum NoahConsoleAction
        {
            ShowBaloonTip,
            ActivateHIPAALogPlugin,
            ActivateBackupPlugin,
            ActivateInformationPlugin,
            ActivateUserAdministrationPlugin,
            ActivateLogUtilityPlugin,
            ActivateNetworkToolConfigPlugin,
            ActivatePatientNumberingPlugin,
            ActivateNoahConsole,
            ActivateNoahSoftwareUpdatesPlugin,
            ActivateNoahMobilePlugin
        }

        public enum NoahConsoleActionIcon
        {
            None,
            Info,
            Warning,
            Error
        }
        public bool NoahConsoleActionRequest(NoahConsoleAction Action, NoahConsoleActionIcon Icon, string Text, int Timeout)
        {
            Privevex.Noah.ClientIF.NoahConsoleAction action = this.MapToNCAction(Action);
            Privevex.Noah.ClientIF.NoahConsoleActionIcon mapToNCIcon = this.MapToNCIcon(Icon);
            // Both branches return true, so the outcome of the client call is not reported.
            if (Action != NoahConsoleAction.ActivateNoahConsole)
            {
                this.m_root.NoahConsoleActionRequest(action, mapToNCIcon, Text, Timeout);
                return true;
            }
            else
            {
                this.LaunchBrowserNoahES(action);
                return true;
            }
        }

        private void LaunchBrowserNoahES(Privevex.Noah.ClientIF.NoahConsoleAction NCAction)
        {
            try
            {
                // The temp folder and page are named from NoahES, plus _NoWin in remote access
                // mode, plus the instance ID. For example, instance 7 outside remote access gives
                // NoahES_7\NoahES_7.html under the temp path.
                string baseName = "NoahES";
                if (Module.RemoteAccessMode)
                {
                    baseName = string.Concat(baseName, "_NoWin");
                }
                IStaticCmds cmds = null;
                this.m_root.StaticCommands(out cmds);
                string url = cmds.NoahConsoleWebstationURL();
                // When the client has no webstation URL, nothing is opened.
                if (url != null)
                {
                    int InstanceID = cmds.GetInstanceID();
                    // The server name inside the URL is replaced by localhost.
                    url = url.Replace(cmds.ServerNameFromWSUrl, "localhost");
                    string name = string.Concat(baseName, "_", InstanceID);
                    string folder = Path.Combine(Path.GetTempPath(), name);
                    if (!Directory.Exists(folder))
                    {
                        Directory.CreateDirectory(folder);
                    }
                    string htmlFile = Path.Combine(folder, string.Concat(name, ".html"));
                    // The page is overwritten on each call and only redirects the browser to the
                    // URL when it loads.
                    StreamWriter streamWriter = new StreamWriter(htmlFile, false);
                    string html = string.Concat("<html><body onLoad=\"window.location='", url, "'\"></body></html>");
                    streamWriter.WriteLine(html);
                    streamWriter.Close();
                    streamWriter.Dispose();
                    FileInfo fileInfo = new FileInfo(htmlFile);
                    Process cProcess = new Process();
                    // Explorer opens the page with whatever program is registered for .html files.
                    cProcess.StartInfo.FileName = "Explorer";
                    cProcess.StartInfo.Arguments = "\"" + fileInfo.FullName + "\"";
                    cProcess.Start();
                }
            }
            catch (Exception exception)
            {
                // Any failure, including a missing command object, is logged and not rethrown.
                BusinessAPI.log.Error("LaunchBrowserNoahES failed {0} ", exception);
            }
        }
        #endregion
        #endregion

        #region Archived actions related
        /// <summary>
        /// The versions updates archived of the current patient's actions, by action ID.
        /// </summary>
        public Dictionary<int, List<ArchivedActionInfo>> GetArchivedActionInfo()
        {
            Dictionary<int, List<ArchivedActionInfo>> archivedActionInfo = new Dictionary<int, List<ArchivedActionInfo>>();
            // Each archived version becomes an ArchivedActionInfo with its date, its FastView
            // contents as Description and the user's initials. The dictionary keeps the client's
            // action IDs as its keys.
            foreach (KeyValuePair<int, List<ActionData>> archived in this.m_root.GetArchivedActions())
                archivedActionInfo[archived.Key] = archived.Value.ConvertAll(a => new ArchivedActionInfo { LastModifiedDate = a.LastModifiedDate, Description = a.FastView.Contents, UserInitials = a.UserInitials });
            return archivedActionInfo;
		}
        #endregion

        #region Older Action Views


        /// <summary>
        /// Both this and FastViewsEnabled are static settings of communication, shared by every
        /// instance in the process.
        /// </summary>
        public Boolean EditOldActionsAllowed
		{
			set
			{
				communication.EditOldActionsAllowed = value;
			}
			get
			{
				return communication.EditOldActionsAllowed;
			}
		}

		public bool FastViewsEnabled
		{
			set
			{
				communication.FastViewsEnabled = value;
			}
			get
			{
				return communication.FastViewsEnabled;
			}
        }
        #endregion

        #region data conversion through manufacturers

        public byte[] ConvertPublicData(short dataTypeCode, short fromFormat, short toFormat, byte[] publicData)
        {
            return m_root.ConvertPublicData(dataTypeCode, fromFormat, toFormat, publicData);
        }
        #endregion

        #region Disconnect all connected Noah clients


        /// <summary>
        /// methods to disconnect all other noah clients (pc clients only)  from Noah Server 
        /// </summary>       
        public void RequestNoahClientsToDisconnect()
        {
            m_root.RequestNoahClientsToDisconnect();
        }
        #endregion

        #region Send Msg to Noah Clients


        /// <summary>
        /// methods to send message to clients 
        /// </summary>

        public void MsgToAllNoahClients(bool ExcludeRequester, string Msg)
        {
            m_root.MsgToAllNoahClients(ExcludeRequester, Msg);
        }
        #endregion

        #region Manufacturer Setup
        #region Get

        /// <summary>
        /// Each key object is cast to string, so a non-string key throws InvalidCastException.
        /// </summary>
        public string[] GetManufacturerSetupKeys(int ManufacturerID)

        {
            IStaticCmds cmds;
            object[] Keys;

            string[] res;

            m_root.StaticCommands(out cmds);
            cmds.GetManufacturerSetupKeys(ManufacturerID, out Keys);
            res = new string[Keys.Length];
            for (int i = 0; i < Keys.Length; i++)
            {
                res[i] = (string)Keys[i];
            }

            return res;
        }

        private ManufacturerSetup[] ConvertToModuleManufacturerSetup(IManufacturerSetup[] SetupNC)
        {
            ManufacturerSetup[] res = null;

            if (SetupNC == null)
            {
                // nc driver does not support
                res = new ManufacturerSetup[] { new ManufacturerSetup(null) };

                return res;
            }

            // There is one ManufacturerSetup per client record, in the same order. An empty array
            // gives an empty array, while null gives the one-element placeholder above.
            res = new ManufacturerSetup[SetupNC.Length];

            for (int i = 0; i < SetupNC.Length; i++)
            {
                ManufacturerSetup item = new ManufacturerSetup(SetupNC[i].ManufacturerID,
                                                               SetupNC[i].Key,
                                                               SetupNC[i].DataType(),
                                                               SetupNC[i].LanguageDependent,
                                                               SetupNC[i].LanguageID,
                                                               SetupNC[i].Data());
                res[i] = item;
            }

            return res;

        }

        public ManufacturerSetup[] GetManufacturerSetup(int ManufacturerID, string[] Keys)
        {
            IStaticCmds cmds;
            IManufacturerSetup[] Results;

            m_root.StaticCommands(out cmds);
            // Asks the client for the given keys and converts the records it returns.
            cmds.GetManufacturerSetupKeysEx(ManufacturerID, Keys, out Results);

            return ConvertToModuleManufacturerSetup(Results);
        }
        #endregion

        #region Delete

        public void DeleteManufacturerSetup(int ManufacturerID, string Key)
        {
            IStaticCmds cmds;
            m_root.StaticCommands(out cmds);
            cmds.DelManufacturerSetup(ManufacturerID, Key);
        }

        #endregion

        #region Put

        private IManufacturerSetup[] ConvertToNoahClientManufacturerSetup(ManufacturerSetup[] Setup)
        {
            // DataType is cast through its number, so the two enums must keep the same values.
            IManufacturerSetup[] res = new IManufacturerSetup[Setup.Length];

            for (int i = 0; i < Setup.Length; i++)
            {
                IManufacturerSetup item = new ManufacturerSetupData(Setup[i].ManufacturerID,
                                                                    Setup[i].Key,
                                                                    (NCDataType)((int)Setup[i].DataType),
                                                                    Setup[i].LanguageDependent,
                                                                    Setup[i].LanguageID,
                                                                    Setup[i].Data);
                res[i] = item;
            }

            return res;
        }

        public void PutManufacturerSetup(ManufacturerSetup[] SetupData)
        {
            IStaticCmds cmds;
            IManufacturerSetup[] data;

            m_root.StaticCommands(out cmds);

            data = ConvertToNoahClientManufacturerSetup(SetupData);
            cmds.PutManufacturerSetupEx(data);
        }

        #endregion
        #endregion

        #region App Permission related
        private string FormatPermissionIDs(int[] PermissionIDs)
        {
            // Converting to to string with trailing commas since the NC dll needs it
            // and the SSP and migration guides to change it

            if (PermissionIDs == null)
            {
                return "";
            }

            // Every ID is preceded by a comma and one more comma closes the list. {3, 7} gives
            // ",3,7," and an empty array gives ","; null gives the empty string above.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < PermissionIDs.Length; i++)
            {
                sb.Append(",");
                sb.Append(PermissionIDs[i]);
            }
            sb.Append(",");



            return sb.ToString();
        }

        public void PutMobileAppPermissions(int ModuleID, int[] PermissionIDs)
        {
            IStaticCmds cmds;
            string AppPermissions = FormatPermissionIDs(PermissionIDs);

            m_root.StaticCommands(out cmds);

            cmds.PutAppAccessRight(ModuleID, AppPermissions);
        }

        public int[] GetMobileAppPermissions(int ModuleID)
        {
            IStaticCmds cmds;
            string PermRights;

            m_root.StaticCommands(out cmds);
            cmds.GetAppAccessRight(ModuleID, out PermRights);
            // Text shorter than three characters carries no IDs and gives null.
            if (PermRights == null || PermRights.Length < 3)
            {
                return null;
            }

            // replacing with regular expression capture. Can not split using multiple strings like the following. Splitting based on :-)
            // { ",", "[", "]"," " } as we do not want to interpret the incoming string.
            string pattern = @"^\s*(\w+)\s*,\s*\[\s*\]\s*$";

            // The first pattern matches a word, a comma and empty brackets, such as "App, [ ]",
            // which means no permissions.
            Regex regex = new Regex(pattern);
            Match match = regex.Match(PermRights);
            if (match.Success)
            {
                return null;
            }
            // The second pattern captures everything between the brackets: "App,[3,7]" gives
            // "3,7", which is split at the commas into "3" and "7" for Converter.ToIntArray. Text
            // matching neither pattern gives null.
            pattern = @"^\s*(\w+)\s*,\s*\[\s*(.*)\s*\]\s*$";
            regex = new Regex(pattern);
            match = regex.Match(PermRights);
            if (match.Success)
            {
                string PermissionStrings = match.Groups[2].Value;
                string[] PermissionIDStrings = PermissionStrings.Split(',');

                return Converter.ToIntArray(PermissionIDStrings);
            }
            return null;
            
        }

        public void DelMobileAppPermissions(int ModuleID, int[] PermissionIDs)
        {
            IStaticCmds cmds;
            string AppPermissions = FormatPermissionIDs(PermissionIDs);

            m_root.StaticCommands(out cmds);

            cmds.DelAppAccessRight(ModuleID, AppPermissions);

        }

        #region AppPermissions Generic related

        /// <summary>
        /// Converts permissions in NoahClient to ModuleAPI eg the BussinessAPI
        /// </summary>
        public AppPermission[] ConvertPermissionIdsToAppPermissions(int[] permissionIDs)
        {
            // Each ID becomes a permission named by its own number, so 12 gives the name "12",
            // with null as the third argument.
            AppPermission[] retVal = new AppPermission[permissionIDs.Length];

            for (int i = 0; i < permissionIDs.Length; i++)
            {
                retVal[i] = new AppPermission(permissionIDs[i]
                    , permissionIDs[i].ToString(), null);
            }
            return retVal;
        }

        /// <summary>
        /// Converts permissions in ModuleAPI to NoahClient eg the BussinessAPI
        /// </summary>
        public int[] ConvertAppPermissionsToPermissionIDs(AppPermission[] appPermissions)
        {
            // Only PermissionID is kept; names and all other fields are dropped.
            int[] retVal = new int[appPermissions.Length];

            for (int i = 0; i < appPermissions.Length; i++)
            {
                retVal[i] = appPermissions[i].PermissionID;
            }
            return retVal;
        }

        private NCDataType ToNCDatatType(AppDataType appDataType)
        {
            // The cast goes by number, so AppDataType and NCDataType must keep matching values,
            // and ToAppDatatType relies on the same thing.
            return (NCDataType)((int)appDataType);
        }

        private IAppPermission ConvertToNCAppPermission(AppPermission appPermissions)
        {
            return new ANPermission(appPermissions.PermissionID
                ,  appPermissions.Name
                ,  appPermissions.AllowedAccessForApps.ToArray()
                ,  appPermissions.Selected);
        }

        private IAppPermission[] ConvertToNCAppPermissions(AppPermission[] appPermissions)
        {
            IAppPermission[] retVal = new IAppPermission[appPermissions.Length];

            for (int i = 0; i < appPermissions.Length; i++)
            {
                retVal[i] = ConvertToNCAppPermission(appPermissions[i]);
            }
            return retVal;
        }

        private AppDataType ToAppDatatType(NCDataType NCDataType)
        {
            return (AppDataType)((int)NCDataType);
        }

        private AppPermission ConvertToAppPermission(IAppPermission NCAppPermission)
        {
            // Keeps only the ID and the text, with null as the third argument.
            return new AppPermission(NCAppPermission.ID, NCAppPermission.Text, null);
        }

        private AppPermission[] ConvertToAppPermissions(IAppPermission[] NCAppPermissions)
        {
            AppPermission[] retVal = new AppPermission[NCAppPermissions.Length];

            for (int i = 0; i < NCAppPermissions.Length; i++)
            {
                retVal[i] = ConvertToAppPermission(NCAppPermissions[i]);
            }
            return retVal;
        }

        private string FormatAppPermissions(AppPermission[] appPermissions)
        {

            // Converting to to string with trailing commas since the NC dll needs it
            // and the SSP and migration guides to change it

            if (appPermissions == null || appPermissions.Length == 0)
            {
                return "";
            }

            // A sorted copy is formatted, so the caller's array keeps its order; Array.Sort uses
            // AppPermission's own comparison. The output has the same form as FormatPermissionIDs,
            // except that null and empty input both give the empty string.
            AppPermission[] sortedPermissions = new AppPermission[appPermissions.Length];
            appPermissions.CopyTo(sortedPermissions, 0);

            Array.Sort(sortedPermissions);

            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < sortedPermissions.Length; i++)
            {
                sb.Append(",");
                sb.Append(sortedPermissions[i].PermissionID);
            }
            sb.Append(",");



            return sb.ToString();
        }

        public void PutAppPermissions(AppPermission[] appPermissions)
        {
            IStaticCmds cmds;
            string appPermissionsStr = FormatAppPermissions(appPermissions);

            m_root.StaticCommands(out cmds);

            cmds.PutAppPermissions(appPermissionsStr);
        }

        public AppPermission[] GetAppPermissions()
        {

            IStaticCmds cmds;
            string appPermissionsStr;
            m_root.StaticCommands(out cmds);
            cmds.GetAppPermissions(out appPermissionsStr);
            // Unlike GetMobileAppPermissions, an empty result here is an empty array, not null.
            // Only text that matches neither pattern gives null.
            if (appPermissionsStr == null || appPermissionsStr.Length < 3)
            {
                return new AppPermission[0];
            }

            // replacing with regular expression capture. Can not split using multiple strings like the following. Splitting based on :-)
            // { ",", "[", "]"," " } as we do not want to interpret the incoming string.
            string pattern = @"^\s*(\w+)\s*,\s*\[\s*\]\s*$";

            Regex regex = new Regex(pattern);
            Match match = regex.Match(appPermissionsStr);
            if (match.Success)
            {
                return new AppPermission[0];
            }
            pattern = @"^\s*(\w+)\s*,\s*\[\s*(.*)\s*\]\s*$";
            regex = new Regex(pattern);
            match = regex.Match(appPermissionsStr);
            if (match.Success)
            {

                string PermissionStrings = match.Groups[2].Value;
                string[] PermissionIDStrings = PermissionStrings.Split(',');

                int[] permissionIDs = Converter.ToIntArray(PermissionIDStrings);
                return ConvertPermissionIdsToAppPermissions(permissionIDs);
            }
            return null;

           
        }

        public void DelAppPermissions(AppPermission[] appPermissions)
        {
            IStaticCmds cmds;
            string appPermissionsStr = FormatAppPermissions(appPermissions);

            m_root.StaticCommands(out cmds);

            cmds.DelAppPermissions(appPermissionsStr);
        }
        #endregion

        #region App Accept States - GENERIC
        private Privevex.Noah.ClientIF.AcceptState ConvertToAcceptState(int InstanceID, AcceptState accepState)
        {
            // All fields of the accept state are passed along with the given instance ID, which
            // PutAppAcceptStates chooses for each record.
            return new Privevex.Noah.ClientIF.AcceptState(
                 InstanceID
                , accepState.ID
                , accepState.Text
                , accepState.HelpText
                , accepState.Mandatory
                , accepState.Selected
                , accepState.PedantryLevel
                , accepState.TimeAllowed
                , accepState.TimeValid);
        }

        public void PutAppAcceptStates(AppAcceptState[] appAcceptStates)
        {
            IStaticCmds cmds;
            m_root.StaticCommands(out cmds);
            for (int i = 0; i < appAcceptStates.Length; i++)
            {
                AppAcceptState item = appAcceptStates[i];
                int InstanceID = 0;
                // Each instance accept state is written under its own InstanceID, and then the
                // app's own state under this connection's instance. Items without instance states
                // get only the second write.
                if (item.InstanceAcceptStates != null)
                {
                    for (int AState = 0; AState < item.InstanceAcceptStates.Length; AState++)
                    {
                        InstanceID = item.InstanceAcceptStates[AState].InstanceID;
                        cmds.PutAcceptState(InstanceID, ConvertToAcceptState(InstanceID, item.InstanceAcceptStates[AState]));
                    }
                }
                // Might as well do the local app itself
                cmds.PutAcceptState(m_root.InstanceID, ConvertToAcceptState(m_root.InstanceID, item));
            }
        }

        private AppAccessLevel ConvertToAppAccessLevel(NCAppAccessLevel aal)
        {
            // Only the three shared levels map; any other value throws. ConvertToNCAppAccessLevel
            // below does the same in the other direction.
            switch (aal)
            {
                case NCAppAccessLevel.APP_ACCESS_REMOTE: return AppAccessLevel.APP_ACCESS_REMOTE;
                case NCAppAccessLevel.APP_ACCESS_LAN: return AppAccessLevel.APP_ACCESS_LAN;
                case NCAppAccessLevel.APP_ACCESS_SUITE: return AppAccessLevel.APP_ACCESS_SUITE;
                default:  throw new Exception("Invalid NCAppAccessLevel in NoahESB");
            }
        }

        private NCAppAccessLevel ConvertToNCAppAccessLevel(AppAccessLevel aal)
        {
            switch (aal)
            {
                case AppAccessLevel.APP_ACCESS_REMOTE: return NCAppAccessLevel.APP_ACCESS_REMOTE;
                case AppAccessLevel.APP_ACCESS_LAN: return NCAppAccessLevel.APP_ACCESS_LAN;
                case AppAccessLevel.APP_ACCESS_SUITE: return NCAppAccessLevel.APP_ACCESS_SUITE;
                default: throw new Exception("Invalid AppAccessLevel in NoahESB");
            }
        }

        /// <summary>
        /// This is an app specific function.
        /// </summary>
        public MobileCnf GetMobileCnf()
        {
            IStaticCmds cmds;
            IMobileCnf Cnf;

            m_root.StaticCommands(out cmds);
            cmds.GetMobileCnf(out Cnf);

            return ConvertToMobileCnf(Cnf);
        }

        internal MobileCnf ConvertToMobileCnf(IMobileCnf iCnf)
        {
            // A field-by-field copy, passwords included. RequireAccept is cast by number instead
            // of going through ConvertToAppAccessLevel, so an unknown level passes through rather
            // than throwing.
            MobileCnf Cnf = new MobileCnf();

            Cnf.ID = iCnf.ID;
            Cnf.Enabled = iCnf.Enabled;

            Cnf.Internet = iCnf.Internet;
            Cnf.InetAppName = iCnf.InetAppName;
            Cnf.InetAppPassword = iCnf.InetAppPassword;

            Cnf.LAN = iCnf.LAN;
            Cnf.LANAppName = iCnf.LANAppName;
            Cnf.LANAppPassword = iCnf.LANAppPassword;
            Cnf.LANPortSpecified = iCnf.LANPortSpecified;
            Cnf.LANPort = iCnf.LANPort;

            Cnf.SuiteAppName = iCnf.SuiteAppName;

            Cnf.RequireAccept = (AppAccessLevel)((int)iCnf.RequireAccept);
            Cnf.RequireConfirmAction = iCnf.RequireConfirmAction;
            Cnf.ConfirmExpitation = iCnf.ConfirmExpitation;
            Cnf.ConfirmCodeTimeout = iCnf.ConfirmCodeTimeout;
            Cnf.SendEmailForAction = iCnf.SendEmailForAction;
            Cnf.EmailforConfAction = iCnf.EmailforConfAction;
            Cnf.EmailContentForAction = iCnf.EmailContentForAction;
            Cnf.PhoneForSMS = iCnf.PhoneForSMS;
            Cnf.SMSContentForAction = iCnf.SMSContentForAction;
            Cnf.RequireDataProcAgr = iCnf.RequireDataProcAgr;

            return Cnf;
        }

        internal DataProcessingAgreement ConvertToDataProcessingAgreement(IDataProcessingAgreement iDpa)
        {
            DataProcessingAgreement Dpa = new DataProcessingAgreement();

            Dpa.ManufacturerID = iDpa.ManufacturerID;
            Dpa.ManufacturerName = iDpa.ManufacturerName;
            Dpa.Agreement = iDpa.Agreement;
            Dpa.Accepted = iDpa.Accepted;

            return Dpa;

        }
        #endregion
        #endregion

        #region Get/Put InstanceAppAccess related
        /// <summary>
        /// The Noah client's mobile settings of c as one line of text, passwords left out; null
        /// gives null.
        /// </summary>
        public static string FormatMobileCnf(MobileCnf c)
        {
            if (c == null)
            {
                return null;
            }
            // LANPort is written only when LANPortSpecified is true, and the text shows "LANPort=;
            // " otherwise. The fields follow the format string's placeholders, numbered 0 to 17.
            return string.Format("ID={0}; Enabled={1}; Internet={2}; InetAppName={3}; LAN={4}; LANAppName={5}; LANPort={6}; "
                + "SuiteAppName={7}; RequireAccept={8}; RequireConfirmAction={9}; ConfirmExpitation={10}; ConfirmCodeTimeout={11}; "
                + "SendEmailForAction={12}; EmailforConfAction={13}; EmailContentForAction={14}; PhoneForSMS={15}; "
                + "SMSContentForAction={16}; RequireDataProcAgr={17}",
                c.ID, c.Enabled, c.Internet, c.InetAppName, c.LAN, c.LANAppName, c.LANPortSpecified ? c.LANPort.ToString() : "",
                c.SuiteAppName, c.RequireAccept, c.RequireConfirmAction, c.ConfirmExpitation, c.ConfirmCodeTimeout,
                c.SendEmailForAction, c.EmailforConfAction, c.EmailContentForAction, c.PhoneForSMS,
                c.SMSContentForAction, c.RequireDataProcAgr);
        }
        #endregion


        #region Dashboard Alert Methods


        private Priority ToBAPIPriority(Privevex.Noah.ClientIF.Priority p)
        {
            // High and low map by name, and every other value becomes normal; ToNCPriority below
            // does the same in reverse.
            switch (p)
            {
                case Privevex.Noah.ClientIF.Priority.PriorityHight:
                    {
                        return Priority.PriorityHight;
                    }
                case Privevex.Noah.ClientIF.Priority.PriorityLow:
                    {
                        return Priority.PriorityLow;
                    }
                default:
                    {
                        return Priority.PriorityNormal;
                    }
            }
        }

        private DashboardAlert ToDataBAPIDashboadAlert(Privevex.Noah.ClientIF.IDashboardAlert NCAlert)
        {
            System.Collections.ArrayList assignees = null;
            // Assignees are converted only when the client gives a list; otherwise they stay null.
            if (NCAlert.Assignees != null)
            {
                List<AlertAssignee> alertAssignees = new List<AlertAssignee>();
                foreach (Privevex.Noah.ClientIF.AlertAssignee assignee in NCAlert.Assignees)
                {
                    alertAssignees.Add(ToBAPIAssignee(assignee));
                }
                assignees = alertAssignees.ToArrayList();
            }
            // Both timestamps become local time here and go back to UTC in ToNCDashboadAlert.
            // ItemGroup text must parse as a Guid, or Guid.Parse throws FormatException. The
            // serial number is cast to ulong and the obsoleted status to int.
            DashboardAlert dashboardAlert = new DashboardAlert(NCAlert.GUID, (ulong)NCAlert.AlertSerialNumber, ToBAPIPriority(NCAlert.Priority), NCAlert.AddedTimestamp.ToLocalTime(), NCAlert.LastUpdateTimestamp.ToLocalTime(), NCAlert.UserDescription, NCAlert.SystemDescription, Guid.Parse(NCAlert.ItemGroup), NCAlert.ItemGUIDs.ToArrayList(), assignees, (int)NCAlert.ObsoletedStatus, NCAlert.AdditionalInformation, NCAlert.CompletionStatus, NCAlert.SystemRequestedAction, NCAlert.SystemRequestedActionParameters)
            {
                ExternalAlertId = NCAlert.ExternalAlertId
                ,
                GPSLocation = NCAlert.GPSLocation
            };
            // _itemGroupOwner is not a constructor argument, so it is copied separately.
            dashboardAlert._itemGroupOwner = NCAlert._itemGroupOwner;
            return dashboardAlert;
        }

        private AlertAssignee ToBAPIAssignee(Privevex.Noah.ClientIF.AlertAssignee a)
        {
            // The client's type text is parsed into AlertAssigneeType ignoring case, and
            // ToNCAlertAssignee writes the member name back, so the two round-trip. Text that
            // names no member throws ArgumentException.
            return new AlertAssignee(a.ID, (AlertAssigneeType)Enum.Parse(typeof(AlertAssigneeType), a.Type, true));
        }


        private DashboardAlertSearchOptions ToBAPIAlertSearchOptions(int InstanceID, Privevex.Noah.ClientIF.IDashboardAlertSearchOptions searchOptions)
        {
            // The dates become local time, and InstanceID comes from the caller, not from the
            // client.
            return new DashboardAlertSearchOptions(InstanceID, searchOptions.Archived, searchOptions.DateStart.ToLocalTime(), searchOptions.DateEnd.ToLocalTime());
        }

        private Privevex.Noah.ClientIF.Priority ToNCPriority(Priority p)
        {
            switch (p)
            {
                case Priority.PriorityHight:
                    {
                        return Privevex.Noah.ClientIF.Priority.PriorityHight;
                    }
                case Priority.PriorityLow:
                    {
                        return Privevex.Noah.ClientIF.Priority.PriorityLow;
                    }
                default:
                    {
                        return Privevex.Noah.ClientIF.Priority.PriorityNormal;
                    }
            }
        }

        private Privevex.Noah.ClientIF.IDashboardAlert ToNCDashboadAlert(DashboardAlert Alert)
        {
            Privevex.Noah.ClientIF.AlertAssignee[] alertAssigneeArray = null;
            if (Alert.Assignees != null)
            {
                List<Privevex.Noah.ClientIF.AlertAssignee> alertAssignees = new List<Privevex.Noah.ClientIF.AlertAssignee>();
                foreach (AlertAssignee assignee in Alert.Assignees)
                {
                    alertAssignees.Add(ToNCAlertAssignee(assignee));
                }
                alertAssigneeArray = alertAssignees.ToArray();
            }
            // The serial number is cast back to long, ItemGroup is written as Guid text, and
            // ItemGUIDs is copied to an array.
            Privevex.Noah.ClientIF.IDashboardAlert dashboardAlert = new Privevex.Noah.ClientIF.DashboardAlert(Alert.GUID, (long)Alert.AlertSerialNumber, ToNCPriority(Alert.Priority), Alert.AddedTimestamp.ToUniversalTime(), Alert.LastUpdateTimestamp.ToUniversalTime(), Alert.UserDescription, Alert.SystemDescription, Alert.ItemGroup.ToString(), Alert.ItemGUIDs.ToArray(), alertAssigneeArray, (Privevex.Noah.ClientIF.AlertObsoletedState)Alert.ObsoletedStatus, Alert.AdditionalInformation, Alert.CompletionStatus, Alert.SystemRequestedAction, Alert.SystemRequestedActionParameters)
            {
                ExternalAlertId = Alert.ExternalAlertId
                ,
                GPSLocation = Alert.GPSLocation
            };
            return dashboardAlert;
        }

        private Privevex.Noah.ClientIF.AlertAssignee ToNCAlertAssignee(AlertAssignee a)
        {
            return new Privevex.Noah.ClientIF.AlertAssignee(a.ID, a.Type.ToString());
        }


        private Privevex.Noah.ClientIF.IDashboardAlertSearchOptions ToNCDashboardAlertSearchOptions(DashboardAlertSearchOptions searchOptions)
        {
            return new Privevex.Noah.ClientIF.DashboardAlertSearchOptions(searchOptions.Archived, searchOptions.DateStart.ToUniversalTime(), searchOptions.DateEnd.ToUniversalTime());
        }

        public PatientData GetPatient(Guid PatientGUID)
        {
            IStaticCmds cmds;
            object obj;
            this.m_root.StaticCommands(out cmds);
            // A non-null result is cast to PatientData; no result gives null.
            cmds.GetPatientDataOk(PatientGUID, out obj);
            if (obj != null)
                return (PatientData)obj;
            return null;
        }

        /// <summary>
        /// Get the alerts matching the search options. To get the alert number use Alert.AlertSerialNumber
        /// </summary>
        /// <param name="searchOptions"></param>
        /// <returns></returns>
        public DashboardAlert[] GetDashboardAlerts(DashboardAlertSearchOptions searchOptions)
        {
            IStaticCmds cmds;
            object obj;


            m_root.StaticCommands(out cmds);
            // A null from the client gives null, not an empty array; otherwise each alert is
            // converted in order.
            cmds.GetDashboardAlerts(out obj, ToNCDashboardAlertSearchOptions(searchOptions));

            if (obj == null)
            {
                return null;
            }
            Privevex.Noah.ClientIF.IDashboardAlert[] nCAlerts = ((Privevex.Noah.ClientIF.IDashboardAlert[])obj);
            DashboardAlert[] alerts = new DashboardAlert[nCAlerts.Length];

            for (int i = 0; i < nCAlerts.Length; i++)
            {
                alerts[i] = ToDataBAPIDashboadAlert(nCAlerts[i]);
            }
            return alerts;
        }

        /// <summary>
        /// Set an alert AlertText is required. The relase must be set
        /// </summary>
        /// <param name="DashboardAlert"></param>
        public void UpdateDashboardAlert(DashboardAlert DashboardAlert)
        {
            IStaticCmds cmds;
            // Works on a new DashboardAlert built from the argument, so Resource and the fields
            // set below change that object, not the caller's.
            DashboardAlert = new DashboardAlert(DashboardAlert);
            // A serial number of 0 marks a new alert. It is added with the user manager's current
            // user as Resource, and the call throws when that user ID cannot be read. Any other
            // number updates the stored alert.
            if (DashboardAlert.AlertSerialNumber == 0)
            {
                if (!this.GetUserIDFromUserManager(out int userID))
                {
                    throw new Exception("Failed to get the resource aka. user id from user manager!");
                }
                DashboardAlert.Resource = userID;
                this.m_root.StaticCommands(out cmds);
                cmds.AddDashboardAlert(this.ToNCDashboadAlert(DashboardAlert));
            }
            else
            {
                DashboardAlert.H3erBug765_DoNotUse_ActionItem = DashboardAlert.SystemRequestedActionParameters;
                this.m_root.StaticCommands(out cmds);
                cmds.UpdateDashboardAlert(this.ToNCDashboadAlert(DashboardAlert));
            }
        }

        /// <summary>
        /// Set an alert to the status ARCHIVE
        /// </summary>
        /// <param name="AlertGUID"></param>
        public void ArchiveDashboardAlert(Guid AlertGUID)
        {
            IStaticCmds cmds;
            m_root.StaticCommands(out cmds);
            cmds.ArchiveDashboardAlert(AlertGUID);
        }
        #endregion

        #region Bug fix H3erBug652fix
        public int[] GetActionIDsFromDashboardGroup(Guid Group)
        {
            IStaticCmds cmds;
            m_root.StaticCommands(out cmds);
            // The client's result is cast to int[], so a result of another type throws
            // InvalidCastException.
            cmds.GetActionIDsFromDashboardGroup(Group, out object ActionIDs);
            return ((int[])ActionIDs);
        }
        #endregion


        #region Geo Location
        private Privevex.Noah.ClientIF.NCGeoLocation ConvertToNCGeoLocation(GeoLocation gl)
        {
            return new Privevex.Noah.ClientIF.NCGeoLocation()
            {
                Latitude = (double)gl.Latitude
                ,
                Longtitude = (double)gl.Longtitude
                ,
                GetTimeStamp = gl.GetTimeStamp
            };
        }

        /// <summary>
        /// The double values from the client are cast to decimal, which throws OverflowException
        /// for NaN, infinity or values outside decimal's range. The conversion above goes from
        /// decimal to double.
        /// </summary>
        private GeoLocation ConvertToGeoLocation(Privevex.Noah.ClientIF.NCGeoLocation gl)
        {
            return new GeoLocation()
            {
                Latitude = (decimal)gl.Latitude
                ,
                Longtitude = (decimal)gl.Longtitude
                ,
                GetTimeStamp = gl.GetTimeStamp
            };
        }

        #endregion

        #region Mobile/Web client settings related


        /// <summary>
        /// This is an app specific function.
        /// </summary>
        internal IMobileCnf ConvertToNCMobileCnf(MobileCnf Cnf)
        {
            // Mirrors ConvertToMobileCnf field by field, passwords included; RequireAccept is
            // again cast by number.
            MobileCnfData MobCnf = new MobileCnfData();

            MobCnf.ID = Cnf.ID;
            MobCnf.Enabled = Cnf.Enabled;

            MobCnf.Internet = Cnf.Internet;
            MobCnf.InetAppName = Cnf.InetAppName;
            MobCnf.InetAppPassword = Cnf.InetAppPassword;

            MobCnf.LAN = Cnf.LAN;
            MobCnf.LANAppName = Cnf.LANAppName;
            MobCnf.LANAppPassword = Cnf.LANAppPassword;
            MobCnf.LANPortSpecified = Cnf.LANPortSpecified;
            MobCnf.LANPort = Cnf.LANPort;

            MobCnf.SuiteAppName = Cnf.SuiteAppName;

            MobCnf.RequireAccept = (NCAppAccessLevel)((int)Cnf.RequireAccept);
            MobCnf.RequireConfirmAction = Cnf.RequireConfirmAction;
            MobCnf.ConfirmExpitation = Cnf.ConfirmExpitation;
            MobCnf.ConfirmCodeTimeout = Cnf.ConfirmCodeTimeout;
            MobCnf.SendEmailForAction = Cnf.SendEmailForAction;
            MobCnf.EmailforConfAction = Cnf.EmailforConfAction;
            MobCnf.EmailContentForAction = Cnf.EmailContentForAction;
            MobCnf.PhoneForSMS = Cnf.PhoneForSMS;
            MobCnf.SMSContentForAction = Cnf.SMSContentForAction;
            MobCnf.RequireDataProcAgr = Cnf.RequireDataProcAgr;

            return MobCnf;
        }

        internal IAcceptDataProcessingAgreement ConvertToNCAcceptDataProcessingAgreement(DataProcessingAgreement agr)
        {
            // An acceptance carries only the manufacturer ID and the accepted flag.
            // ConvertToNCDataProcessingAgreement below also carries the name and the agreement
            // text.
            AcceptDataProcessingAgreement NCAcceptAgr = new AcceptDataProcessingAgreement();

            NCAcceptAgr.ManufacturerID = agr.ManufacturerID;
            NCAcceptAgr.Accepted = agr.Accepted;

            return NCAcceptAgr;
        }

        internal IDataProcessingAgreement ConvertToNCDataProcessingAgreement(DataProcessingAgreement agr)
        {

            IDataProcessingAgreement NCAgreement = new DataProcessingAgreementData();
            NCAgreement.ManufacturerID = agr.ManufacturerID;
            NCAgreement.ManufacturerName = agr.ManufacturerName;
            NCAgreement.Agreement = agr.Agreement;
            NCAgreement.Accepted = agr.Accepted;

            return NCAgreement;
        }

        #endregion

        #region Network Domain/Host naming methods
        public bool IsHostNameAvailable(string hostName)
        {
            return m_root.IsHostNameAvailable(hostName);
        }

        public void AddNameToRemoteHost(string hostName)
        {
            m_root.AddHostNameToRemoteHost(hostName);
        }

        public void DeleteNameForRemoteHost(string hostName)
        {
			m_root.DeleteHostNameForRemoteHost(hostName);
        }

        public IEnumerable<string> GetNamesForRemoteHost()
        {
            return m_root.NameManagement.GetHostNames();
        }

        public IEnumerable<string> ClaimRemoteHostNames(string ownershipKey)
        {
            NoahSystemUtilities noahSystemUtilities = new NoahSystemUtilities();

            // Will also take in to account the settings which are controlling domain consistency. default.
            return noahSystemUtilities.ClaimRemoteHostNames_TakeIntoAccountDomainSettings(ownershipKey);
        }



        #endregion

        public void ChangeEmail(string email)
        {
            m_root.ChangeEmail(email);
        }
        public void PutMobileCnf(MobileCnf Cnf)
        {
            IStaticCmds cmds;
            IMobileCnf mobCnf;
            // copy data to ClientIF.IMobileCnf.

            m_root.StaticCommands(out cmds);


            // The configuration is put first, and then SaveInstanceAppAccess is called with this
            // connection's instance ID. The ID goes by ref, so the call can change the local copy
            // id but not InstanceID.
            mobCnf = ConvertToNCMobileCnf(Cnf);
            cmds.PutMobileCnf(mobCnf);

            int id = m_root.InstanceID;
            cmds.SaveInstanceAppAccess(ref id);
        }

        public Provision ProvisionCreate()
        {
            IStaticCmds cmds;
            IProvision2 PCode;

            m_root.StaticCommands(out cmds);
            cmds.ProvisionCreate(out PCode);

            // AccessLevel is cast by number into AppAccessLevel; the other fields are copied as
            // the client gives them.
            return new Provision(PCode.Salt
                                 , PCode.Address
                                 , PCode.PortNo
                                 , PCode.AccessCode
                                 , PCode.Expiration
                                 , PCode.AppName
                                 , (AppAccessLevel)((int)PCode.AccessLevel));
        }
        public void RestartMobileServices(bool INet, bool local)
        {
            m_root.RestartMobileServices(INet, local);
        }

        public void SetMobileServicesRunningState(bool? INetStart, bool? localStart)
        {
            m_root.SetMobileServicesRunningState(INetStart, localStart);
        }

        public void GetMobileServicesRunningState(out bool INETRunning, out bool localRunning)
        {
            // want a tri-state, do want to show interal logic...
            // Remember all modules closed means running-state is not defined at all.

            m_root.GetMobileServicesRunningState(out INETRunning, out localRunning);
        }

        #region AppDataRequirements

        public void PutServiceAppDataRequirements(int ModuleID, AppDataRequirements appDataRequirements)
        {
            m_root.PutServiceAppDataRequirements(ModuleID, appDataRequirements);
        }
        #endregion
        #region Noah ES Users Management (SSP Mobile)

        public NoahESUser[] GetNoahESUsers(Guid[] userAccountIds)
        {
            // There is one NoahESUser per account ID, in the same order, each built from the email
            // the client returns, with 0 and an empty string as the other arguments.
            List<NoahESUser> result = new List<NoahESUser>(userAccountIds.Length);

            IStaticCmds cmds;
            m_root.StaticCommands(out cmds);

            foreach (Guid userAccountId in userAccountIds)
            {
                result.Add(new NoahESUser(cmds.GetUserEmailOfOkUser(userAccountId), 0, ""));
            }
            return result.ToArray();
        }
        #endregion

        /// <summary>
        /// LicenseInfo from Noah (Read Only)
        /// </summary>
        public LicenseInfo LicenseInfo
        {
            // Fetched on the first read and then kept. The internal setter discards any value, so
            // the license can only come from GetLicenseInfo.
            get { if (licenseInfo == null) GetLicenseInfo(); return licenseInfo; }
            internal set { }
        }

        public bool IsDemoLicense
        { get { return true; } }


        /// <summary>
        /// Check to make sure that the AppType parameter match the one in the license. Other wise we should refuse to initalize.
        /// Wav4 - We are not implementing no NoahInstance, so this is the final solution to a now not needed check.
        /// </summary>
        /// <param name="appType"></param>
        /// <returns></returns>
        private bool CheckNoahAppType(NoahAppType appType)
        {
            // FluidHealth needs a FluidHealth license. NoahSuite and CareCoordinationSuite both
            // need a NoahSuite license. Any other app type is refused.
            switch (appType)
            {
                case NoahAppType.FluidHealth:
                    if (LicenseInfo.CompanyLicense.Type == Core.Licensing.NoahLicenseType.FluidHealth)
                        return true;
                    break;
                case NoahAppType.NoahSuite:
                    if (LicenseInfo.CompanyLicense.Type == Core.Licensing.NoahLicenseType.NoahSuite)
                        return true;
                    break;
                case NoahAppType.CareCoordinationSuite:
                    if (LicenseInfo.CompanyLicense.Type == Core.Licensing.NoahLicenseType.NoahSuite)
                        return true;
                    break;
            }
            return false;
        }

        private void GetLicenseInfo()
        {
            IStaticCmds cmds;
            Privevex.Noah.ClientIF.LicenseInfo lci;

            // The licence is asked through a connection of its own, closed again whatever the
            // check decides.
            using (communication root = new communication())
            {
                root.StaticCommands(out cmds);
                cmds.GetLicenseInfo(out lci);
            }
            // The CompanyLicense set on this line is replaced at the end by the one filled in
            // below.
            licenseInfo = new LicenseInfo();
            licenseInfo.CompanyLicense = new CompanyLicense();
            CompanyLicense companyLicense = new CompanyLicense();
            companyLicense.ID = (int)lci.CompanyLicense.ID;
            companyLicense.Type = (Core.Licensing.NoahLicenseType)lci.CompanyLicense.Type;
            companyLicense.Level = (Core.Licensing.LevelOfNoah)lci.CompanyLicense.Level;
            // Every version string from the client is filed under the Professional level, whatever
            // Level says. The key is created first unless the new CompanyLicense already has it.
            if (!companyLicense.Versions.ContainsKey(Core.Licensing.LevelOfNoah.Professional))
            {
                companyLicense.Versions[Core.Licensing.LevelOfNoah.Professional] = new List<string>();
            }
            foreach (BaseType str in lci.CompanyLicense.Versions)
            {
                companyLicense.Versions[Core.Licensing.LevelOfNoah.Professional].Add(((BaseType)str).Value);
            }

            companyLicense.PatientNumberFormat = lci.CompanyLicense.PatientNumberFormat;
            companyLicense.InstanceIDLevel = lci.CompanyLicense.InstanceIDLevel;
            companyLicense.Name = lci.CompanyLicense.Name;
            companyLicense.Address1 = lci.CompanyLicense.Address1;
            companyLicense.Address2 = lci.CompanyLicense.Address2;
            companyLicense.ProvinceCountry = lci.CompanyLicense.ProvinceCountry;
            companyLicense.PeronalNumber1 = lci.CompanyLicense.PeronalNumber1;
            companyLicense.PeronalNumber2 = lci.CompanyLicense.PeronalNumber2;
            companyLicense.PeronalNumberXT = lci.CompanyLicense.PeronalNumberXT;
            companyLicense.Email = lci.CompanyLicense.Email;
            companyLicense.Fax = lci.CompanyLicense.Fax;
            companyLicense.Region = lci.CompanyLicense.Region;
            companyLicense.Language = new Core.Licensing.SupportedLanguage()
            {
                ID = lci.CompanyLicense.Language.ID
                ,
                LangReg = lci.CompanyLicense.Language.LangReg
                ,
                Language6393 = lci.CompanyLicense.Language.Language6393
                ,
                LanguageGlobal = lci.CompanyLicense.Language.LanguageGlobal
            };
            companyLicense.Released = lci.CompanyLicense.Released;
            // Customer is copied only when the client gives one; otherwise CompanyLicense's
            // default stays.
            if (lci.CompanyLicense.Customer != null)
            {
                companyLicense.Customer = new Customer(lci.CompanyLicense.Customer.ID, lci.CompanyLicense.Customer.Name);
            }
            this.licenseInfo.CompanyLicense = companyLicense;
        }

        private Privevex.Noah.ClientIF.IFastView CreateNCFastView(FastView fastView)
        {
            return null;
        }

        /// <summary>
        /// Where Noah's registered applications are kept, one subkey per company and application;
        /// the preferred application of each type is a value of this key.
        /// </summary>
        private const string NoahAppsRegistryKey = @"SOFTWARE\Privevex\Noah\Apps";

        public static bool RegisterNoahApp(string CompanyName, string AppName, NoahAppType AppType, string ExePath, string ExeStartIn, string CmdLineArgs, bool SetAsPreferredApp)
        {
            // Same as the full overload with OnlySetAsPreferredIfNoPrerred false, so
            // SetAsPreferredApp alone decides.
            return RegisterNoahApp(CompanyName, AppName, AppType, ExePath, ExeStartIn, CmdLineArgs, SetAsPreferredApp, false);
        }

        public static bool RegisterNoahApp(string CompanyName, string AppName, NoahAppType AppType, string ExePath, string ExeStartIn, string CmdLineArgs, bool SetAsPreferredApp, bool OnlySetAsPreferredIfNoPrerred)
        {
            try
            {
                // This needs write access to HKEY_LOCAL_MACHINE; any failure in the block is
                // logged and reported as false.
                using (Microsoft.Win32.RegistryKey apps = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(NoahAppsRegistryKey))
                {
                    using (Microsoft.Win32.RegistryKey app = apps.CreateSubKey(CompanyName + "\\" + AppName))
                    {
                        // Each value is stored as a string: AppType as its number, and null paths
                        // or arguments as empty strings.
                        app.SetValue("AppType", ((long)AppType).ToString());
                        app.SetValue("ExePath", ExePath ?? "");
                        app.SetValue("ExeStartIn", ExeStartIn ?? "");
                        app.SetValue("CmdLineArgs", CmdLineArgs ?? "");
                    }
                    // The preferred value is named after the app type, for example
                    // PreferredNoahSuite, and holds Company\App. It is written when
                    // SetAsPreferredApp is true, unless OnlySetAsPreferredIfNoPrerred is also true
                    // and a non-empty value is already there.
                    string preferred = "Preferred" + AppType;
                    if (SetAsPreferredApp && !(OnlySetAsPreferredIfNoPrerred && !string.IsNullOrEmpty(apps.GetValue(preferred) as string)))
                    {
                        apps.SetValue(preferred, CompanyName + "\\" + AppName);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                log.Error("RegisterNoahApp failed", ex);
                return false;
            }
        }

        public static bool UnregisterNoahApp(string CompanyName, string AppName)
        {
            try
            {
                // CreateSubKey opens the apps key and creates it when missing, so unregistering an
                // unknown app still returns true.
                using (Microsoft.Win32.RegistryKey apps = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(NoahAppsRegistryKey))
                {
                    string name = CompanyName + "\\" + AppName;
                    // GetValueNames returns an array, so deleting values inside the loop does not
                    // disturb it. Any value, preferred or not, whose text equals Company\App
                    // ignoring case is removed.
                    foreach (string valueName in apps.GetValueNames())
                    {
                        if (name.Equals(apps.GetValue(valueName) as string, StringComparison.OrdinalIgnoreCase))
                            apps.DeleteValue(valueName);
                    }
                    // The false argument means a missing app key is not treated as an error.
                    apps.DeleteSubKeyTree(name, false);
                }
                return true;
            }
            catch (Exception ex)
            {
                log.Error("UnregisterNoahApp failed", ex);
                return false;
            }
        }

        /// <summary>
        /// Where Noah 3 kept its client settings; Noah 4 keeps them in ClientSettings.xml under
        /// NOAH\Version-4.0 with the same sub-keys.
        /// </summary>
        private const string Noah3ClientSettingsRegistryKey = @"SOFTWARE\Privevex\Noah\Version-3.0";

        /// <summary>
        /// Copies each Noah 3 client setting that ClientSettings.xml does not have yet into it, and
        /// returns the Noah 4 keys copied (none when there are no Noah 3 settings).
        /// </summary>
        public static List<string> MigrateNoah3ClientSettings()
        {
            List<string> migrated = new List<string>();
            using (Microsoft.Win32.RegistryKey noah3 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Noah3ClientSettingsRegistryKey))
            {
                // Without the Version-3.0 key nothing is read or written, and the list comes back
                // empty.
                if (noah3 == null)
                {
                    return migrated;
                }
                string clientSettings = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Privevex", "Noah", "ClientSettings.xml");
                System.Xml.XmlDocument settings = new System.Xml.XmlDocument();
                // An existing file is loaded and added to; otherwise a new document with a
                // Settings root is started. The file is saved even when nothing was copied.
                if (File.Exists(clientSettings))
                {
                    settings.Load(clientSettings);
                }
                else
                {
                    settings.AppendChild(settings.CreateElement("Settings"));
                }
                MigrateNoah3ClientSettings(noah3, @"NOAH\Version-4.0", settings, migrated);
                settings.Save(clientSettings);
            }
            return migrated;
        }

        /// <summary>
        /// One item per value: key/string holds the key, value/DataItem/Data the value.
        /// </summary>
        private static void MigrateNoah3ClientSettings(Microsoft.Win32.RegistryKey noah3, string key, System.Xml.XmlDocument settings, List<string> migrated)
        {
            // The existing keys are read again from the whole document on each call, so items
            // added for earlier keys count too. The comparison ignores case.
            HashSet<string> keys = new HashSet<string>(settings.SelectNodes("//item/key/string").Cast<System.Xml.XmlNode>().Select(n => n.InnerText), StringComparer.OrdinalIgnoreCase);
            foreach (string valueName in noah3.GetValueNames())
            {
                // For example, a value Port in subkey Net becomes the item key
                // NOAH\Version-4.0\Net\Port.
                string itemKey = key + "\\" + valueName;
                if (keys.Contains(itemKey))
                {
                    continue;
                }
                System.Xml.XmlElement item = settings.CreateElement("item");
                item.AppendChild(settings.CreateElement("key")).AppendChild(settings.CreateElement("string")).InnerText = itemKey;
                // The registry value is stored as the text that Convert.ToString gives for it.
                item.AppendChild(settings.CreateElement("value")).AppendChild(settings.CreateElement("DataItem"))
                    .AppendChild(settings.CreateElement("Data")).InnerText = Convert.ToString(noah3.GetValue(valueName));
                settings.DocumentElement.AppendChild(item);
                migrated.Add(itemKey);
            }
            // The values of a key are handled before its subkeys, and subkeys are visited depth
            // first.
            foreach (string subKeyName in noah3.GetSubKeyNames())
            {
                using (Microsoft.Win32.RegistryKey subKey = noah3.OpenSubKey(subKeyName))
                {
                    MigrateNoah3ClientSettings(subKey, key + "\\" + subKeyName, settings, migrated);
                }
            }
        }

        /// <summary>
        /// Asks the Noah client at LocationSelection:LocationTCPPort without Initialize; the
        /// connection is closed again.
        /// </summary>
        public static void GetNoahClientDataNoInitCall(out int CurrentUserID, out string CurentUserName, out int CurrentPatientID, out string CurrentPatientName, out string ServerName, bool SetTimeAllDisconnected)
        {
            using (communication root = new communication())
            {
                root.GetNoahClientData(out CurrentUserID, out CurentUserName, out CurrentPatientID, out CurrentPatientName, out ServerName, SetTimeAllDisconnected);
            }
        }

        /// <summary>
        /// True when something takes a TCP connection at Server:PortNo within Timeout milliseconds.
        /// </summary>
        public static bool CheckServerAvailabilityNoInitCall(string Server, int PortNo = 8200, int Timeout = 2500)
        {
            using (System.Net.Sockets.TcpClient client = new System.Net.Sockets.TcpClient())
            {
                try
                {
                    // Wait returns false when the timeout passes first. A refused or failed
                    // connection faults the task, so Wait throws AggregateException, which is
                    // caught below. Disposing the client closes a connection that is still pending
                    // after a timeout.
                    return client.ConnectAsync(Server, PortNo).Wait(Timeout) && client.Connected;
                }
                catch (AggregateException)
                {
                    return false;
                }
            }
        }
    }
}
