using System.Runtime.CompilerServices;
using Privevex.Noah.ClientIF;
using log4net;

namespace Privevex.Noah.Common
{
    /// <summary>
    /// Collection of actions (documentations) for one patient or enduser.
    /// Make sure the related to object are always the same.
    /// </summary>
    /// <remarks>Never instantiated externally</remarks>
    public class Sessions : NoahObjectCollectionWithChain<BusinessAPI.Session, BusinessAPI.Patient>
    {
        #region CONSTRUCTOR

        /// <summary>
        /// Creation using the default values
        /// </summary>
        public Sessions()
            : base()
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

        /// <summary>
        /// Copy constructor; it copies nothing yet and leaves the new collection empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Sessions(Sessions clone)
        {
        }

        /// <summary>
        /// A session for each of the client's sessions, belonging to patient.
        /// </summary>
        internal Sessions(int InstanceID, System.Collections.Generic.IList<ISession> list, BusinessAPI.Modules moduleList, BusinessAPI.MobileApps mobileApps, BusinessAPI.Patient patient)
            : base(patient)
        {
            foreach (ISession session in list)
                Add(new BusinessAPI.Session(InstanceID, session.CreateDate, null, (int)((IObject)session).Fields["SessionID"], (BusinessAPI.Sessions)this, session, moduleList, mobileApps));
        }

        private BusinessAPI.PropertyFilter m_BaseFilter;

        /// <summary>
        /// The filter the sessions are shown through.
        /// </summary>
        internal BusinessAPI.PropertyFilter BaseFilter
        {
            get { return m_BaseFilter; }
            set
            {
                m_BaseFilter = value;
                Filter = value == null ? null : new System.Predicate<BusinessAPI.Session>(value.Matches);
            }
        }

        /// <summary>
        /// Drops the filtered view built for the current filter.
        /// </summary>
        internal void ClearCache()
        {
            Filter = null;
        }

        #endregion
        #region LOCAL METHODS

        /// <summary>
        /// Leaves the order unchanged; Session.CompareTo returns 0 for every pair in any case.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Sort()
        {
        }

        /// <summary>
        /// Chains to the default constructor; the patient argument is not stored yet.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Sessions(BusinessAPI.Patient parent)
            : this()
        {
        }

        #endregion
    }
}
