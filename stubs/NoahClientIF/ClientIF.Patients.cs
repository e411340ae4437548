// Stands in for the part of Noah's Privevex.Noah.ClientIF assembly that the business API
// (Privevex.Noah) uses for the current patient, its sessions and actions, unbound actions, data
// types and action converters. The objects passed across are [Serializable] copies whose values are
// named fields (IObject), as the business API reads them.
using System;
using System.Collections.Generic;

namespace Privevex.Noah.ClientIF
{
    public partial interface INoahClient
    {
        /// <summary>
        /// Makes a patient the current patient of this connection, locking it against other users.
        /// </summary>
        SwitchPatientRes SetCurrentPatient(int PatientID, out int LockedByUserID);
        /// <summary>
        /// The current patient with its sessions and their actions, or null.
        /// </summary>
        PatientData GetCurrentPatient();
        PatientData GetPatient(int PatientID);
        IList<IPatient> GetPatients();
        bool LockPatientIDForDelete(int PatientID, out int LockedByUserID);
        bool UnlockPatientID(int PatientID);
        /// <summary>
        /// Whether the modules (the other connections) may switch the current patient.
        /// </summary>
        void ModulesCanSetPatient(bool Enable);
        /// <summary>
        /// Stores an action in the session its PatientID and SessionID fields name and returns the
        /// stored copy.
        /// </summary>
        IAction AddAction(IAction Action);
        IUnBoundAction AddUnboundAction(IUnBoundAction Action);
        /// <summary>
        /// Replaces the stored action of the same ObjectGUID with this one; the replaced version is
        /// kept as an archived version of the action.
        /// </summary>
        bool UpdateAction(IAction Action);
        /// <summary>
        /// The archived versions of the current patient's actions, by ActionID.
        /// </summary>
        Dictionary<int, List<ActionData>> GetArchivedActions();
        /// <summary>
        /// Remove, restore and purge an action or unbound action by its ObjectGUID.
        /// </summary>
        void RemoveObject(Guid ObjectGUID);
        void RestoreObject(Guid ObjectGUID);
        void PurgeObject(Guid ObjectGUID);
        /// <summary>
        /// Converts public data with the action converter registered for the data type and formats.
        /// </summary>
        byte[] ConvertPublicData(short DataTypeCode, short FromFormat, short ToFormat, byte[] PublicData);
    }

    /// <summary>
    /// An action converter's class (named by its CLSID, an assembly-qualified type name) implements
    /// this.
    /// </summary>
    public interface IPublicDataConverter
    {
        byte[] Convert(short DataTypeCode, short FromFormat, short ToFormat, byte[] PublicData);
    }

    /// <summary>
    /// A Noah client object: its values by field name.
    /// </summary>
    [Serializable]
    public class NCObject : IObject
    {
        private readonly Dictionary<string, object> m_Fields = new Dictionary<string, object>();

        public IDictionary<string, object> Fields
        {
            get { return m_Fields; }
        }

        protected T Field<T>(string name)
        {
            object value;
            return m_Fields.TryGetValue(name, out value) && value != null ? (T)value : default(T);
        }
    }

    /// <summary>
    /// A patient: PatientID, PatientGUID, FirstName, LastName, PatientNo, BirthDate... fields, and its sessions.
    /// </summary>
    public partial class PatientData : NCObject, IPatient
    {
        public readonly List<SessionData> Sessions = new List<SessionData>();

        public int PatientID
        {
            get { return Field<int>("PatientID"); }
        }
    }

    /// <summary>
    /// A session: SessionID, CreateDate and IsRemoved fields, and its actions.
    /// </summary>
    [Serializable]
    public class SessionData : NCObject, ISession
    {
        private readonly List<IAction> m_Actions = new List<IAction>();

        public int SessionID { get { return Field<int>("SessionID"); } }
        public DateTime CreateDate { get { return Field<DateTime>("CreateDate"); } }
        public bool IsRemoved { get { return Field<bool>("IsRemoved"); } }
        public IList<IAction> OnEventActions { get { return m_Actions; } }
    }

    [Serializable]
    public class FastViewData : IFastView
    {
        public string Contents { get; set; }
        public byte[] PrivateContents { get; set; }
        public byte[] PublicContents { get; set; }
    }

    /// <summary>
    /// An action: ActionID, ObjectGUID, UserGUID, ActionGroup, ActionGroupGUID, CreateDate, LastModifiedDate,
    /// DataType, DeviceType, Hidden, ModuleID, ReferencedActions, UserInitials, PatientID, SessionID
    /// and IsRemoved fields; its description and data are its FastView.
    /// </summary>
    [Serializable]
    public class ActionData : NCObject, IAction
    {
        public ActionData()
        {
            FastViewData = new FastViewData();
        }

        public FastViewData FastViewData { get; set; }
        public IFastView FastView { get { return FastViewData; } }
        public bool CanModify { get { return !IsRemoved; } }
        public DateTime CreateDate { get { return Field<DateTime>("CreateDate"); } }
        public IDataType DataType { get { return Field<DataType>("DataType"); } }
        public short DeviceType { get { return Field<short>("DeviceType"); } }
        public bool Hidden { get { return Field<bool>("Hidden"); } }
        public DateTime LastModifiedDate { get { return Field<DateTime>("LastModifiedDate"); } }
        public int Module { get { return ModuleID; } }
        public string UserInitials { get { return Field<string>("UserInitials"); } }
        public int ModuleID { get { return Field<int>("ModuleID"); } }
        public string ActionGUID { get { return Field<Guid>("ObjectGUID").ToString(); } }
        public string ActionGroupGUID { get { return (Field<Guid?>("ActionGroupGUID") ?? Guid.Empty).ToString(); } }
        public string UserGUID { get { return Field<Guid>("UserGUID").ToString(); } }
        public int PatientID { get { return Field<int>("PatientID"); } }
        public int SessionID { get { return Field<int>("SessionID"); } }
        public bool IsRemoved { get { return Field<bool>("IsRemoved"); } }
        public Exception ValidationException { get; private set; }

        /// <summary>
        /// An action needs a data type code.
        /// </summary>
        public void ValidateData(ActionValidationType ValidationType)
        {
            ValidationException = Field<DataType>("DataType").Code == 0 ? new ArgumentException("The action has no data type.") : null;
            if (ValidationException != null)
                throw ValidationException;
        }

        // A copy has no subscriptions to the Noah client's field events.
        public void ReceiveEvent(object Sender, NCEventType EventType) { }
        public void SendEvent(object Sender, NCEventType EventType) { }
    }

    /// <summary>
    /// An unbound action: the fields of an action but PatientID and SessionID.
    /// </summary>
    [Serializable]
    public class UnboundActionData : ActionData, IUnBoundAction
    {
    }

    public partial struct DataType : IDataType
    {
    }

    [Serializable]
    public class ActionCategoryData : IActionCategory
    {
        public short Code { get; set; }
        public string Description { get; set; }
        public short Ear { get; set; }
        public string IconPath { get; set; }
        public string Name { get; set; }
    }

    [Serializable]
    public class ActionConverterData : IActionConverter
    {
        public string CLSID { get; set; }
        public short DataType { get; set; }
        public short FromDataFmt { get; set; }
        public short ToDataFmt { get; set; }
        public bool ValidateFlag { get; set; }
    }
}
