/*
 * Exposes the Noah client's action converters and actions to the business API and turns changes to
 * actions into business-system events. ActionConverters is filled from the connection and looked
 * up by data type and from-format, or by one-based position. Actions takes one-based indexes from
 * callers and converts them for the zero-based base collection. Each change goes through a private
 * OnEvent, which sets the session's event context, validates the actions for save, delete,
 * restore, purge and update, and raises the static BusinessSystem.ActionEvent. A validation
 * failure is stored on the session before it is rethrown, and adds happen only after their event
 * is raised without an exception.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Linq;
using NoahCommon = Privevex.Noah.Common;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// One converter: its class path, the data type it handles, the formats it converts from and
    /// to, a validate flag and the collection it belongs to; the setters are internal, so outside
    /// code can only read these after construction.
    /// </summary>
    public class ActionConverter : NoahCommon.ActionConverter
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_CLSID;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Int16 m_DataType;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Int16 m_FromDataFmt;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Int16 m_ToDataFmt;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool m_ValidateFlag;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ActionConverters m_Parent;

        /// <summary>
        /// Parent is cast to ActionConverters, so an object of any other type throws
        /// InvalidCastException here, while null passes and leaves Parent null.
        /// </summary>
        public ActionConverter(string ClassPath, Int16 dataType, Int16 fromDataFmt, Int16 ToDataFmt, bool ValidateFlag, Object Parent) : base()
        {

            m_CLSID = ClassPath;
            m_DataType = dataType;
            m_FromDataFmt = fromDataFmt;
            m_ToDataFmt = ToDataFmt;
            m_ValidateFlag = ValidateFlag;
            m_Parent = (ActionConverters)Parent;
        }
        /// <summary>
        /// Leaves every field at its default: no class path, zero type and formats, a false flag
        /// and no parent.
        /// </summary>
        public ActionConverter() : base()
        {
        }

        /// <summary>
        /// The converter's name: its class path.
        /// </summary>
        public string Name
        {
            // Reads the same field as CLSID, so setting CLSID changes Name as well.
            get { return m_CLSID; }
        }

        public string CLSID
        {
            get
            {
                return m_CLSID;
            }
            internal set
            {
                m_CLSID = value;
            }
        }
        public Int16 DataType
        {
            get
            {
                return m_DataType;
            }
            internal set
            {
                m_DataType = value;
            }
        }
        public Int16 FromDataFmt
        {
            get
            {
                return m_FromDataFmt;
            }

            internal set
            {
                m_FromDataFmt = value;
            }
        }
        public Int16 ToDataFmt
        {
            get
            {
                return m_ToDataFmt;
            }
            internal set
            {
                m_ToDataFmt = value;
            }
        }
        public bool ValidateFlag
        {
            get
            {
                return m_ValidateFlag;
            }
            internal set
            {
                m_ValidateFlag = value;
            }
        }
        public ActionConverters Parent
        {
            get
            {
                return m_Parent;
            }
            internal set
            {
                m_Parent = value;
            }
        }      

    }
    /// <summary>
    /// Converters of one Noah instance, held zero-based in the base collection but handed out
    /// one-based through Item.
    /// </summary>
    public class ActionConverters : Privevex.Noah.Common.ActionConverters
    {
        int m_InstanceID;

        internal ActionConverters(int InstanceID, System.Collections.Generic.IList<ClientIF.IActionConverter> list) : base(list)
        {
            // this will always be a 1 based collection.
            m_InstanceID = InstanceID;
        }

        /// <summary>
        /// An empty collection for instance 0.
        /// </summary>
        internal ActionConverters() : this(0, new System.Collections.Generic.List<ClientIF.IActionConverter>())
        {
        }

        /// <summary>
        /// The converter for a data type code (as text) and a from-format, or null.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Converter")]
        internal ActionConverter this[string typeCode, short fromFormat]
        {
            get
            {
                // The data type is compared by its decimal text, so typeCode "5" matches DataType
                // 5 but "05" does not; the first converter in collection order whose from-format
                // also matches wins, and null means none did.
                foreach (ActionConverter converter in _innerArray)
                    if (converter.DataType.ToString() == typeCode && converter.FromDataFmt == fromFormat)
                        return converter;
                return null;
            }
        }

        /// <summary>
        /// Loads the converters from the Noah client through the connection.
        /// </summary>
        internal void GetActionConverters(BusinessAPI api)
        {
            // The request is expected to set the connection's _actionConverters; when that field
            // is null afterwards, Fill is skipped and the collection keeps what it had.
            api.Communication.GetActionConverters();
            if (api.Communication._actionConverters != null)
                Fill(api.Communication._actionConverters);
        }

        public new ActionConverter Item(int Index)
        {
            string methodName = System.Reflection.MethodInfo.GetCurrentMethod().Name;
            System.Diagnostics.Debug.WriteLine("BusinessAPI enter: " + methodName + ", m_InstanceID = " + m_InstanceID.ToString() + ", Index = " + Index.ToString());
            // Valid indexes run from 1 to Count: with three converters, Index 3 returns base
            // element 2, while Index 0 or 4 throws, and an empty collection rejects every index.
            if (Index < 1 || Index > Count) throw new ArgumentOutOfRangeException("GetActionConvertersItem");
            ActionConverter ret = base.Item(Index - 1);
            System.Diagnostics.Debug.WriteLine("BusinessAPI leave: " + methodName);
            return ret;
        }

    }
    /// <summary>
    /// Carries an action event's type, index, actions and session, plus patient, module and sender
    /// details that the constructor leaves unset for callers to fill.
    /// </summary>
    internal class ActionEventArg : EventArgs
    {
        long m_Index;
        String m_EventType;
        Session m_Session;
        Object[] m_Actions;

        public ActionEventArg(System.String eventType, long index, Object[] actions, Session session)
        {
            m_Session = session;
            m_Actions = actions;
            m_Index = index;
            m_EventType = eventType;

        }

        public string DisplayName { get; set; }
        public string FirstNameReference { get; set; }
        public string LastNameReference { get; set; }
        public string ManufacturerName { get; set; }
        public string ModuleName { get; set; }
        public string MRNRefrence { get; set; }
        public int PatientID { get; set; }
        public object Sender { get; set; }
        public int ActionID { get; set; }

        public Session Session
        {
            get
            {
                return m_Session;
            }
            set
            {
                m_Session = value;
            }
        }

        public Object[] Action
        {
            get
            {
                return m_Actions;
            }
            set
            {
                m_Actions = value;
            }
        }

        public long Index
        {
            get
            {
                return m_Index;
            }
            set
            {
                m_Index = value;
            }
        }

        public String EventType
        {
            get
            {
                return m_EventType;
            }
            set
            {
                m_EventType = value;
            }
        }

    }
    /// <summary>
    /// An action event for the business system: its type and the position it concerns.
    /// </summary>
    internal class BSEventArgs : EventArgs
    {
        internal BSEventArgs(BusinessSystem businessSystem, string eventType, int index)
        {
            BusinessSystem = businessSystem;
            EventType = eventType;
            Index = index;
        }

        internal BusinessSystem BusinessSystem { get; private set; }
        internal string EventType { get; private set; }
        internal int Index { get; private set; }
    }

    /// <summary>
    /// The business system of an instance, to which action events go.
    /// </summary>
    internal class BusinessSystem
    {
        /// <summary>
        /// Raised for each action event of any instance.
        /// </summary>
        internal static event EventHandler<BSEventArgs> ActionEvent;

        internal BusinessSystem(int InstanceID)
        {
            this.InstanceID = InstanceID;
        }

        internal int InstanceID { get; private set; }

        /// <summary>
        /// The static handler is copied to a local before the null check, so a handler removed by
        /// another thread between the check and the call cannot cause a null reference; the sender
        /// is this object, whose InstanceID tells subscribers which instance raised it.
        /// </summary>
        internal void Internal_OnAction(BSEventArgs arg)
        {
            EventHandler<BSEventArgs> handler = ActionEvent;
            if (handler != null)
                handler(this, arg);
        }
    }

    /// <summary>
    /// Actions of one session, indexed one-based by public callers; Remove, Restore and Purge only
    /// raise their events here, while AddAction and AddActions add to the base collection after the
    /// event.
    /// </summary>
    public class Actions : Privevex.Noah.Common.Actions
    {
        // this class inherit stuff from the base class. the below set of calls are 
        // the extensions for specific callback Ids for the Business and DataStore

        int m_InstanceID;

        internal Actions(Session parent) : base(parent)
        {
            // A null parent session gives instance 0, which is also what the parameterless
            // constructor leaves.
            m_InstanceID = parent == null ? 0 : parent.InstanceID;
        }

        internal Actions() : base()
        {
        }

        internal Actions(Session session, System.Collections.Generic.IList<ClientIF.IAction> list, Modules moduleList, MobileApps mobileApps)
            : this(session == null ? 0 : session.InstanceID, list, moduleList, mobileApps, session)
        {
        }

        /// <summary>
        /// A collection of parent's that holds the actions of clone.
        /// </summary>
        internal Actions(Session parent, Actions clone, Type type) : base(parent)
        {
            // The instance ID comes from parent, not from clone, and is set before clone's actions
            // are imported.
            m_InstanceID = parent == null ? 0 : parent.InstanceID;
            Import(clone, false);
        }

        internal int Instance
        {
            get { return m_InstanceID; }
        }

        /// <summary>
        /// Passes an event on one of these actions to the sessions of the parent session.
        /// </summary>
        internal void OnEventReceived(string eventType, Action action)
        {
            // Forwards only when this collection has a parent session whose own parent is a
            // Sessions collection; otherwise the event is dropped without notice.
            if (Parent != null && Parent.Parent is Sessions)
                ((Sessions)Parent.Parent).OnEvent(eventType, action, Parent);
        }

        internal Actions(int InstanceID) : base(InstanceID)
        {
            m_InstanceID = InstanceID;
        }

        internal Actions(int InstanceID, System.Collections.Generic.IList<ClientIF.IAction> list, Modules moduleList, MobileApps mobileApps, Session session)
            : base(InstanceID, list, moduleList, mobileApps, session)
        {
            m_InstanceID = InstanceID;
        }

        /// <summary>
        /// Hides the base Remove and raises a DeleteAction event for the action at the one-based
        /// index; that event validates the action, so a NoahNormalException from validation reaches
        /// the caller.
        /// </summary>
        public new void Remove(int index)
        {
            string methodName = MethodInfo.GetCurrentMethod().Name;
            Debug.WriteLine("BusinessAPI enter: " + methodName + ", m_InstanceID = " + m_InstanceID.
                ToString() + ", Index = " + index.ToString());
                // The index is converted from one-based to zero-based before the action at it is
                // passed to the event.
                OnEvent("DeleteAction", base.Item(base.ConvertOneBasedToZeroBasedIndex(index)));
        }

        public void Restore(int index)
        {
            string methodName = MethodInfo.GetCurrentMethod().Name;
            System.Diagnostics.Debug.WriteLine("BusinessAPI enter: " + methodName + ", m_InstanceID = " + m_InstanceID.ToString() + ", Index = " + index.ToString());
            // A NoahNormalException passes through unchanged; any other exception from the lookup
            // or the event is wrapped in ActionsNonGenerateException.
            try
            {
                OnEvent("RestoreAction", base.Item(base.ConvertOneBasedToZeroBasedIndex(index)));
            }
            catch (NoahNormalException ex)
            {
                System.Diagnostics.Debug.WriteLine("BusinessAPI leave: " + methodName + "<normalException>");
                throw (ex);
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("BusinessAPI leave: " + methodName + "<exception>");
                throw new ActionsNonGenerateException(methodName, ex).Intercept();
            }
        }

        public void Purge(int index)
        {
            string methodName = System.Reflection.MethodInfo.GetCurrentMethod().Name;
            System.Diagnostics.Debug.WriteLine("BusinessAPI enter: " + methodName + ", m_InstanceID = " + m_InstanceID.ToString() + ", Index = " + index.ToString());
            // Same handling as Restore, with a PurgeAction event.
            try
            {
                OnEvent("PurgeAction", base.Item(base.ConvertOneBasedToZeroBasedIndex(index)));
            }
            catch (NoahNormalException ex)
            {
                System.Diagnostics.Debug.WriteLine("BusinessAPI leave: " + methodName + "<normalException>");
                throw (ex);
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("BusinessAPI leave: " + methodName + "<Exception>");
                throw new ActionsNonGenerateException(methodName, ex).Intercept();
            }
        }

        /// <summary>
        /// Returns true for any index without looking at the collection.
        /// </summary>
        public bool CanPurge(int index)
        {
            string methodName = System.Reflection.MethodInfo.GetCurrentMethod().Name;
            System.Diagnostics.Debug.WriteLine("BusinessAPI enter: " + methodName);
            System.Diagnostics.Debug.WriteLine("BusinessAPI leave: " + methodName);
            return true;
        }

        /// <summary>
        /// Scans zero-based from the first item and returns the first action whose ActionID equals
        /// actionId, or null when none does; every failure is wrapped before it is thrown.
        /// </summary>
        internal object GetActionById(int instanceId, int actionId)
        {
            try
            {
                for (int i = 0; i < Count; i++)
                {
                    object action = Item(i);
                    // Reads the public ActionID property of whatever runtime type the item has and
                    // unboxes it to int; an item without that property, or whose value is not an
                    // int, throws and is wrapped below.
                    if ((int)action.GetType().InvokeMember("ActionID",
                        BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public,
                        null, action, null) == actionId)
                        return action;
                }
            }
            catch (System.Exception ex)
            {
                throw InterfaceExceptionHelper.Wrapper(
                    new ActionsNonGenerateException("Actions.GetActionById", ex).Intercept());

            }
            return null;
        }
        /// <summary>
        /// Raises an event for one action: it sets the session's event context, validates the
        /// action's MutableData for the five change types, and then raises the business-system
        /// event through the int overload.
        /// </summary>
        private void OnEvent(System.String eventType, Action action)
        {
            ClientIF.IAction clientAction = action.MutableData;

            Action[] actions = new Action[] { action };

            Session sessionCB = Session.GetInstance(Instance);
            try
            {
                // The context names the session, this collection, the one action and the event
                // type, and is set before validation and raising so handlers can read it.
                sessionCB.EventContext = new ClientIF.BSEventContext(Session.GetInstance(Instance), this, actions, eventType);

                // Only these five types are validated, so AddAction and any other event type go
                // straight to raising.
                if (eventType.Equals(
                     "SaveAction") || eventType.Equals("DeleteAction") || eventType.Equals("RestoreAction") || eventType.Equals("PurgeAction") || eventType.Equals("UpdateAction"))
                    clientAction.ValidateData(ClientIF.ActionValidationType.Full);
                OnEvent(eventType, GetIndexOfThis());
            }
            catch (NoahNormalException)
            {
                // The reason validation failed is stored on the session before the exception is
                // rethrown, so the caller can read it after catching; other exception types leave
                // LastValidationException as it was.
                sessionCB.LastValidationException = clientAction.ValidationException;
                throw;
            }
        }
        private void OnEvent(System.String eventType, int index)
        {
            Debug.WriteLine("BusinessAPI enter: " + MethodInfo.GetCurrentMethod().Name);
            // A new BusinessSystem is created for every event and carries only the instance ID;
            // the static event reaches every subscriber, whatever the instance.
            BusinessSystem businessSystem = new BusinessSystem(this.m_InstanceID);
            businessSystem.Internal_OnAction(new BSEventArgs(businessSystem, eventType, index));
            Debug.WriteLine("BusinessAPI leave: " + MethodInfo.GetCurrentMethod().Name);
        }
        /// <summary>
        /// Same path for several actions under one event: it validates each action's WrappedAction
        /// rather than MutableData, puts the session where the single version puts this collection,
        /// and on failure records only the first action's ValidationException.
        /// </summary>
        private void OnEvent(System.String eventType, Action[] actions)
        {
            ClientIF.IAction[] clientActions = actions.Select(
                delegate(Action a) { return a.WrappedAction; }).ToArray();
            
            Session sessionCB = Session.GetInstance(Instance);
            try
            {
                sessionCB.EventContext = new ClientIF.BSEventContext(Session.GetInstance(Instance), sessionCB, actions, eventType);

                // Validation goes in array order and stops at the first action that throws,
                // leaving the later ones unchecked.
                if (eventType.Equals("SaveAction") || eventType.Equals("DeleteAction") || eventType.Equals("RestoreAction") || eventType.Equals("PurgeAction") || eventType.Equals("UpdateAction"))
                    foreach (var a in clientActions)
                        a.ValidateData(ClientIF.ActionValidationType.Full);
                OnEvent(eventType, GetIndexOfThis());
            }
            catch (NoahNormalException)
            {
                sessionCB.LastValidationException = clientActions[0].ValidationException;
                throw;
            }
        }

        public void AddAction(Action action)
        {
            string methodName = MethodInfo.GetCurrentMethod().Name;
            Debug.WriteLine("BusinessAPI enter: " + methodName + ", m_InstanceID = " + m_InstanceID.ToString());
            try
            {
                // The event comes first, so if it throws, the action is not added.
                OnEvent("AddAction", action);
                base.Add(action.WrappedAction);

            }
            catch (NoahNormalException ex)
            {
                Debug.WriteLine("BusinessAPI leave: " + methodName + "<NoahNormalException>");
                throw (ex);
            }
            catch (System.Exception ex)
            {
                Debug.WriteLine("BusinessAPI leave: " + methodName + "<Exception>");
                throw (ex);
            }
            Debug.WriteLine("BusinessAPI leave: " + methodName);
        }

        public void AddActions(Action[] actions)
        {
            string methodName = MethodInfo.GetCurrentMethod().Name;
            Debug.WriteLine("BusinessAPI enter: " + methodName + ", m_InstanceID = "
                + m_InstanceID.ToString());
            try
            {
                // One AddAction event covers the whole array; if it throws, no action is added,
                // and otherwise every action is added in array order.
                OnEvent("AddAction", actions);
                foreach (var action in actions)
                    base.Add(action.WrappedAction);
            }
            catch (NoahNormalException ex)
            {
                Debug.WriteLine("BusinessAPI leave: " + methodName + "<NoahNormalException>");
                throw (ex);

            }
            catch (System.Exception ex)
            {
                Debug.WriteLine("BusinessAPI leave: " + methodName + "<Exception>");
                throw (ex);
            }
            Debug.WriteLine("BusinessAPI leave: " + methodName + "");
        }
    }
}
