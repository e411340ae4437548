using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;
using Privevex.Noah.Exceptions;
using System.Runtime.CompilerServices;
using Privevex.Common.Extensions;

namespace Privevex.Noah.Common
{
    #region Action
    /// <summary>
    /// noahActions are information losts connected to a patient. 
    /// Theya are organised in a tree structure.
    /// </summary>
    public partial class Action : NoahObjectBase, IChain, IComparable<BusinessAPI.Action>
    {
        #region Private

        private Guid _guid;

        internal int _InstanceID;
        internal DateTime _actionGroup;
        internal DateTime _createDate;
        internal DateTime _lastModifiedDate;
        internal string _description;
        internal short _deviceType;
        internal bool _hidden;
        internal int _moduleID;
        internal DataType _dataType;
        private Actions parent;
        internal byte[] _privateData;
        internal byte[] _publicData;
        internal FastView _fastView;
        internal int[] _referencedActions;
        internal string _userInitials;
        internal bool _Removed = false;
        internal Guid _actionGUID;
        internal Guid _userGUID;
        internal Guid? _actionGroupGUID;
        //{CCBFB94A-12BF-49f3-85C2-8C2CA6F202C2}
        //Why I introduced the ETag especially on object when Version already has this role? NOAHDataObject contain this member, it's for all NOAH data objects.
        //Philosophy why I did it: we cannot remove object now, we mark it with _Removed flag, and physically remove it later. For instance, Organization
        //collection of patients wd contains actually removed patients, and it wd require a lot of work to delete them at once. On the other hand
        //this deleted objects which have alteady been monifered on a device can break everything - such phye.deleted objects can be pushed to NOAH on
        //Synchronize, and a lot of problems related to timestamps can result. Well, that's not all, but I think you can guess. So, ETag is there to
        //protect NOAH integrity in PDA context. Values of the ETag is the last modified time of the same object on NOAH. We know it. So, 
        //if we have received deleted object OOOO with ETag EEEE, we broadcast it like always, but:
        // 1. We don't push OOOO to a pocket PC device, because it's marked with '_Removed' flag = we consider that it is deleted
        // 2. We keep ETag EEEE in the memory
        // 3. We can give ETag EEEE to the device when it asks for every object deleted on NOAH, the latter knows the last time of synchronization.
        //    this member is not going to Version table, so physically object exist while we marked it as deleted. It physically removed on site when
        //    all signs there is no chance the ETags are necessary any more, I mean the last synchronization time in the past. Not any more.
        internal DateTime ETag;
        #endregion

        #region Internal

