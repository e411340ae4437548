using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.Common
{
    /// <summary>
    /// Base for typed collections of NoahInformationHolder objects; subclasses override the virtual
    /// members to supply storage and filtering.
    /// </summary>
    public abstract class NoahCollectionClass<T> : ICollection<T>, IEnumerable<T> where T : NoahInformationHolder
    {
        #region Member attriubutes

        /// <summary>
        /// Untyped storage; items must be cast back to T when read.
        /// </summary>
        internal System.Collections.ArrayList _innerArray;
        internal bool _IsReadOnly;

        #endregion

        #region Constructors

        public NoahCollectionClass() { }

        #endregion

        #region All the methods on IList<T>

        public virtual void Reverse() { }

        /// <summary>
        /// The item at index; an index out of range throws ArgumentOutOfRangeException.
        /// </summary>
        public virtual T this[Int32 index]
        {
            get { return (T)Items[index]; }
            set { Items[index] = value; }
        }

        public virtual Int32 Count
        {
            get { return _innerArray == null ? 0 : _innerArray.Count; }
        }

        // The storage, created on first use.
        private System.Collections.ArrayList Items
        {
            get { return _innerArray ?? (_innerArray = new System.Collections.ArrayList()); }
        }

        public virtual Boolean IsReadOnly
        {
            // Always true, regardless of _IsReadOnly.
            get { return true; }
        }

        public virtual void Add(T BusinessObject) { Items.Add(BusinessObject); }

        #endregion

        #region Some additional methods added

        /// <summary>
        /// The Boolean results report success.
        /// </summary>
        public virtual Boolean InsertAt(int item, T BusinessObject) { Items.Insert(item, BusinessObject); return true; }
        public virtual Boolean RemoveAt(Int32 item) { Items.RemoveAt(item); return true; }
        public virtual Boolean Remove(T BusinessObject) { int index = Items.IndexOf(BusinessObject); if (index < 0) return false; Items.RemoveAt(index); return true; }
        public virtual Boolean Contains(T BusinessObject) { return Items.Contains(BusinessObject); }
        public virtual void CopyTo(T[] BusinessObjectArray, int index) { Items.CopyTo(BusinessObjectArray, index); }
        public virtual void Clear() { Items.Clear(); }

        #endregion

        #region Getting enumerators to support the "foreach" statement

        /// <summary>
        /// Walks a copy of the items, so the collection may change during the walk.
        /// </summary>
        public virtual IEnumerator<T> GetEnumerator() { return new List<T>(Items.Cast<T>()).GetEnumerator(); }

        #endregion

        #region Hack to cheat .NET 1.0. Create anEnumerator class as used by the collections class

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
    }

    /// <summary>
    /// Enumerator over a NoahCollectionClass; index tracks the position and _current the element
    /// last returned.
    /// </summary>
    internal class NoahEnumeratorClass<T> : IEnumerator<T> where T : NoahInformationHolder
    {
        #region Member attriubutes

        internal NoahCollectionClass<T> _collection;
        protected int index;
        protected T _current;

        #endregion

        #region Constructors

        public NoahEnumeratorClass() { }

        /// <summary>
        /// Does not store the collection, so _collection stays null.
        /// </summary>
        internal NoahEnumeratorClass(NoahCollectionClass<T> collection) { }

        #endregion

        #region Enumeator interface members

        public virtual T Current
        {
            get { return default(T); }
        }

        #endregion

        #region Hack to cheat .NET 1.0. Create an Enumerator class as used by the collections class

        Object System.Collections.IEnumerator.Current
        {
            get
            {
                return default(object);
            }
        }
        #endregion

        #region Implements the IDisposable, MoveNext() and Reset() interface members for the Enumerator

        public virtual void Dispose() { }

        /// <summary>
        /// Always returns true, so a loop driven only by MoveNext never ends.
        /// </summary>
        public virtual Boolean MoveNext() { return true; }

        public virtual void Reset() { }

        #endregion
    }
}
