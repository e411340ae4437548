using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Privevex.Noah.ClientIF;
using Privevex.Noah.UtilityLibrarySourceCode;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// A generic class containing all kinds of datatypes needed by a Dashboard Alert
    /// </summary>
    public class DashboardAlert
    {
        public DashboardAlert()
        {
        }

        /// <summary>
        /// An alert as the Noah client keeps it.
        /// </summary>
        internal DashboardAlert(Guid guid, ulong alertSerialNumber, Priority priority, DateTime addedTimestamp, DateTime lastUpdateTimestamp,
            string userDescription, string systemDescription, Guid itemGroup, System.Collections.ArrayList itemGUIDs,
            System.Collections.ArrayList assignees, int obsoletedStatus, string additionalInformation, int completionStatus,
            string systemRequestedAction, string systemRequestedActionParameters)
        {
            GUID = guid;
            AlertSerialNumber = alertSerialNumber;
            Priority = priority;
            AddedTimestamp = addedTimestamp;
            LastUpdateTimestamp = lastUpdateTimestamp;
            UserDescription = userDescription;
            SystemDescription = systemDescription;
            ItemGroup = itemGroup;
            ItemGUIDs = itemGUIDs == null ? new System.Collections.Generic.List<Guid>() : itemGUIDs.Cast<Guid>().ToList();
            Assignees = assignees == null ? null : assignees.Cast<AlertAssignee>().ToList();
            ObsoletedStatus = obsoletedStatus;
            AdditionalInformation = additionalInformation;
            CompletionStatus = completionStatus;
            SystemRequestedAction = systemRequestedAction;
            SystemRequestedActionParameters = systemRequestedActionParameters;
        }

        /// <summary>
        /// A copy of alert; the lists are copied too.
        /// </summary>
        public DashboardAlert(DashboardAlert alert)
            : this(alert.GUID, alert.AlertSerialNumber, alert.Priority, alert.AddedTimestamp, alert.LastUpdateTimestamp,
                  alert.UserDescription, alert.SystemDescription, alert.ItemGroup, alert.ItemGUIDs.ToArrayList(),
                  alert.Assignees.ToArrayList(), alert.ObsoletedStatus, alert.AdditionalInformation, alert.CompletionStatus,
                  alert.SystemRequestedAction, alert.SystemRequestedActionParameters)
        {
            ExternalAlertId = alert.ExternalAlertId;
            GPSLocation = alert.GPSLocation;
            Resource = alert.Resource;
            H3erBug765_DoNotUse_ActionItem = alert.H3erBug765_DoNotUse_ActionItem;
            _itemGroupOwner = alert._itemGroupOwner;
        }

        public Guid GUID { get; set; }
        public ulong AlertSerialNumber { get; set; }
        public DateTime AddedTimestamp { get; set; }
        public DateTime LastUpdateTimestamp { get; set; }
        public string UserDescription { get; set; }
        public string SystemDescription { get; set; }
        public Guid ItemGroup { get; set; }
        public System.Collections.Generic.List<Guid> ItemGUIDs { get; set; }
        public System.Collections.Generic.List<AlertAssignee> Assignees { get; set; }
        public int ObsoletedStatus { get; set; }
        public string AdditionalInformation { get; set; }
        public int CompletionStatus { get; set; }
        public string SystemRequestedAction { get; set; }
        public string SystemRequestedActionParameters { get; set; }
        public string ExternalAlertId { get; set; }
        public string GPSLocation { get; set; }
        /// <summary>
        /// The user (resource) that added the alert.
        /// </summary>
        public int Resource { get; set; }
        public string H3erBug765_DoNotUse_ActionItem { get; set; }
        internal Guid _itemGroupOwner { get; set; }

        /// <summary>
        /// Gets or sets the ID of the database object
        /// </summary>
        private int ID
        {
            // Private, so this ID never leaves the object and callers cannot set or read it.
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the GUID for the Alert (aka: Notification)
        /// </summary>
        public Guid AlertGUID
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the database ID of the action the alert is triggered from
        /// </summary>
        public int? NotificationActionID
        {
            // Nullable, so an alert need not come from an action.
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the category for the alert
        /// </summary>
        public string Category
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the description for the alert
        /// </summary>
        public string Description
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the GUID of the patient the alert is connected to
        /// </summary>
        public Guid PatientGUID
        {
            // A default Guid (all zeros) is possible when no patient is set, since the type is not
            // nullable.
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the ActionID of the Action the alert is connected to
        /// </summary>
        public int? ActionID
        {
            // Null means the alert has no connected action. This is separate from
            // NotificationActionID.
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the Url for the alert
        /// </summary>
        public string Url
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the moduleID of the module for the alert
        /// </summary>
        public int? ModuleID
        {
            // Null means no module is attached. ModuleParameter is only meaningful together with a
            // module.
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the Parameter for the Module the alert is connected to
        /// </summary>
        public string ModuleParameter
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the Icon URL for the alert icon in the Dashboard
        /// </summary>
        public string IconUrl
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the possible Notification grouping for the alert
        /// </summary>
        public Guid? Group
        {
            // Null means the alert belongs to no group.
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the ID of the software module where the alert originates
        /// </summary>
        public int AppModuleID
        {
            // Not nullable, so an unset value reads as 0.
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the Date where the alert is received (in UTC)
        /// </summary>
        public DateTime ReceivedUtc
        {
            // The setter does not check DateTime.Kind, so callers must supply UTC themselves.
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the Date of the last change for the Alert
        /// </summary>
        public DateTime LastModifiedUtc
        {
            // As with ReceivedUtc, nothing here enforces UTC.
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the priority of the Alert
        /// </summary>
        public Priority Priority
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the UserID of the user the alert is assigned to
        /// </summary>
        public int? AssigneeUserID
        {
            // Null means the alert is not assigned to any user.
            get;
            set;
        }
        /// <summary>
        /// Gets or sets true when the alert is marked as read
        /// </summary>
        public bool IsRead
        {
            get;
            set;
        }
    }
}
