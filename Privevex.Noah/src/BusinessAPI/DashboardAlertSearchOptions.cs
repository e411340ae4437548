namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// Contains information the search criteria used when searching for <see cref="DashboardAlert"/>
    /// </summary>
    public class DashboardAlertSearchOptions
    {
        /// <summary>
        /// Constructs an object where the Assignee property is set to <see cref="AlertAssignee.NotSpecified"/>
        /// </summary>
        public DashboardAlertSearchOptions()
        {
        }
        /// <summary>
        /// Constructs an object where the Assignee property is set to the specified assignee
        /// </summary>
        public DashboardAlertSearchOptions(AlertAssignee assignee)
        {
            // The parameterless constructor leaves Assignee at the enum default, which the summary
            // calls NotSpecified.
            this.Assignee = assignee;
        }

        internal DashboardAlertSearchOptions(int InstanceID, bool archived, System.DateTime dateStart, System.DateTime dateEnd)
        {
            this.Archived = archived;
            this.DateStart = dateStart;
            this.DateEnd = dateEnd;
        }

        /// <summary>
        /// Archived alerts, and the period the alerts were added in.
        /// </summary>
        public bool Archived { get; set; }
        public System.DateTime DateStart { get; set; }
        public System.DateTime DateEnd { get; set; }

        /// <summary>
        /// Gets or sets the assignee for the alerts to search for. <see cref="AlertAssignee.NotSpecified"/> means all alerts
        /// </summary>
        public AlertAssignee Assignee
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the UserID of the user to search for. <c>null</c> means any user.
        /// </summary>
        public int? UserID
        {
            // Each filter is independent. Null on every one, plus NotSpecified, selects all
            // alerts.
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the PatientID of the patient to search for. <c>null</c> means any patient.
        /// </summary>
        public int? PatientID
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets whether the Notification should be read or unread. <c>null</c> means both.
        /// </summary>
        public bool? IsRead
        {
            // Null matches read and unread alerts. True or false restricts the result to one
            // state.
            get;
            set;
        }
    }
}
