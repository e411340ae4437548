using System;
using System.Collections.Generic;
using System.Collections;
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
        /// Getter returns null and setter discards the value, whatever the index, so no
        /// out-of-range check ever triggers.
        /// </summary>
        public virtual T this[Int32 index]
        {
            get { return default(T); }
            set { }
        }

        /// <summary>
        /// Always 0 here, so loops bounded by Count never run.
        /// </summary>
        public virtual Int32 Count
        {
            get { return 0; }
        }

        public virtual Boolean IsReadOnly
        {
            // Always true, regardless of _IsReadOnly.
            get { return true; }
        }

        public virtual void Add(T BusinessObject) { }

        #endregion

        #region Some additional methods added

        /// <summary>
        /// The Boolean results report success; these base versions return true without changing the
        /// collection.
        /// </summary>
        public virtual Boolean InsertAt(int item, T BusinessObject) { return true; }
        public virtual Boolean RemoveAt(Int32 item) { return true; }
        public virtual Boolean Remove(T BusinessObject) { return true; }
        /// <summary>
        /// Reports true even for an object never added, so it cannot be used to test membership.
        /// </summary>
        public virtual Boolean Contains(T BusinessObject) { return true; }
        public virtual void CopyTo(T[] BusinessObjectArray, int index) { }
        public virtual void Clear() { }

        #endregion

        #region Getting enumerators to support the "foreach" statement

        /// <summary>
        /// Returns null, so foreach over the base collection throws a NullReferenceException unless
        /// a subclass overrides this.
        /// </summary>
        public virtual IEnumerator<T> GetEnumerator() { return default(IEnumerator<T>); }

        #endregion

        #region Hack to cheat .NET 1.0. Create anEnumerator class as used by the collections class

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return default(System.Collections.IEnumerator);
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
