using System;
using System.Reflection;
using System.Runtime.CompilerServices;

using Privevex.Noah.ClientIF;
using log4net;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// The kind of an action: Noah's own data, a file kept by Noah, or another file.
    /// </summary>
    public enum ActionType
    {
        NOAH,
        NOAH_OTHER_FILE,
        OTHER_FILE
    }

    public class Action : Noah.Common.Action
    {
        /// <summary>
        /// The kind of this action; decides how a module launches or prints it.
        /// </summary>
        public ActionType ActionType { get; set; }

        /// <summary>
        /// The date the action was completed; empty while it is not.
        /// </summary>
        public string CompleteDate { get; set; }

        /// <summary>
        /// The module that last updated the action.
        /// </summary>
        public Module LastUpdateModule
        {
            get { return m_Module; }
            set { m_Module = value; }
        }

        /// <summary>
        /// The name of the converter for the action's data.
        /// </summary>
        public string ConverterName { get; set; }

        /// <summary>
        /// The data type code and format, which select the converter.
        /// </summary>
        public short TypeCode
        {
            get { return _dataType == null ? (short)0 : _dataType.Code; }
        }

        public short ClassIDCode
        {
            get { return _dataType == null ? (short)0 : _dataType.Format; }
        }

        public int PatientID { get; set; }
        public int SessionID { get; set; }

        public int InstanceID
        {
            get { return _InstanceID; }
            set { _InstanceID = value; }
        }

        /// <summary>
        /// The time of the action: its create date.
        /// </summary>
        public DateTime ActionWhen
        {
            get { return _createDate; }
        }

        /// <summary>
        /// The client action that this action wraps, which validation works on.
        /// </summary>
        internal IAction MutableData
        {
            get { return noahActionReference; }
        }

        internal IAction WrappedAction
        {
            get { return noahActionReference; }
        }

        /// <summary>
        /// Logger named after the declaring type, found by reflection once per type.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private bool m_IsRemoved;
        private bool m_CanModify;
        private Modules m_CompatibleModules;
        private Module m_Module;
        private FastView m_FastView;
        private MobileApp m_MobileApp;
        private IAction m_NoahAction;
        private Actions m_ReferencedActions;

        #region CONSTRUCTOR

        /// <summary>
        /// Takes every field but assigns none of them; only the instance id reaches the base.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        // used in Actions_functions.cs only
        internal Action(int InstanceID, DateTime createDate, DataType datatype, short deviceType,
                        DateTime actionGroup, string initials, string description, int id,
                        DateTime lastModifiedDate, IAction noahAction, Module module, MobileApp mobileApp, bool removed, Modules compatibleModules, 
                        int moduleID, Guid actionGUID, Guid? actinGroupGUID, Guid userGUID, DateTime ETag,
                        Actions parent)
                : base(InstanceID)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Action()
        {
        }

        /// <summary>
        /// Copies the snapshot values in the client action at build time; later changes on the
        /// client side are not seen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        // will get called from Sessions.Import()
        internal Action(int InstanceID, IAction action)
            : base(InstanceID)
        {
            this.noahActionReference = action;
            //some properties are supplied to the action upon creation
            this.m_CanModify = action.CanModify;
            this._createDate = action.CreateDate;
            this._dataType = new DataType(InstanceID, action);
            this._deviceType = action.DeviceType;
            this._hidden = action.Hidden;
            this._lastModifiedDate = action.LastModifiedDate;
            this.m_Module = new Module() { ModuleID = action.Module };
            this._userInitials = action.UserInitials;
            this._moduleID = action.ModuleID;
            // Malformed or null GUID strings throw here, leaving the action half filled.
            this._actionGUID = new Guid(action.ActionGUID);
            // A group GUID equal to the empty GUID, in any letter case, means no group and is
            // stored as null.
            if ((String.Compare(action.ActionGroupGUID,
                            Guid.Empty.ToString(), true) != 0))
                this._actionGroupGUID = new Guid(action.ActionGroupGUID);
            else
                this._actionGroupGUID = null;
            this._userGUID = new Guid(action.UserGUID);
            IObject fields = action as IObject;
            this.m_IsRemoved = fields != null && fields.Fields.ContainsKey("IsRemoved") && (bool)fields.Fields["IsRemoved"];
            if (fields != null && fields.Fields.ContainsKey("ActionID"))
                this.ID = (int)fields.Fields["ActionID"];
        }

        /// <summary>
        /// The copy keeps every default; nothing is taken from the clone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Action(Action clone)
        {
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Always sets item to null whatever the format, so callers must check it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ConvertData(short convertToFormat, out Action item)
        {
            item = null;
        }

        #endregion

        #region PUBLIC PROPERTIES

        /// <summary>
        /// The data given to a new action, or the client action's.
        /// </summary>
        public byte[] PublicData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _publicData ?? (noahActionReference == null ? null : noahActionReference.FastView.PublicContents);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _publicData = value;
            }
        }

        public byte[] PrivateData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _privateData ?? (noahActionReference == null ? null : noahActionReference.FastView.PrivateContents);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _privateData = value;
            }
        }

        /// <summary>
        /// Get or set a FastView object related to this (and only this) action.
        /// </summary>
        public FastView FastView
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Returns the module related to this (and only this) action.
        /// </summary>
        public Module Module
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Returns the mobile app related to this (and only this) action if it's Mobile action; 
        /// otherwise, returns null.
        /// </summary>
        public MobileApp MobileApp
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

        public Actions ReferencedActions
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

        /// <summary>
        /// Getter/setter of removed property
        /// </summary>
        public bool Removed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_IsRemoved;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_IsRemoved = value;
            }
        }

        /// <summary>
        /// The modules list compatible with this action.
        /// </summary>
        public Modules CompatibleModules
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }
        #endregion

        #region PRIVATE METHODS

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void getReferencedActions()
        {
        }

        #endregion

        #region OPERATORS

        /// <summary>
        /// As the common action's: equality and order by create date.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator ==(Action operand1, Action operand2)
        {
            return (Noah.Common.Action)operand1 == (Noah.Common.Action)operand2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator !=(Action operand1, Action operand2)
        {
            return (Noah.Common.Action)operand1 != (Noah.Common.Action)operand2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator <(Action operand1, Action operand2)
        {
            return (Noah.Common.Action)operand1 < (Noah.Common.Action)operand2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator >(Action operand1, Action operand2)
        {
            return (Noah.Common.Action)operand1 > (Noah.Common.Action)operand2;
        }

        #endregion
    }
}
