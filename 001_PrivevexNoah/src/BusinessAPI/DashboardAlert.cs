using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// A generic class containing all kinds of datatypes needed by a Dashboard Alert
    /// </summary>
    public class DashboardAlert
    {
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
