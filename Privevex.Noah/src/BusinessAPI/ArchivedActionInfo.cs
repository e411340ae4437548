using System;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// Contains information about an archived action instance.
    /// </summary>
    public class ArchivedActionInfo
    {
        /// <summary>
        /// The constructor is internal, so code outside this assembly only reads instances and
        /// never creates them.
        /// </summary>
        internal ArchivedActionInfo()
        {
        }

        /// <summary>
        /// Gets the date and time when the action was archived.
        /// </summary>
        public DateTime LastModifiedDate
        {
            get;
            // Only this assembly can set the value; outside callers see it as read-only.
            internal set;
        }

        /// <summary>
        /// Gets the action's description.
        /// </summary>
        public string Description
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the user's initials at the time the action was original created.
        /// </summary>
        public string UserInitials
        {
            get;
            internal set;
        }
    }
}