        internal IAction noahActionReference;
        internal Dictionary<string, bool> _propertyCached = new Dictionary<string, bool>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Root GetRoot()
        {
            return default(Root);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RetriveProperties()
        {
            // A new action has no client action yet: its own values stand.
            if (noahActionReference == null)
                return;
            if (!_propertyCached.ContainsKey("ActionGUID"))
            {
                _actionGUID = (Guid)((IObject)noahActionReference).Fields["ObjectGUID"];
                _propertyCached.Add("ActionGUID", true);
            }
            if (!_propertyCached.ContainsKey("UserGUID"))
            {
                _userGUID = (Guid)((IObject)noahActionReference).Fields["UserGUID"];
                _propertyCached.Add("UserGUID", true);
            }
            if (!_propertyCached.ContainsKey("_description"))
            {
                _description = noahActionReference.FastView.Contents;
                _propertyCached.Add("_description", true);
            }
            if (!_propertyCached.ContainsKey("actionGroup"))
            {
                _actionGroup = (DateTime)((IObject)noahActionReference).Fields["ActionGroup"];
                _propertyCached.Add("actionGroup", true);
            }
            if (!_propertyCached.ContainsKey("deviceType"))
            {
                _deviceType = (short)((IObject)noahActionReference).Fields["DeviceType"];
                _propertyCached.Add("deviceType", true);
            }

            if (!_propertyCached.ContainsKey("_createDate"))
            {
                _createDate = (DateTime)((IObject)noahActionReference).Fields["CreateDate"];
                _propertyCached.Add("_createDate", true);
            }
            if (!_propertyCached.ContainsKey("lastModifiedDate"))
            {
                _lastModifiedDate = (DateTime)((IObject)noahActionReference).Fields["LastModifiedDate"];
                _propertyCached.Add("lastModifiedDate", true);
            }
            if (!_propertyCached.ContainsKey("hidden"))
            {
                _hidden = (bool)((IObject)noahActionReference).Fields["Hidden"];
                _propertyCached.Add("hidden", true);
            }
            if (!_propertyCached.ContainsKey("moduleID"))
            {
                _moduleID = (int)((IObject)noahActionReference).Fields["ModuleID"];
                _propertyCached.Add("moduleID", true);
            }
            if (!_propertyCached.ContainsKey("_referencedActions"))
            {
                _referencedActions = (int[])((IObject)noahActionReference).Fields["ReferencedActions"];
                _propertyCached.Add("_referencedActions", true);
            }
            if (!_propertyCached.ContainsKey("_dataType"))
            {
                _dataType = new DataType((Privevex.Noah.ClientIF.DataType)((IObject)noahActionReference).Fields["DataType"], GetRoot());
                _propertyCached.Add("_dataType", true);
            }
            if (!_propertyCached.ContainsKey("_privateData"))
            {
                _privateData = (_dataType.IsXML ? noahActionReference.FastView.PrivateContents : null);
                _propertyCached.Add("_privateData", true);
            }
            if (!_propertyCached.ContainsKey("_publicData"))
            {
                _publicData = (_dataType.IsXML ? noahActionReference.FastView.PublicContents : null);
                _propertyCached.Add("_publicData", true);
            }
            if (!_propertyCached.ContainsKey("_fastView"))
            {
                _fastView = new FastView(this, _dataType, noahActionReference.FastView, GetRoot());
                _propertyCached.Add("_fastView", true);
            }
            if (!_propertyCached.ContainsKey("ActionGroupGUID"))
            {
                _actionGroupGUID = (Guid?)((IObject)noahActionReference).Fields["ActionGroupGUID"];
                _propertyCached.Add("ActionGroupGUID", true);
            }
            if (!_propertyCached.ContainsKey("ETag"))
            {
                ETag = DateTime.MinValue;
                if (this.DataType == DataType.NoahDeletedActionObject)
                {
                    //! Further code maximize an extraction ETag from the received IAction action object and;
                    //  It may be using in Synchronization process by Push/Pull actions.
                    Root root = GetRoot();
                    if (root != null)
                    {
                        try
                        {
                            //! Extraction ETag from the deleted action object in public data. 
                            //  ETag in private data contains a etag of object which in last been deleted.
                            byte[] actionsBytes = _publicData == null ? null : this._fastView.table.getPublicXMLFromBytes(this._publicData);
                            if (actionsBytes != null)
                            {
                                DeletedActions deleted = new DeletedActions(actionsBytes, root);
                                if ((deleted != null) && (deleted.Count > 0))
                                {
                                    ETag = (deleted[0].ETag != DateTime.MinValue) ? deleted[0].ETag : deleted[0]._lastModifiedDate;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            /*We just wx't extract an ETag with an assumption an exception in a case when action object is not compatible with DeletedActions.*/
                        }
                    }
                    //! remove last ETag mark
                    this._fastView.table._removeLastChange();
                }
                //! added cached function here.
                _propertyCached.Add("ETag", true);
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Standard constructor. Only used within this library bz parent object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Action()
        {
        }

        internal Action(int InstanceID)
        {
            _InstanceID = InstanceID;
        }

        internal override void SetParent(object parent)
        {
            this.parent = parent as Actions;
        }

        /// <summary>
        /// Class constructor that assigns IAction reference object.
        /// </summary>
        /// <param Name="instanceID">Unique System instance ID</param>
        /// <param Name="noahActionReference">A reference to a IActionObject interface</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Action(int InstanceID, IAction action)
        {
            // Add passive subscrioption to receive Field content changed
            action.ReceiveEvent(this, NCEventType.FieldContentChanged);
            // Add active subscrioption to send Field content changed
            action.SendEvent(this, NCEventType.FieldContentChanged);
            _InstanceID = InstanceID;
            noahActionReference = action;

            //! reset hasProperty cash array
            _propertyCached.Clear();
        }

        /// <summary>
        /// Internal but not private constructor.
        /// This constructor is used to create copies.
        /// ReferencedActions arrays are shared with clone.
        /// Properties the clone has not read yet are read from its client action first.
        /// </summary>
        /// <param Name="clone">Src object.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Action(Action clone)
        {
            if (clone == null)
                ExceptionHandler.ThrowException(
                    new InValidArgException("Specified action is null"));

            clone.RetriveProperties();
            _InstanceID = clone._InstanceID;

            _actionGroup = clone._actionGroup;
            _createDate = clone._createDate;
            _lastModifiedDate = clone._lastModifiedDate;
            _description = clone._description;
            _deviceType = clone._deviceType;
            _hidden = clone._hidden;
            _moduleID = clone._moduleID;
            _dataType = clone._dataType;
            _privateData = clone._privateData;
            _publicData = clone._publicData;
            _fastView = new FastView(clone._fastView, this);
            _actionGUID = clone._actionGUID;
            _userGUID = clone._userGUID;
            if (clone._actionGroupGUID != null)
                _actionGroupGUID = new Guid(clone.ActionGroupGUID.ToString());
            ETag = clone.ETag;

            //! Referenced actions table is immutable. So, copy object will be share this original.
            if (clone._referencedActions != null)
                _referencedActions = clone._referencedActions;

            //! reset hasProperty cash array
            _propertyCached.Clear();
        }

        /// <summary>
        /// Creates a copy of object.
        /// This one performs a copy opperation on a propeties wd may perform remote requests.
        /// </summary>
        /// <returns>Copy of object</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Action Copy()
        {
            /// Copy action members of noah core object don't perform any request to NOAH engine beyond
            /// reading what the clone has not loaded yet.
            /// Unlike NoahPatientBase, as example, wd perform copy with remote query in each case to
            /// retrive public, private contents.
            /// All items of NaohActionBase is copied on this objecte privately in constructor, including
            /// public and private contents. Since, difference of performance between copy each single action
            /// or one by one on an interator - is not so huge as we've seen. NoahActionBase doesn't
            /// support interface for coping. We don't need. we use its privately. 
            return new Action(this);
        }

        /// <summary>
        /// Refreash action content and update child value pairs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Update()
        {
            int retryCount = Root._DEADLOCK_VICTIM_RETRY_COUNT;

            parent.ActionsLock.AcquireReaderLock(Root._LOCK_TIMEOUT);
            try
            {
                while (true)
                {
                    try
                    {
                        _Update();
                        break;
                    }
                    catch (Exception ex)
                    {
#if DSC_TRACE
						Trace.WriteLine(ex.Message, "Deadlock.");
#endif
                        if (--retryCount == 0
                            ||
                            ex.Message != "No messages currently available to be dequeued for this service")
                            throw;
                    }
                }
            }
            finally
            {
                parent.ActionsLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Refreash action content and update child value pairs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Update(string description, short? devicetype, int? moduleid, byte[] publicdata, byte[] privatedata, IFastView fastView, int[] refactionids, DateTime? actionGroup, Guid? actionGroupGUID, DateTime ETag)
        {
            bool is_suspend = this.GetRoot() != null && this.GetRoot().ETagGenerationOn == false;
            if (is_suspend)
            {
                this.ReportMessage("Resuming _OnOffForETagsGeneration by recieving event NCEventType.FieldContentChanged.", LogLevel.DEBUG, 11003);
                this.GetRoot().ETagGenerationOn = true;
            }

            int retryCount = Root._DEADLOCK_VICTIM_RETRY_COUNT;

            parent.ActionsLock.AcquireReaderLock(Root._LOCK_TIMEOUT);
            try
            {
                while (retryCount > 0)
                {
                    try
                    {
                        _Update(description != null, description, devicetype, moduleid, publicdata, privatedata, fastView, refactionids, actionGroup, actionGroupGUID, ETag);
                        break;
                    }
                    catch (Exception ex)
                    {
#if DSC_TRACE
						Trace.WriteLine(ex.Message, "Deadlock.");
#endif
                        if (ex.Message != "No messages currently available to be dequeued for this service" || retryCount == 1)
                            throw;

                        --retryCount;
                        Thread.Sleep(1);
                    }
                }
            }
            finally
            {
                parent.ActionsLock.ReleaseReaderLock();

                if (is_suspend)
                {
                    this.ReportMessage("Suspend again to recieving event NCEventType.FieldContentChanged.", LogLevel.DEBUG, 11003);
                    this.GetRoot().ETagGenerationOn = false;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ValidateData()
        {
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Sets or returns a DateTime acting as a Group identifier (usually the same as creation date).
        /// </summary>
        public DateTime ActionGroup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!_propertyCached.ContainsKey("actionGroup"))
                {
                    RetriveProperties();
                }
                return _actionGroup;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _actionGroup = value;

                if (noahActionReference != null)
                    ((IObject)noahActionReference).Fields["ActionGroup"] = value;

                InvalidateCashedProperty("actionGroup");
            }
        }

        /// <summary>
        /// Returns the actions's GUID.
        /// </summary>
        public Guid ActionGUID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!_propertyCached.ContainsKey("ActionGUID"))
                {
                    RetriveProperties();
                }
                return _actionGUID;
            }
        }

        /// <summary>
        /// Returns the userguid associated with a action.
        /// </summary>
        public Guid UserGUID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!_propertyCached.ContainsKey("UserGUID"))
                {
                    RetriveProperties();
                }
                return _userGUID;
            }
        }

        /// <summary>
        /// Sets or returns the ActionGroup guid. If this is used, preferences between Actions can be kept on devices.
        /// </summary>
        public Guid? ActionGroupGUID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!_propertyCached.ContainsKey("ActionGroupGUID"))
                {
                    RetriveProperties();
                }
                return _actionGroupGUID;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _actionGroupGUID = value;

                if (noahActionReference != null)
                    ((IObject)noahActionReference).Fields["ActionGroupGUID"] = value;

                InvalidateCashedProperty("ActionGroupGUID");
            }
        }

