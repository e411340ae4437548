/*
 * Holds one unbound action: its dates, description, device type, module id, data type, GUIDs, user
 * initials, referenced action ids and public and private data. It is filled from a client
 * IUnBoundAction, from explicit values together with an owning collection, or through Init. When
 * the client object is also an IAction, the client constructor parses its GUID strings and copies
 * the action's dates, data and data type. The copy constructor copies values as the clone's
 * property-cache flags allow and clones the arrays it copies. Most properties just read or write
 * their backing field, and the Lo properties share the data fields with PublicData and
 * PrivateData.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Privevex.Noah.ClientIF;


namespace Privevex.Noah.Common
{
    public class UnboundAction : NoahObjectBase, IComparable<BusinessAPI.UnboundAction>
    {
        #region LOCAL FIELDS

        /// <summary>
        /// The action group as a date and time, read from the client action's ActionGroup field; it
        /// is separate from the nullable group GUID below.
        /// </summary>
        private DateTime _actionGroup;
        private DateTime _createDate;
        private DateTime _lastModifiedDate;
        private string _description;
        private short _deviceType;
        private bool _hidden;
        private int _moduleID;
        private DataType _dataType;
        private Module _module;
        /// <summary>
        /// Owning collection; only the explicit-values constructor and the Parent setter assign it.
        /// </summary>
        private UnboundActions parent;
        
        // the object references the Byte arrays only for remoting, don't access them directly
        internal byte[] _privateData;
        internal byte[] _publicData;
        /// <summary>
        /// Ids of the actions this one refers to; only Init, the copy constructor and the
        /// ReferencedActions setter fill it, so it stays null for actions built from the client.
        /// </summary>
        internal int[] _referencedActions;
        private string _userInitials;
        
        internal int m_InstanceID;
        internal Guid _actionGUID;
        /// <summary>
        /// Nullable so that belonging to no group is kept apart from holding a real GUID; Init and
        /// the explicit-values constructor pass a null through unchanged.
        /// </summary>
        private Guid? _actionGroupGUID;
        internal Guid _userGUID;
        internal IUnBoundAction noahUnboundActionReference;
        /// <summary>
        /// Per-property flags read only by the copy constructor, which copies a flagged field and
        /// leaves an unflagged one at its default.
        /// </summary>
        private Dictionary<string, bool> _propertyCached;
        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Instance id 0 is used when none is given.
        /// </summary>
        public UnboundAction()
            : this(0)
        {
        }

        /// <summary>
        /// Only stores the instance id; every other field keeps its default until a setter, Init or
        /// another constructor fills it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnboundAction(int InstanceID)
        {
            this.m_InstanceID = InstanceID;
        }

        /// <summary>
        /// Fills the action from a client unbound action but sets neither ID nor parent. A null
        /// ActionGroupGUID compares unequal to the empty GUID string, so it reaches new Guid(null)
        /// and throws. The empty GUID written in braces also compares unequal, because
        /// Guid.Empty.ToString() has no braces, so it is stored as a non-null Guid.Empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        // used in Actions_functions.cs only
        internal UnboundAction(int InstanceID, IUnBoundAction unboundAction)
            : this(InstanceID)
        {
            this.noahUnboundActionReference = unboundAction;
            // new Guid throws FormatException when the client string is not a valid GUID, and
            // ArgumentNullException when it is null.
            this._actionGUID = new Guid(unboundAction.ActionGUID);
            // The comparison ignores case, so an empty group GUID in either letter case maps to
            // null rather than Guid.Empty.
            if( (String.Compare(unboundAction.ActionGroupGUID,
                            Guid.Empty.ToString(), true) != 0))
                this._actionGroupGUID = new Guid(unboundAction.ActionGroupGUID);
            else
                this._actionGroupGUID = null;
            // Parsed with no fallback, unlike the group GUID: null or malformed input throws
            // rather than mapping to null.
            this._userGUID = new Guid(unboundAction.UserGUID);
            // The client's unbound actions carry the other values as an action does.
            IAction action = unboundAction as IAction;
            // When the client object is not also an IAction, the dates stay DateTime.MinValue, the
            // strings, arrays and data type stay null, and device type, hidden and module id keep
            // their zero defaults.
            if (action != null)
            {
                this._createDate = action.CreateDate;
                this._lastModifiedDate = action.LastModifiedDate;
                this._deviceType = action.DeviceType;
                this._hidden = action.Hidden;
                this._moduleID = action.ModuleID;
                this._userInitials = action.UserInitials;
                // Description and both data arrays come from the action's fast view; the arrays
                // are stored as returned, with no copy made here.
                this._description = action.FastView.Contents;
                this._publicData = action.FastView.PublicContents;
                this._privateData = action.FastView.PrivateContents;
                // The data type is built from the instance id and the whole client action, not
                // from separate code and format values as Init does.
                this._dataType = new BusinessAPI.DataType(InstanceID, action);
                // Unboxing cast: a null field value throws NullReferenceException, and any value
                // that is not a boxed DateTime throws InvalidCastException.
                this._actionGroup = (DateTime)((IObject)action).Fields["ActionGroup"];
            }
        }

        /// <summary>
        /// Takes every value from the caller and reads nothing from the client object, so no GUID
        /// parsing happens here. Unlike the client constructor, it sets ID and parent, while the
        /// referenced actions and both data arrays stay null.
        /// </summary>
        internal UnboundAction(int instanceID, DateTime actionGroup, DateTime createDate, DataType dataType, string description,
            short deviceType, Module module, int moduleID, DateTime lastModifiedDate, bool hidden, int actionID, string userInit,
            Guid userGUID, Guid actionGUID, Guid? actionGroupGUID, IUnBoundAction unboundNoahAction, UnboundActions parent)
            : this(instanceID)
        {
            _actionGroup = actionGroup;
            _createDate = createDate;
            _dataType = dataType;
            _description = description;
            _deviceType = deviceType;
            _module = module;
            _moduleID = moduleID;
            _lastModifiedDate = lastModifiedDate;
            _hidden = hidden;
            ID = actionID;
            _userInitials = userInit;
            _userGUID = userGUID;
            _actionGUID = actionGUID;
            _actionGroupGUID = actionGroupGUID;
            noahUnboundActionReference = unboundNoahAction;
            this.parent = parent;
        }

        /// <summary>
        /// Sets the values of a new unbound action; the data type is made of code, format and formatExt.
        /// </summary>
        internal void Init(DateTime actionGroup, int moduleID, short deviceType, short format, short formatExt, string description,
            short code, byte[] publicData, byte[] privateData, int[] referencedActions, bool hidden, Guid? actionGroupGUID)
        {
            _actionGroup = actionGroup;
            // Local time at the call, not UTC; LastModifiedDate is left as it was, so a freshly
            // constructed object keeps DateTime.MinValue there.
            _createDate = DateTime.Now;
            _moduleID = moduleID;
            _deviceType = deviceType;
            // A new common DataType built from the three codes replaces any earlier one; Init does
            // not touch the GUIDs other than the group GUID, nor the user initials, module object
            // or ID.
            _dataType = new DataType(code, format, formatExt);
            _description = description;
            // The arrays are stored as passed, so the caller and this action share them.
            _publicData = publicData;
            _privateData = privateData;
            _referencedActions = referencedActions;
            _hidden = hidden;
            // Assigned directly, so passing null clears any earlier group.
            _actionGroupGUID = actionGroupGUID;
        }

        /// <summary>
        /// A second accessor for the same field as PublicData, so a write through either one is
        /// seen by both.
        /// </summary>
        internal byte[] LoPublicData
        {
            get { return _publicData; }
            set { _publicData = value; }
        }

        /// <summary>
        /// Shares _privateData with PrivateData, as LoPublicData does with PublicData.
        /// </summary>
        internal byte[] LoPrivateData
        {
            get { return _privateData; }
            set { _privateData = value; }
        }

        /// <summary>
        /// The unbound actions this one refers to.
        /// </summary>
        internal UnboundActions LoReferencedUnboundActions { get; set; }

        /// <summary>
        /// Does not chain to this(InstanceID) and sets neither ID nor parent, so the copy has no
        /// owning collection until Parent is set. A null clone._propertyCached throws
        /// ArgumentNullException from the Dictionary constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal UnboundAction(UnboundAction clone)
        {
            // The cache flags are copied first because the conditional copies below depend on
            // them; a missing key throws KeyNotFoundException.
            _propertyCached = new Dictionary<string, bool>(clone._propertyCached);

            // DateTime is a value type, so rebuilding it from Ticks copies the same value, Kind
            // aside.
            _actionGroup = new DateTime(clone._actionGroup.Ticks);
            _createDate = new DateTime(clone._createDate.Ticks);
            _lastModifiedDate = new DateTime(clone._lastModifiedDate.Ticks);
            // The strings are shared by reference; since strings are immutable, neither copy can
            // change under the other.
            _description = clone._description;
            _deviceType = clone._deviceType;
            _hidden = clone._hidden;
            _moduleID = clone._moduleID;

            // DataType and Module are reference-copied, so both instances point to the same
            // object.
            if (_propertyCached["DataType"])
                _dataType = clone._dataType;

            // The byte and int arrays are cloned only when cached, so the copy never shares a
            // buffer with its source; an uncached field stays null.
            if (_propertyCached["_privateData"])
                _privateData = (byte[])clone._privateData.Clone();

            // As with _privateData, the array is cloned only when flagged, so a flagged field
            // whose source value is null throws NullReferenceException on Clone.
            if (_propertyCached["_publicData"])
                _publicData = (byte[])clone._publicData.Clone();

            // The initials are copied only when flagged; otherwise the copy keeps null even if the
            // source has a value.
            if (_propertyCached["_userInitials"])
                _userInitials = clone._userInitials;

            if (_propertyCached["_referencedActions"])
                _referencedActions = (int[])clone._referencedActions.Clone();

            // The module object is shared, not cloned, and only when flagged.
            if (_propertyCached["_module"])
                _module = clone._module;

            // The identity values are copied unconditionally, so the copy carries the same
            // instance id and the same action, group and user GUIDs as its source.
            m_InstanceID = clone.m_InstanceID;
            _actionGUID = clone._actionGUID;
            _actionGroupGUID = clone._actionGroupGUID;
            _userGUID = clone._userGUID;
            // The client reference is shared rather than copied; both instances read through the
            // same remote object.
            noahUnboundActionReference = clone.noahUnboundActionReference;
        }

        #endregion

        #region PUBLIC METHODS

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnboundAction Copy()
        {
            return null;
        }
        #endregion

        #region PUBLIC PROPERTIES

        /// <summary>
        /// A date, not the group GUID; the client constructor reads it from the ActionGroup field,
        /// and Init takes it as an argument.
        /// </summary>
        public DateTime ActionGroup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _actionGroup;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _actionGroup = value;
            }
        }

        /// <summary>
        /// Public read, internal write; Init stamps it with the current local time.
        /// </summary>
        public DateTime CreateDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _createDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                _createDate = value;
            }
        }

        /// <summary>
        /// Can be null for a client action that is not an IAction, since only the IAction branch
        /// builds one.
        /// </summary>
        public DataType DataType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _dataType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _dataType = value;
            }
        }

        public string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _description;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _description = value;
            }
        }

        public short DeviceType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _deviceType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _deviceType = value;
            }
        }

        public bool Hidden
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _hidden;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _hidden = value;
            }
        }

        public DateTime LastModifiedDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _lastModifiedDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _lastModifiedDate = value;
            }
        }

        /// <summary>
        /// The module bound to this unbound action
        /// </summary>
        public Module Module
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
            }
        }

        public int ModuleID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _moduleID;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _moduleID = value;
            }
        }

        /// <summary>
        /// Get or set the Parent Object
        /// </summary>
        public UnboundActions Parent
        {
            // Set by the explicit-values constructor or this internal setter; the client and copy
            // constructors leave it null.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return parent;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set { parent = value; }
        }

        /// <summary>
        /// Returns and stores the array itself, so element changes made by a caller show up in this
        /// action.
        /// </summary>
        public int[] ReferencedActions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _referencedActions;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _referencedActions = value;
            }
        }

        /// <summary>
        /// Shares its field with LoPrivateData; the client constructor fills it from the fast
        /// view's private contents.
        /// </summary>
        public byte[] PrivateData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _privateData;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _privateData = value;
            }
        }

        public byte[] PublicData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _publicData;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _publicData = value;
            }
        }

        /// <summary>
        /// Filled from the client action's UserInitials; Init does not set it.
        /// </summary>
        public string UserInitials
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _userInitials;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _userInitials = value;
            }
        }
        /// <summary>
        /// Public read, internal write; the client constructor parses it from the client's string.
        /// </summary>
        public Guid ActionGUID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _actionGUID;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                _actionGUID = value;
            }
        }

        public Guid? ActionGroupGUID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Null means the action is in no group.
                return this._actionGroupGUID;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Setting null takes the action out of any group; there is no check against
                // Guid.Empty, so that value stays distinct from null.
                this._actionGroupGUID = value;
            }
        }

        /// <summary>
        /// Read-only: the user GUID is set only by the constructors, and there is no setter, not
        /// even an internal one.
        /// </summary>
        public Guid UserGUID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _userGUID;
            }
        }


        /// <summary>
        /// Clears nothing at present.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InvalidateCashedProperty(string propertyName)
        {
        }
        #endregion

        #region IComparable Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CompareTo(BusinessAPI.UnboundAction other)
        {
            return 0;
        }

        #endregion
    }
}
