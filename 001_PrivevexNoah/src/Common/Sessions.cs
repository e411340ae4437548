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
