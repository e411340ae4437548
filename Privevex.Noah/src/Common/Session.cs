/*
 * Session wraps one Noah client session: its create date, the Sessions collection it belongs to
 * and its actions. One constructor takes only a parent, one takes a client ISession, and one is
 * given all its values, which it assigns through Init. The clone constructor copies the instance
 * ID, parent and create date and gives the copy its own actions collection.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Privevex.Noah.ClientIF;
using log4net;

namespace Privevex.Noah.Common
{
    /// <summary>
    /// Contains a collection of actions (documentations) for one patient or a computer.
    /// </summary>
    /// <param name="parent">The related Sessions collection</param>
    /// <param name="sessions">Internal use: Total sessions collection</param>
    /// <param name="clone">Internal use</param>
    /// <remarks>Never instantiated externally</remarks>
    public class Session : NoahObjectBase, IChain, IComparable<BusinessAPI.Session>
    {
        #region LOCAL FIELDS

        /// <summary>
        /// Set by the ISession constructor and by Init, and exposed through NoahSession; it stays
        /// null for sessions built from a parent alone or by cloning.
        /// </summary>
        internal ISession noahSessionReference;
        private Guid _guid;
        private Sessions _parent;
        private int _InstanceID;
        /// <summary>
        /// The Actions getter casts this field to BusinessAPI.Actions, so it should hold that type
        /// or null.
        /// </summary>
        internal Actions _actions;
        private Dictionary<string, bool> _propertyCached;
        #endregion

        #region CONSTRUCTOR

        public Session()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Root GetRoot()
        {
            return null;
        }
        internal DataTypes DataTypesCollection
        {
            get { return null; }
        }
        internal Session(int InstanceID, Sessions parent)
            : this()
        {
            this._InstanceID = InstanceID;
            this._parent = parent;
        }

        internal Session(int InstanceID, ISession session)
            : this()
        {
            this._InstanceID = InstanceID;
            this.noahSessionReference = session;
            this._parent = null;
            // DateTime is a value type, so a later change to the client session's date is not seen
            // here.
            this._createDate= session.CreateDate;
        }

        internal Session(Session clone)
            : this()
        {
            this._InstanceID = clone._InstanceID;
            this._parent = clone._parent;
            this._createDate = clone._createDate;
            // The copy gets a new collection rather than the source's, so adding actions to or
            // removing them from one session does not touch the other.
            this._actions = new Actions(clone._InstanceID, this);
            //if available
            if (clone._actions != null)
                //this will copy the actions from a clone to the collection
                this._actions.Import(clone._actions, false);
        }
        #endregion

        internal Session(DateTime createDate, BusinessAPI.Actions actions, int id, Sessions parent, ISession session, BusinessAPI.Modules moduleList)
        {
            Init(createDate, actions, id, parent, session, moduleList);
        }

        internal void Init(DateTime createDate, BusinessAPI.Actions actions, int id, Sessions parent, ISession session, BusinessAPI.Modules moduleList)
        {
            // Init sets the same fields as the constructor that calls it, so an existing object
            // can be refilled with new values.
            this._createDate = createDate;
            this._actions = actions;
            this.ID = id;
            this._parent = parent;
            this.noahSessionReference = session;
        }

        internal ISession NoahSession
        {
            get { return noahSessionReference; }
        }

        internal override void SetParent(object parent)
        {
            // Because of the as-cast, an argument that is not a Sessions sets the parent to null
            // instead of throwing.
            this._parent = parent as Sessions;
        }

        #region Internal Functions

        internal object GetActionById(int instanceId, int actionId)
        {
            return null;
        }

        #endregion
        #region PUBLIC PROPERTIES

        public BusinessAPI.Actions Actions
        {
            get
            {
                return (BusinessAPI.Actions)_actions;
            }
            internal set
            {
                _actions = value;
            }
        }

        DateTime _createDate;
        public DateTime CreateDate
        {
            get { return _createDate; }
            internal set { _createDate = value; }
        }

        public Sessions Parent
        {
            get
            {
                return _parent;
            }
            internal set
            {
                _parent = value;
            }
        }

        #endregion

        #region PUBLIC METHODS

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CompareTo(BusinessAPI.Session other)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateAllActionReferences(int removedActionID)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HandleRequest(INCEventArgs args)
        {
            return true;
        }

        #endregion
    }
}
