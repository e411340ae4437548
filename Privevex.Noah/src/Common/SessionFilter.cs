/*
 * SessionFilter holds the settings for filtering a session's actions: a parent Sessions
 * collection, data types, a module, and two flags for showing removed and not-removed actions.
 * DoFilter is the test for one action, and Copy gives an instance with the same settings.
 */
using System;
using System.Runtime.CompilerServices;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.Common
{
    public class SessionFilter
    {
        #region PRIVATE FIELDS

        private Sessions _parent;
        private DataTypes _dataTypes;
        private Module _module;
        /// <summary>
        /// Internal rather than private, so other code in the assembly can set the removed and
        /// not-removed flags directly; no public property exposes them.
        /// </summary>
        internal bool _ShowRemoved;
        internal bool _ShowNotRemoved;
        private readonly short FilterFormat = 0;
        #endregion

        #region CONSTRUCTOR

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SessionFilter()
        {
        }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Returns a new instance of SessionFilter with the same properties as the current instance
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SessionFilter Copy()
        {
            return null;
        }
        #endregion

        #region PUBLIC PROPERTIES

        public DataTypes DataTypes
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
        /// Filter for modules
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
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool DoFilter(Action action)
        {
            return true;
        }

        /// <summary>
        /// Get or set the Parent Object
        /// </summary>
        public Sessions Parent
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
        #endregion
    }
}
