/*
 * Keeps BusinessAPI Module objects in the ordered list inherited from NoahCollectionClass and lets
 * callers store and read a BusinessAPI ModuleFilter through the Filter property. Adding goes
 * straight to the base list at its end. Enumeration uses the inherited indexer and Count.
 * GetListIterator gives assembly code a Utility iterator built over the same inner list.
 */
using System;
using Privevex.Noah.ClientIF;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.Common
{
    public class Modules : NoahCollectionClass<Privevex.Noah.BusinessAPI.Module>, IEnumerable<Privevex.Noah.BusinessAPI.Module>
    {
        private Privevex.Noah.BusinessAPI.ModuleFilter m_ModuleFilter = null;

        public Modules() { }

        #region Interface members

        public override void Add(Privevex.Noah.BusinessAPI.Module BusinessObject) { base.Add(BusinessObject); }

        public virtual void setFilter() { }

        internal Utility.IListIterator GetListIterator()
        {
            // Receives the inner ArrayList that holds the added modules, not the virtual indexer
            // or Count.
            return new Utility.ListIterator(_innerArray);
        }

        #region Helpers

        private void EnforceFilter(bool[] idIncludedInList) { }

        private Int32 GetNumberOfFalse(Boolean[] idIncludedInList) { return 0; }

        private Int32 CompareDatatype(DataTypes datatypes) { return 0; }

        private Int32 CompareCategory(ModuleCategory moduleCategory) { return 0; }

        /// <summary>
        /// Virtual, so a subclass can change how the filter is stored or returned; it starts as
        /// null.
        /// </summary>
        public virtual Privevex.Noah.BusinessAPI.ModuleFilter Filter
        {
            get { return m_ModuleFilter; }
            set { m_ModuleFilter = value; }
        }

        #endregion

        #endregion

        #region Overriddens members from the Array class. These is needed to support the IEumerable interface - Hack to fool .Net 1.0

        /// <summary>
        /// Non-generic enumerator used by code that casts to the non-generic IEnumerable.
        /// </summary>
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            // Forwards to the inherited generic GetEnumerator, so non-generic callers get the same
            // enumerator as foreach does.
            return GetEnumerator();
        }
        #endregion
    }
}