        /// <summary>
        /// Returns the date of creation for the object.
        /// </summary>
        public DateTime CreateDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!_propertyCached.ContainsKey("_createDate"))
                {
                    RetriveProperties();
                }
                return _createDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                _createDate = value;
                if (noahActionReference != null)
                    ((IObject)noahActionReference).Fields["CreateDate"] = value;
                InvalidateCashedProperty("_createDate");
            }
        }

        /// <summary>
        /// Returns the action's datatype.
        /// </summary>
        public DataType DataType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!_propertyCached.ContainsKey("_dataType"))
                {
                    RetriveProperties();
                }
                return _dataType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _dataType = value;

                if (noahActionReference != null)
                    ((IObject)noahActionReference).Fields["DataType"] = (Privevex.Noah.ClientIF.DataType)value;

                InvalidateCashedProperty("_dataType");
            }
        }

        /// <summary>
        /// Returns or sets the description of the action, used for logging.
        /// </summary>
        public string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!_propertyCached.ContainsKey("_description"))
                {
                    RetriveProperties();
                }
                return _description;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _description = value;

                if (noahActionReference != null)
                    noahActionReference.FastView.Contents = value;

                InvalidateCashedProperty("_description");
            }
        }

        /// <summary>
        /// Returns or sets the DeviceType. Used on devices.
        /// </summary>
        public short DeviceType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!_propertyCached.ContainsKey("deviceType"))
                {
                    RetriveProperties();
                }
                return _deviceType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _deviceType = value;

                if (noahActionReference != null)
                    ((IObject)noahActionReference).Fields["DeviceType"] = value;

                InvalidateCashedProperty("deviceType");
            }
        }

        /// <summary>
        /// Returns or show whether a action is to be hidden in GUI.
        /// </summary>
        public bool Hidden
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!_propertyCached.ContainsKey("hidden"))
                {
                    RetriveProperties();
                }
                return _hidden;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _hidden = value;

                if (noahActionReference != null)
                    ((IObject)noahActionReference).Fields["Hidden"] = value;

                InvalidateCashedProperty("hidden");
            }
        }

        /// <summary>
        /// Returns the last modified time and date of the action.
        /// </summary>
        public DateTime LastModifiedDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!_propertyCached.ContainsKey("lastModifiedDate"))
                {
                    RetriveProperties();
                }
                return _lastModifiedDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _lastModifiedDate = value;
                if (noahActionReference != null)
                    ((IObject)noahActionReference).Fields["LastModifiedDate"] = value;
                InvalidateCashedProperty("_lastModifiedDate");
            }
        }

        /// <summary>
        /// Returns or sets the moduleID associated with the action.
        /// Needed to reload information.
        /// </summary>
        public int ModuleID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!_propertyCached.ContainsKey("moduleID"))
                {
                    RetriveProperties();
                }
                return _moduleID;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _moduleID = value;

                if (noahActionReference != null)
                    ((IObject)noahActionReference).Fields["ModuleID"] = value;

                InvalidateCashedProperty("moduleID");
            }
        }

        /// <summary>
        /// Returns the parent to which the action belongs (Actions). Can be null if noAction.
        /// Has no set property.
        /// </summary>
        public Actions Parent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return parent;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                parent = value;
            }
        }

        /// <summary>
        /// Returns and sets the Referenced noAction actions. 
        /// Used in Cross dependencies, informs others actions of dependencies (that other's can reference to this one).
        /// </summary>
        /// <Table>
        /// <Item>
        ///     As a convention, a single referenced NoahAction can be used to refer to all actions whose 
        ///     are located inside a given action matching some criterion.
        /// </Item>
        /// <Item>
        ///     Some types of application should use ReferencedActions in order to be able to function properly:
        ///     1. NoahFactsApp
        ///     2. DLA
        /// </Item>
        /// <Item>
        ///	   NoahFactsApp uses referenced actions in the following way. NoahFactsApp add a referenced 
        ///    action to each noahAction created in the edit body. ReferencedActions are used when the information 
        ///    in the edit body is deleted. At that time, NoahFactsApp searches for the referenced action in 
        ///    the referenced action that represents the edit body (found in Keys["EditBody"]).
        ///    There are three special GUIDs used as levels in the ReferencedActions that NoahFactsApp uses:
        ///    Live, Delete and Impact (exists in later versions).
        /// </Item>
        /// <Item>
        ///	   DLA uses the same way to keep track of ReferencedActions as NoahFactsApp. Their purpose is  
        ///    to locate all dependences in case of delete requests.
        /// </Item>
        /// </Table>
        public int[] ReferencedActions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!_propertyCached.ContainsKey("_referencedActions"))
                {
                    RetriveProperties();
                }
                return _referencedActions;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _referencedActions = value;

                if (noahActionReference != null)
                    ((IObject)noahActionReference).Fields["ReferencedActions"] = value;

                InvalidateCashedProperty("_referencedActions");
            }
        }

        /// <summary>
        /// Returns or sets the initials of the user that has created/changed the action.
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
        #endregion

        private static readonly log4net.ILog actionLog = log4net.LogManager.GetLogger(typeof(Action));

        /// <summary>
        /// Writes a message of the action to the log, with its number.
        /// </summary>
        internal void ReportMessage(string message, LogLevel level, int number)
        {
            string text = number + ": " + message;
            switch (level)
            {
                case LogLevel.DEBUG: actionLog.Debug(text); break;
                case LogLevel.INFO: actionLog.Info(text); break;
                case LogLevel.WARN: actionLog.Warn(text); break;
                default: actionLog.Error(text); break;
            }
        }

        /// <summary>
        /// Drops the cached properties, so they are read again from the client action.
        /// </summary>
        private void _Update()
        {
            _propertyCached.Clear();
            if (noahActionReference != null)
                RetriveProperties();
        }

        /// <summary>
        /// Takes the given values; a null value leaves its property unchanged.
        /// </summary>
        private void _Update(bool hasDescription, string description, short? devicetype, int? moduleid, byte[] publicdata, byte[] privatedata, IFastView fastView, int[] refactionids, DateTime? actionGroup, Guid? actionGroupGUID, DateTime eTag)
        {
            if (hasDescription) _description = description;
            if (devicetype.HasValue) _deviceType = devicetype.Value;
            if (moduleid.HasValue) _moduleID = moduleid.Value;
            if (publicdata != null) _publicData = publicdata;
            if (privatedata != null) _privateData = privatedata;
            if (fastView != null) _fastView = new FastView(this, _dataType, fastView, GetRoot());
            if (refactionids != null) _referencedActions = refactionids;
            if (actionGroup.HasValue) _actionGroup = actionGroup.Value;
            if (actionGroupGUID.HasValue) _actionGroupGUID = actionGroupGUID;
            ETag = eTag;
            _lastModifiedDate = DateTime.Now;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InvalidateCashedProperty(string propertyName)
        {
            if (_propertyCached.ContainsKey(propertyName))
                _propertyCached.Remove(propertyName);
        }

        #region Interface methods

        #region IComparable Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CompareTo(BusinessAPI.Action other)
        {
            if (other == null) return 1;

            return CreateDate.CompareTo(other.CreateDate);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(BusinessAPI.Action other)
        {
            if (ReferenceEquals(other, null)) return false;

            return CreateDate.Equals(other.CreateDate);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            return this.CreateDate.GetHashCode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator ==(Action operand1, Action operand2)
        {
            if (ReferenceEquals(operand1, null)) return ReferenceEquals(operand2, null);

            return operand1.Equals(operand2 as BusinessAPI.Action);
        }
 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator !=(Action operand1, Action operand2)
        {
            return !(operand1 == operand2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator <(Action operand1, Action operand2)
        {
            return operand1.CompareTo(operand2 as BusinessAPI.Action) == -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator >(Action operand1, Action operand2)
        {
            return operand1.CompareTo(operand2 as BusinessAPI.Action) == 1;
        }

        #endregion

        #region IChain Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HandleRequest(INCEventArgs args)
        {
            bool returnValue = false;

            #region INCEventArgs.EventType = NCEventType.FieldContentChanged
            if (args.EventType == NCEventType.FieldContentChanged)
            {
                this._propertyCached.Remove("UserGUID");
                this._propertyCached.Remove("ActionGUID");
                this._propertyCached.Remove("actionGroup");
                this._propertyCached.Remove("_description");
                this._propertyCached.Remove("deviceType");
                this._propertyCached.Remove("_createDate");
                this._propertyCached.Remove("lastModifiedDate");
                this._propertyCached.Remove("hidden");
                this._propertyCached.Remove("moduleID");
                this._propertyCached.Remove("_referencedActions");
                this._propertyCached.Remove("_dataType");
                this._propertyCached.Remove("_privateData");
                this._propertyCached.Remove("_publicData");
                this._propertyCached.Remove("_fastView");
                this._propertyCached.Remove("ActionGroupGUID");
                this._propertyCached.Remove("ETag");
            }
            #endregion

            return returnValue;
        }

        #endregion
        #endregion
    }
    #endregion

	/// <summary>
	/// Levels of the messages an action reports.
	/// </summary>
	internal enum LogLevel
	{
		DEBUG,
		INFO,
		WARN,
		ERROR
	}

	/// <summary>
	/// The actions recorded in a deleted-action object's public XML: each child element of the root
	/// gives one action with its LastModifiedDate and ETag.
	/// </summary>
	internal class DeletedActions : List<BusinessAPI.Action>
	{
		internal DeletedActions(byte[] xml, Root root)
		{
			System.Xml.XmlDocument document = new System.Xml.XmlDocument();
			document.Load(new System.IO.MemoryStream(xml));
			foreach (System.Xml.XmlNode node in document.DocumentElement.ChildNodes)
			{
				if (!(node is System.Xml.XmlElement))
					continue;
				BusinessAPI.Action action = new BusinessAPI.Action();
				System.Xml.XmlNode modified = node.SelectSingleNode("LastModifiedDate");
				System.Xml.XmlNode etag = node.SelectSingleNode("ETag");
				if (modified != null)
					action._lastModifiedDate = System.Xml.XmlConvert.ToDateTime(modified.InnerText, System.Xml.XmlDateTimeSerializationMode.RoundtripKind);
				action.ETag = etag == null ? DateTime.MinValue : System.Xml.XmlConvert.ToDateTime(etag.InnerText, System.Xml.XmlDateTimeSerializationMode.RoundtripKind);
				Add(action);
			}
		}
	}

	#region ActionCategories
	/// <summary>Base class for ActionCategories</summary>
	public abstract class ActionCategories : NoahCollectionClass<ActionCategory> { }
	#endregion
}
