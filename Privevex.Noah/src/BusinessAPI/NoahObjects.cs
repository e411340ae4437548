/*
 * Declares the delegates for business API, session action and unbound action events, and the event
 * argument that carries event data. Each constructor of the argument fills a larger set of ids,
 * and any id it is not given stays 0. Its public properties only read the fields, and the assembly
 * writes them through internal setters and through internal properties that share the same fields.
 */
using System;
using Privevex.Noah.Common;
using System.Security;
using NOAHEventType = Privevex.Noah.BusinessAPI.BusinessAPI.NOAHEventType;

namespace Privevex.Noah.BusinessAPI
{
	/// <summary>
	/// Delegate to notify NOAH Event
	/// </summary>
	[CLSCompliant(false)]
	public delegate void NoahEvent(object source, IBusinessAPIEventArg e);

	/// <summary>
	/// Delegate of BusinessAPI.BusinessAPIEvent, which IBSCallBack.BusinessAPIEvent receives
	/// </summary>
	public delegate void BusinessAPIEventDelegate(object source, IBusinessAPIEventArg e);

	/// <summary>
	/// Delegate of the action events that a Sessions collection raises
	/// </summary>
	internal delegate void HandleAction(object source, ActionEventArg e);

	/// <summary>
	/// Delegate of the events an UnboundActions collection raises; item is the unbound action or its index
	/// </summary>
	internal delegate void HandleUnboundAction(string eventType, object item, UnboundActions source);
	
	/// <summary>
	/// Class for NOAH Event Argument
	/// </summary>
	internal class BusinessAPIEventArg : IBusinessAPIEventArg
    {
        /// <summary>
        /// Each id field has a public read-only getter and, for patient, session, module and
        /// running module ids, an internal alias that can write it.
        /// </summary>
        private String m_Description;
        private Int32 m_UserId;
        private Int32 m_ModuleId;
        private Int32 m_UpdatedID;
        private Int32 m_SessionId;
        private Int32 m_ActionId;
        private Int32 m_PatientId;
		private Object m_Data;
        private Int32 m_RunningModuleHandle;
        private NOAHEventType m_EventType;

        #region methods
        /// <summary>
        /// Leaves every id at 0, the description null and the event type at its default.
        /// </summary>
        internal BusinessAPIEventArg()
        {
        }

        internal BusinessAPIEventArg(NOAHEventType eventType)
        {
            m_EventType = eventType;
        }
         
        internal BusinessAPIEventArg(NOAHEventType eventType, String description)
        {
            m_EventType = eventType;
            m_Description = description;
        }
        
        /// <summary>
        /// The patient id stays 0 with this overload; use the next one when a patient applies.
        /// </summary>
        internal BusinessAPIEventArg(NOAHEventType eventType, Int32 userId,Int32 moduleId, Int32 updatedId, Int32 sessionId, Int32 actionId, Int32 runningModuleHandle)
        {
            m_EventType = eventType;
            m_UserId = userId;
            m_ModuleId = moduleId;
            m_UpdatedID = updatedId;
            m_SessionId = sessionId;
            m_ActionId = actionId;
            m_RunningModuleHandle = runningModuleHandle;
        }

        /// <summary>
        /// Same fields as the previous overload, plus the patient id.
        /// </summary>
        internal BusinessAPIEventArg(NOAHEventType eventType, Int32 userId, Int32 moduleId, Int32 updatedId, Int32 sessionId, Int32 actionId, Int32 runningModuleHandle, Int32 patientId)
        {
            m_EventType = eventType;
            m_UserId = userId;
            m_ModuleId = moduleId;
            m_UpdatedID = updatedId;
            m_SessionId = sessionId;
            m_ActionId = actionId;
            m_RunningModuleHandle = runningModuleHandle;
            m_PatientId = patientId;        
        }

        #endregion

        #region properties
        public String Description { get { return m_Description; } }
        public Int32 UserId { get { return m_UserId; } }
        public Int32 ModuleId { get { return m_ModuleId; } }
        public Int32 UpdatedID { get { return m_UpdatedID; } }
        public Int32 SessionId { get { return m_SessionId; } }
        public Int32 ActionId { get { return m_ActionId; } }
        public Int32 RunningModuleHandle { get { return m_RunningModuleHandle; } }
        public Int32 PatientId { get { return m_PatientId; } }
        /// <summary>
        /// Only code in this assembly can change the event type after construction.
        /// </summary>
        public NOAHEventType EventType { get { return m_EventType; } internal set { m_EventType = value; } }

        /// <summary>
        /// Holds any object attached to the event; only the assembly can set it.
        /// </summary>
        public Object CustomEventData
        {
            get { return m_Data; }
            internal set { m_Data = value; }
        }

        // Set by the business API when it passes a Noah client event on.
        internal bool Broadcast { get; set; }
        /// <summary>
        /// These internal values are kept only in auto-properties, with no public getter, so
        /// callers outside the assembly never see them.
        /// </summary>
        internal Action Action { get; set; }
        internal Action[] Actions { get; set; }
        internal UnboundAction UnboundAction { get; set; }
        internal ActionConverters ActionConverters { get; set; }
        internal string DisplayName { get; set; }
        internal string FirstNameRef { get; set; }
        internal string LastNameRef { get; set; }
        internal string ManufacturerName { get; set; }
        internal string ModuleName { get; set; }
        internal string MRNRef { get; set; }
        internal object Sender { get; set; }
        internal object ModuleState { get; set; }
        internal object ModuleStateArg { get; set; }
        internal bool UserRelated { get; set; }
        internal DashboardAlert DashboardAlert { get; set; }
        internal Privevex.Noah.ClientIF.IDashboardAlert NCDashboardAlert { get; set; }
        internal ModuleClosureArg CloseModuleArg { get; set; }
        /// <summary>
        /// Shares its field with PatientId: after PatientID = 7, PatientId also returns 7.
        /// </summary>
        internal Int32 PatientID { get { return m_PatientId; } set { m_PatientId = value; } }
        internal Int32 SessionID { get { return m_SessionId; } set { m_SessionId = value; } }
        internal Int32 ModuleID { get { return m_ModuleId; } set { m_ModuleId = value; } }
        /// <summary>
        /// Shares its field with RunningModuleHandle, so setting one changes what the other
        /// returns.
        /// </summary>
        internal Int32 RunningModuleID { get { return m_RunningModuleHandle; } set { m_RunningModuleHandle = value; } }
        #endregion
    }
}
