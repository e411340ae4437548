using System;
using System.Collections.Generic;
using Privevex.Noah.Common;
using System.Xml.Schema;
using System.IO;
using Privevex.Noah.ClientIF;
using System.Xml.XPath;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// The Session class is used to open a session in NOAH.
    /// </summary>
    public class Session : Common.Session
    {
        private Actions actions;
        private Modules m_ModuleList;
        private MobileApps m_MobileApps;
        private int m_InstanceID;
        // The session of each instance that events go to.
        private static readonly Dictionary<int, Session> s_Instances = new Dictionary<int, Session>();

        internal int InstanceID
        {
            get { return m_InstanceID; }
        }

        /// <summary>
        /// The context of the event being handled: session, source, actions and event type.
        /// </summary>
        internal BSEventContext EventContext { get; set; }

        /// <summary>
        /// The patient the session belongs to.
        /// </summary>
        public int PatientID { get; internal set; }

        /// <summary>
        /// The validation failure of the last action event.
        /// </summary>
        internal Exception LastValidationException { get; set; }

        public bool IsRemoved
        {
            get { return NoahSession != null && NoahSession.IsRemoved; }
        }

        /// <summary>
        /// The session events of the instance go to; a new one when the instance has none yet.
        /// </summary>
        internal static Session GetInstance(int InstanceID)
        {
            Session session;
            if (!s_Instances.TryGetValue(InstanceID, out session))
                s_Instances[InstanceID] = session = new Session();
            return session;
        }

        /// <summary>
        /// The constructor for the Privevex.Noah.BusinessAPI.Session class.
        /// </summary>
        public Session()
            : base()
        {
        }

        /// <summary>
        /// Keeps its own references to the module list and mobile apps because PopulateActions
        /// passes both on when it builds the Actions collection for this session.
        /// </summary>
        internal Session(int InstanceID,DateTime createDate, Actions actions, int id, Sessions parent, ISession session, Modules moduleList, MobileApps mobileApps)
            : base(createDate, actions, id, parent, session, moduleList)
        {
            m_InstanceID = InstanceID;
            m_ModuleList = moduleList;
            m_MobileApps = mobileApps;
            s_Instances[InstanceID] = this;
        }

        /// <summary>
        /// Builds a session wrapper from a bare client session. It has no actions, no parent and an
        /// id of -1, and gets a fresh module list for this instance.
        /// </summary>
        internal Session(int InstanceID, ISession session)
        {
            m_InstanceID = InstanceID;
            base.Init(session.CreateDate, null, -1, null, session, new Modules(InstanceID,false));
        }

        
        /// <summary>
        /// Gets and sets the action the user executed to trigger the session.
        /// </summary>
        /// <value>Instance of the Privevex.Noah.BusinessAPI.Actions class</value>
        new public Actions Actions
        {
            // The client session's actions are read on first use.
            get 
            { 
                if (actions == null && NoahSession != null)
                    actions = PopulateActions(NoahSession);
                return actions; 
            }
            // Setting stores the new collection here. If that collection already has a parent
            // object, the parent session also gets a new Actions built from the value, so both
            // sessions refer to the same actions.
            set
            {
                actions = value;
                if (actions.Parent != null)
                    actions.Parent.actions = new Actions(actions.Parent, value, value.GetType());
            }
        }

        /// <summary>
        /// A session is shown only while the underlying client session is not marked as removed.
        /// </summary>
        internal bool ShowSession()
        {
            return !this.NoahSession.IsRemoved;
        }

        /// <summary>
        /// Builds the actions from the client session's OnEventActions and returns them sorted, so
        /// callers see them in the order Sort defines.
        /// </summary>
        private Actions PopulateActions(ISession noahSessionRef)
        {
            return (new Actions(this, noahSessionRef.OnEventActions, m_ModuleList, m_MobileApps)).Sort();
        }

        /// <summary>
        /// Gets the Session referenced in the Session object.
        /// </summary>
        /// <value>Instance of the Session class</value>
        internal ISession NoahClientSession
        {
            get { return base.NoahSession; }
        }


        /// <summary>
        /// Only a completed action is added and announced. An action with a null or empty
        /// CompleteDate is dropped without raising an event.
        /// </summary>
        internal void OnEvent(string eventType, Action action)
        {
            if (!string.IsNullOrEmpty(action.CompleteDate))
            {
                actions.Add(action);
                actions.OnEventReceived(eventType, action);
            }
        }

        /// <summary>
        /// Each action is inserted at its own array position from the front, so the batch keeps its
        /// order ahead of the existing actions. A null array does nothing.
        /// </summary>
        internal void OnEvent(string eventType, Action[] actions)
        {
            if (actions != null)
            {
                for (int i = 0; i < actions.Length; i++)
                {
                    this.actions.Insert(i, actions[i]);
                    this.actions.OnEventReceived(eventType, actions[i]);
                } 
            }
        }

        /// <summary>
        /// Replaces the action at the given position and raises the event. A negative index is
        /// skipped without error.
        /// </summary>
        internal void OnEvent(string eventType, long index, Action act)
        {
            if (index >= 0)
            {
                actions[index] = act;
                actions.OnEventReceived(eventType,act);
            }
        }
    }

    /// <summary>
    /// The SessionFilters class determines the type of sessions
    /// to be returned from the SessionsCollectio class.
    /// </summary>
    public class SessionFilter : Common.SessionFilter
    {
        private bool m_ShowNotRemoved;
        private bool m_ShowRemoved;
        private Sessions m_Parent;

        /// <summary>
        /// the constructor for the Privevex.Noah.BusinessAPI.SessionsFilter class.
        /// </summary>
        /// <param name="parent">The Sessions class</param>
        public SessionFilter(Sessions parent)
        {
            m_Parent = parent;
        }

        /// <summary>
        /// When true returns all sessions that are not removed.
        /// </summary>
        public bool ShowNotRemoved
        {
            get { return m_ShowNotRemoved; }
            set { m_ShowNotRemoved = value; }
        }

        /// <summary>
        /// When true returns all sessions that are removed.
        /// </summary>
        public bool ShowRemoved
        {
            get { return m_ShowRemoved; }
            set { m_ShowRemoved = value; }
        }

        /// <summary>
        /// the parent class of this object
        /// </summary>
        public Sessions Parent
        {
            get { return m_Parent; }
            internal set { m_Parent = value; }
        }

        /// <summary>
        /// True when at least one of the two show flags is set.
        /// </summary>
        internal bool EnableShow 
        {
            get 
            { 
                return (m_ShowNotRemoved || m_ShowRemoved); 
            }
        }

        /// <summary>
        /// Goes back to the default view: sessions that are not removed are shown and removed ones
        /// are hidden.
        /// </summary>
        public void Reset()
        {
            m_ShowNotRemoved = true;
            m_ShowRemoved = false;

        }
    }

    /// <summary>
    /// The Sessions class contains all the open sessions for a module.
    /// </summary>
    public class Sessions : Common.Sessions
    {
        internal event HandleAction ActionEvent;
        private SessionFilter m_SessionFilter;
        private int m_InstanceID;

        /// <summary>
        /// The constructor for the <c>Privevex.Noah.BusinessAPI.Sessions</c> class.
        /// </summary>
        public Sessions():base()
        {
        }

        /// <summary>
        /// The filter is created here with this collection as its parent. Sessions made with the
        /// public constructor have no filter until one is assigned.
        /// </summary>
        internal Sessions(int InstanceID, IList<ISession> list, Modules moduleList,MobileApps mobileApps, Patient patient)
            : base(InstanceID, list, moduleList,mobileApps, patient)
        {
            m_SessionFilter = new SessionFilter(this);
            m_InstanceID = InstanceID;
        }

        /// <summary>
        /// These overloads pass session action events to whoever has subscribed to ActionEvent.
        /// With no subscriber the event is ignored.
        /// </summary>
        internal void OnEvent(string eventType, Action action, Session session)
        {
            if (ActionEvent != null)
            {
                ActionEvent(this, new ActionEventArg(eventType, -1, new Object[] { action }, session));

            }
        }

        internal void OnEvent(string eventType, Action[] actions, Session session)
        {
            if (ActionEvent != null)
            {
                ActionEvent(this, new ActionEventArg(eventType, -1, actions, session));

            }
        }

        internal void OnEvent(string eventType, long index, Action act, Session session)
        {
            if (ActionEvent != null)
            {
                ActionEvent(this, new ActionEventArg(eventType, index, new Object[] { act }, session));

            }
        }

    

        /// <summary>
        /// Sets the filter for the sessions returned by the 
        /// Sessions collection.
        /// </summary>
        public SessionFilter SessionFilter
        {
            get { return m_SessionFilter; }
            set { m_SessionFilter = value; }
        }

        private void ResetFilter()
        {
            this.SessionFilter.Reset();
            ApplyFilter();
        }

        /// <summary>
        /// The cache is cleared before the base filter changes, so results from the previous filter
        /// are not reused. "Not removed only" filters on IsRemoved equal to "false". Showing
        /// neither kind installs an empty PropertyFilter. Showing removed sessions leaves the
        /// current base filter as it is.
        /// </summary>
        private void ApplyFilter()
        {
            this.ClearCache();
            if (this.SessionFilter.ShowNotRemoved && !this.SessionFilter.ShowRemoved)
            {
                PropertyFilter filter = new PropertyFilter();
                filter.AddPropertyFilter("IsRemoved", "false", PropertyFilterOption.Equals);
                this.BaseFilter = filter;
            }
            else if (!this.SessionFilter.ShowNotRemoved && !this.SessionFilter.ShowRemoved)
            {
                this.BaseFilter = new PropertyFilter();
            }
        }
    }

    /// <summary>
    /// An object that can be removed, restored and purged.
    /// </summary>
    internal interface UpdateableObject
    {
        bool Removed { get; set; }
        void Restore();
        void Purge();
    }

    /// <summary>
    /// Class for the representation of unbound actions
    /// </summary>
    public class UnboundAction : Common.UnboundAction, UpdateableObject
    {
        private bool m_IsRemoved;
        private Modules m_CompatibleModules;
        private UnboundActions _ReferencedUnBoundActions;
        private int[] _ReferencedUnBoundActionsAsInt;
        /// <summary>
        /// Constructor for the Privevex.Noah.BusinessAPI.UnboundAction class
        /// </summary>
        public UnboundAction()
        {
        }

        internal UnboundAction(int InstanceID, IUnBoundAction unboundAction)
            : base(InstanceID, unboundAction)
        {
            IObject fields = unboundAction as IObject;
            m_IsRemoved = fields != null && fields.Fields.ContainsKey("IsRemoved") && (bool)fields.Fields["IsRemoved"];
        }

        /// <summary>
        /// True once the unbound action has been purged.
        /// </summary>
        internal bool Purged { get; private set; }

        /// <summary>
        /// True when action is the bound form of this unbound action (same GUID).
        /// </summary>
        internal bool IsObsolete(Action action)
        {
            return action != null && (object)action != null && action._actionGUID == _actionGUID;
        }

        void UpdateableObject.Restore()
        {
            m_IsRemoved = false;
        }

        void UpdateableObject.Purge()
        {
            m_IsRemoved = true;
            Purged = true;
        }

        /// <summary>
        /// Constructor for the Privevex.Noah.BusinessAPI.UnboundAction class the record will be inserted by calling the Update function
        /// </summary>
        /// <param name="description">String value represending the description of the Unboundaction</param>
        /// <param name="deviceType">int value configured in the NOAH module configuraton database representing the specific device</param>
        /// <param name="format">int value configured in the NOAH module configuraton database representing the format</param>
        /// <param name="formatExt">int value configured in the NOAH module configuraton database representing the format extension</param>
        /// <param name="moduleID">The Id of the Module where the unbound action belongs to</param>
        /// <param name="code">Module specific Specification code determining how the UnBoundActions Public and Private Data blobs should be interpreted</param>
        /// <param name="publicData">File in the form of byte array (it is a public data)</param>
        /// <param name="privateData">File in the form of byte array (it is a private data)</param>
        /// <param name="referencedActions">Any referenced Unbonund Action(s)</param>
        /// <param name="hidden">False as the default the hidden properties for the record to be inserted </param>
        /// <param name="actionGroup">In general this date value should be the same as the CreateDate. By Specifiying the ActionGroup the Unbound</param>
        /// <param name="actionGroupGUID">Identifier used for scenarios that needs another GUID to make a CreateDate/Action unique. Eg a client logs the date and an index in his own scope</param>
        public UnboundAction(
                            string description,
                            short deviceType,
                            short format,
                            short formatExt,
                            int moduleID,
                            short code,
                            byte[] publicData,
                            byte[] privateData,
                            int[] referencedActions,
                            bool hidden,
                            DateTime actionGroup,
                            Guid? actionGroupGUID)
        {
            // A null description throws NullReferenceException here before the length check. Up to
            // 255 characters are allowed, so 256 throws.
            if (description.Length > 255)
                throw new ArgumentException("Description name should be between 0 to 255 of length");

            // A MinValue action group stands for "not given" and is replaced with the local
            // current time.
            if (actionGroup == DateTime.MinValue)
              actionGroup = DateTime.Now;

            base.Init(actionGroup, moduleID, deviceType, format, formatExt, description, code, publicData, privateData, referencedActions, hidden, actionGroupGUID);
        }

        /// <summary>
        /// Internal constructor for instantiating an instance of the UnboundActions class.
        /// Not for public usage.
        /// </summary>
        /// <param name="actionGroup">The date of the unbound actions group</param>
        /// <param name="createDate">The date of the creation of the Unboundaction</param>
        /// <param name="lastModifiedDate">lastModifiedDate</param>
        /// <param name="dataType">Determines if the data contained in the unbound action actually contains any data - also this enumerator contains encoding information</param>
        /// <param name="description">The description of the Unboundaction</param>
        /// <param name="deviceType">int value configured in the NOAH module configuraton database representing the specific device</param>
        /// <param name="hidden">Determines if the records can be seen publicly.False- not viewable publicly , True - Viewable Publically</param>
        /// <param name="isRemoved">This is the same as marking the record as deleted</param>
        /// <param name="actionID">This ID will be assigned to the Action within NOAH</param>
        /// <param name="userInit">This string would be the initials of the user who has created the Action</param>
        /// <param name="actionGUID">This Id is the identifier used for referring the specific action within the noah database</param>
        /// <param name="actionGroupGUID">Identifier used for scenarios that needs another GUID to make a CreateDate/Action unique. Eg a client logs the date and an index in his own scope</param>
        /// <param name="userGUID">The Id of the user who is logged in </param>
        /// <param name="modules">List of active modules.</param>
        /// <param name="unboundNoahAction">DataInterface.UnBoud Action (Low level Interface for Unbound actions)</param>
        internal UnboundAction(
            int instanceID,
            DateTime actionGroup,
            DateTime createDate,
            DataType dataType,
            string description, 
            short deviceType, 
            Module module,
            int moduleID,
            DateTime lastModifiedDate,
            bool hidden,
            bool isRemoved,
            int actionID,
            string userInit,
            Guid actionGUID,
            Guid? actionGroupGUID,
            Guid userGUID,                        
            Modules modules,
            IUnBoundAction unboundNoahAction,            
            UnboundActions parent) :
            base(instanceID, actionGroup, createDate, dataType, description, deviceType, module, moduleID, lastModifiedDate, hidden, actionID, userInit, userGUID, actionGUID,actionGroupGUID,unboundNoahAction, parent)
        {
            // The removed flag is held in this class, separate from the state kept by the base
            // record.
            m_IsRemoved = isRemoved;
        }

        /// <summary>
        /// Determines if the record should be removed or not from the database.
        /// </summary>
        /// <value>
        /// Removed - False (the unbound action shouldnt be removed)
        /// Removed - True (the unbound action should be removed)
        /// </value>
        public bool Removed
        {
            get
            {
                return m_IsRemoved;
            }
            set
            {
                m_IsRemoved = value;
            }
        }


        /// <summary>
        /// Gets the compatible modules for the unbound action. With the planned introduction of multiple instances in one application instance.
        /// Each instance will probably have different versions of modules, leading to features changing between versions.
        /// The compatible modules is determined on two methods. Whether there is a specif version of the module configured in the datamodel
        /// or not, if no specific version is specified, it is assumed that any version is compatible. If a specific version is configured
        /// then all versions except the specified is regarded as unable to handle.
        /// </summary>
        public Modules CompatibleModules
        {
            get
            {
                if (m_CompatibleModules == null)
                    m_CompatibleModules = GetCompatibleModules(new Modules(m_InstanceID, true));
                return m_CompatibleModules;
            }
        }

        /// <summary>
        /// Returns the full module list unchanged, so every module counts as compatible.
        /// </summary>
        private Modules GetCompatibleModules(Modules completeModuleList)
        {
            return completeModuleList;
        }
        /// <summary>
        /// Get or Set the PublicData of the record
        /// </summary>
        public byte[] PublicData
        {
            get
            {
                return base.LoPublicData;
            }
            set
            {
                base.LoPublicData = value;
            }
        }

        /// <summary>
        /// Get or Set the PrivateData of the record
        /// </summary>
        public byte[] PrivateData
        {
            get
            {
                return base.LoPrivateData;
            }
            set
            {
                base.LoPrivateData = value;
            }
        }

        /// <summary>
        /// Get or Set the IDs of the referenced unbound actions.
        /// </summary>
        public int[] ReferencedUnBoundActionsAsIntArray
        {
            // The result array holds the IDs of the base referenced collection. Values set
            // through the setter are replaced whenever this getter runs.
            get
            {
                
                if (base.LoReferencedUnboundActions == null)
                {
                    _ReferencedUnBoundActionsAsInt = null;                   
                }
                else
                {
                    _ReferencedUnBoundActionsAsInt = new int[((UnboundActions)base.LoReferencedUnboundActions).Count];
                    for (int i = 0; i < base.LoReferencedUnboundActions.Count; i++)
                    {
                        _ReferencedUnBoundActionsAsInt[i] = base.LoReferencedUnboundActions[i].ID;
                    }
                }
                return _ReferencedUnBoundActionsAsInt;
            }
            set
            {
                this._ReferencedUnBoundActionsAsInt = value;
            }
        }

        /// <summary>
        /// Returns a collection of unbound action referenced by the UnboundAction
        /// </summary>
        public UnboundActions ReferencedActions
        {
            get
            {
                return _ReferencedUnBoundActions;
            }
            internal set
            {
                _ReferencedUnBoundActions = value;
            }
        }

        private void GetReferencedUnBoundActions()
        {
        }
    }

    /// <summary>
    /// Define a collection of unbound actions
    /// </summary>
    public class UnboundActions : Common.UnboundActions
    {
        /// <summary>
        /// Subscribers receive add, remove and purge notifications. They get either the action
        /// itself or its index, together with this collection.
        /// </summary>
        internal event HandleUnboundAction UnBoundActionEvent;
        private int m_InstanceID;

        /// <summary>
        /// Constructor
        /// </summary>
        internal UnboundActions(int InstanceID)
        {
        }

        internal UnboundActions()
        {
        }

        /// <summary>
        /// Loads the unbound actions from the Noah client through the connection.
        /// </summary>
        internal void GetUnboundActions(BusinessAPI api, ActionConverters converters, Modules modules)
        {
            api.Communication.GetUnboundActions();
            if (api.Communication._unBoundActions != null)
                foreach (IUnBoundAction action in api.Communication._unBoundActions)
                    Add(new UnboundAction(api.Communication.InstanceID, action));
        }

        /// <summary>
        /// The client unbound action a business unbound action wraps.
        /// </summary>
        internal IUnBoundAction GetNCUnboundActionFromUnboundAction(UnboundAction action)
        {
            return action.noahUnboundActionReference;
        }

        internal UnboundActions(int InstanceID,IList<IUnBoundAction> list, Modules modules)
            : base(InstanceID,list, modules)
        {
            m_InstanceID = InstanceID;
        }

        private void OnEvent(string eventType, UnboundAction unboundAction )
        {
            if ( this.UnBoundActionEvent != null )
                this.UnBoundActionEvent( eventType, unboundAction, this );
        }

        private void OnEvent(string eventType, int index)
        {
            if ( this.UnBoundActionEvent != null )
                this.UnBoundActionEvent( eventType, index, this );
        }
        /// <summary>
        /// Remove the unbound action base on a specify index
        /// </summary>
        public void Remove(int index)
        {
            CheckIndex(index);           
            ((UpdateableObject) this[index]).Removed = true;
            OnEvent("EventUnboundActionRemoved", index);
        }

        /// <summary>
        /// Restores the unbound action at the specified index
        /// </summary>
        public void Restore(int index)
        {
            CheckIndex(index);
            ((UpdateableObject) this[index]).Restore();
            OnEvent("EventUnboundActionRestored", index);
        }

        /// <summary>
        /// Purges the unbound action at the specified index
        /// </summary>
        public void Purge(int index)
        {
            CheckIndex(index);  
            ((UpdateableObject) this[index]).Purge();
            OnEvent("EventUnboundActionPurged", index);
        }

        /// <summary>
        /// Valid indexes run from 0 to Count - 1. On failure this throws instead of returning
        /// false, so the return value is always true.
        /// </summary>
        private bool CheckIndex(long index)
        {
            if (index < 0 || index >= base.Count)
                throw new ArgumentException("The passed index is invalid.");
            else
                return true;
        }

        /// <summary>
        /// Add an unboundactions 
        /// </summary>
        /// <param name="unboundAction">The unbound action to add</param>
        public void AddUnBoundAction(UnboundAction unboundAction)
        {
            OnEvent("EventUnBoundActionAdded", unboundAction);

        }
    }
}
