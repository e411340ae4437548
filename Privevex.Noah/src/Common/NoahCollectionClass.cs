/*
 * Provides a generic ordered collection backed by an untyped ArrayList, together with the
 * enumerator that walks it. Typed members cast elements back to T as they leave the list. The
 * enumerator keeps a reference to the collection and a cursor that starts before the first
 * element, and it reads through the virtual indexer and Count on each MoveNext. InsertAt, RemoveAt
 * and Remove check their arguments and return false on failure instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.Common
{
    /// <summary>
    /// Base for typed collections of NoahInformationHolder objects, kept in _innerArray in the order
    /// added; subclasses may override the virtual members for filtering.
    /// </summary>
    public abstract class NoahCollectionClass<T> : ICollection<T>, IEnumerable<T> where T : NoahInformationHolder
    {
        #region Member attriubutes

        internal System.Collections.ArrayList _innerArray;
        internal bool _IsReadOnly;

        #endregion

        #region Constructors

        public NoahCollectionClass() { _innerArray = new System.Collections.ArrayList(); }

        #endregion

        #region All the methods on IList<T>

        public virtual void Reverse() { _innerArray.Reverse(); }

        /// <summary>
        /// Zero-based; an index out of range throws ArgumentOutOfRangeException.
        /// </summary>
        public virtual T this[Int32 index]
        {
            // Elements are stored as object in the ArrayList and cast back to T here.
            get { return (T)_innerArray[index]; }
            set { _innerArray[index] = value; }
        }

        public virtual Int32 Count
        {
            get { return _innerArray.Count; }
        }

        public virtual Boolean IsReadOnly
        {
            get { return _IsReadOnly; }
        }

        public virtual void Add(T BusinessObject) { _innerArray.Add(BusinessObject); }

        #endregion

        #region Some additional methods added

        /// <summary>
        /// The Boolean results report success: false for a position out of range or an object the
        /// collection does not hold.
        /// </summary>
        public virtual Boolean InsertAt(int item, T BusinessObject)
        {
            // An index equal to Count is allowed and appends: with 3 elements, InsertAt(3, x) puts
            // x last, while InsertAt(4, x) returns false and leaves the list unchanged.
            if (item < 0 || item > _innerArray.Count) return false;
            _innerArray.Insert(item, BusinessObject);
            return true;
        }
        public virtual Boolean RemoveAt(Int32 item)
        {
            // Unlike insertion, Count itself is out of range here: with 3 elements the valid
            // positions are 0 to 2.
            if (item < 0 || item >= _innerArray.Count) return false;
            _innerArray.RemoveAt(item);
            return true;
        }
        public virtual Boolean Remove(T BusinessObject)
        {
            // IndexOf matches with Equals, so only the first matching occurrence is removed; a
            // missing object gives -1 and returns false without calling the virtual RemoveAt.
            int index = _innerArray.IndexOf(BusinessObject);
            return index >= 0 && RemoveAt(index);
        }
        public virtual Boolean Contains(T BusinessObject) { return _innerArray.Contains(BusinessObject); }
        /// <summary>
        /// ArrayList.CopyTo throws if the array is null or too small to take every element from
        /// index onward.
        /// </summary>
        public virtual void CopyTo(T[] BusinessObjectArray, int index) { _innerArray.CopyTo(BusinessObjectArray, index); }
        public virtual void Clear() { _innerArray.Clear(); }

        #endregion

        #region Getting enumerators to support the "foreach" statement

        /// <summary>
        /// Each call builds a new enumerator positioned before the first element, so nested or
        /// repeated foreach loops keep separate cursors.
        /// </summary>
        public virtual IEnumerator<T> GetEnumerator() { return new NoahEnumeratorClass<T>(this); }

        #endregion

        #region Hack to cheat .NET 1.0. Create anEnumerator class as used by the collections class

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            // Non-generic callers get the virtual generic enumerator, so a subclass override of
            // GetEnumerator applies here too.
            return GetEnumerator();
        }
        #endregion
    }

    /// <summary>
    /// Reads elements from the collection on demand and keeps no snapshot, so changes made to the
    /// collection during enumeration are seen instead of causing an exception.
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

        internal NoahEnumeratorClass(NoahCollectionClass<T> collection)
        {
            _collection = collection;
            // -1 means before the first element; the first MoveNext raises it to 0.
            index = -1;
        }

        #endregion

        #region Enumeator interface members

        public virtual T Current
        {
            // Null before the first MoveNext and after the end has been reached; otherwise the
            // element the last successful MoveNext landed on.
            get { return _current; }
        }

        #endregion

        #region Hack to cheat .NET 1.0. Create an Enumerator class as used by the collections class

        Object System.Collections.IEnumerator.Current
        {
            get
            {
                return _current;
            }
        }
        #endregion

        #region Implements the IDisposable, MoveNext() and Reset() interface members for the Enumerator

        /// <summary>
        /// The enumerator holds only a reference to the collection, so there is nothing to release.
        /// </summary>
        public virtual void Dispose() { }

        /// <summary>
        /// Walks the collection through its indexer and Count, so a subclass's view is what is
        /// enumerated.
        /// </summary>
        public virtual Boolean MoveNext()
        {
            // The cursor is incremented before the bounds check: with Count 2, successive calls
            // set index to 0, 1 and 2, and the third call returns false.
            if (++index >= _collection.Count)
            {
                // Clearing _current makes Current null at the end instead of leaving the last
                // element there.
                _current = default(T);
                return false;
            }
            _current = _collection[index];
            return true;
        }

        public virtual void Reset()
        {
            // Goes back to the constructor's starting state, so the next MoveNext begins again at
            // element 0.
            index = -1;
            _current = default(T);
        }

        #endregion
    }
}
