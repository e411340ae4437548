using System;
using System.Collections;
using System.Collections.Generic;

namespace Privevex.Noah.Common
{
    /// <summary>
    /// Represents a generic base class for Privevex NOAH collections of objects.
    /// </summary>
    /// <typeparam name="T">Specifies the type of objects in the collection.</typeparam>
    public abstract class NoahObjectCollection<T> : IEnumerable<T>, IDisposable
        where T : NoahObjectBase, new()
    {
        /// <summary>
        /// Private lock object; derived classes keep their own separate lock, so the two do not
        /// exclude each other.
        /// </summary>
        private readonly object _syncRoot = new object();

        /// <summary>
        /// The list holding the elements of this collection.
        /// </summary>
        protected List<T> internalList;

        /// <summary>
        /// Gets an object that can be used to synchronize access to the resource object represented by the collection.
        /// </summary>
        public object SyncRoot
        {
            get { return this._syncRoot; }
        }

        #region Constructors, Initializers
		/// <summary>
		/// Creates a new instance of the NoahObjectCollection class.
		/// </summary>
		protected NoahObjectCollection()
        {
            this.internalList = new List<T>();
        }
        #endregion

        #region Public Indexers
        /// <summary>
        /// Gets the item at the specified index in the collection.
        /// </summary>
        /// <param name="index">Specifies the index of the item.</param>
        /// <returns>The item with the specified index in the collection.</returns>
        public virtual T this[int index]
        {
            get { return this.internalList[index]; }
        }
        #endregion

        #region Add/Remove
        /// <summary>
        /// Adds an element to the end of this collection.
        /// </summary>
        /// <param name="item">The element to be added.</param>
        public virtual void Add(T item)
        {
            lock (this._syncRoot)
            {
                this.internalList.Add(item);
            }
        }

		/// <summary>
		/// Removes an element from this collection.
		/// </summary>
		/// <param name="item">The element to be removed.</param>
		public virtual void Remove(T item)
        {
            lock (this._syncRoot)
            {
                this.internalList.Remove(item);
            }
        }

		/// <summary>
		/// Removes an element from this collection by the element's unique id.
		/// </summary>
		/// <param name="id">The unique id of the element.</param>
		public virtual void Remove(int id)
        {
            lock (this._syncRoot)
            {
                // Removing inside the foreach is allowed only because break follows immediately;
                // without it the enumerator throws on the next step.
                foreach (T item in this.internalList)
                {
                    if (item.ID == id)
                    {
                        this.internalList.Remove(item);
                        break;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns an element with the specified id in the collection.
        /// </summary>
        /// <param name="id">The unique id of the element.</param>
        /// <returns>The element which has the specified id in the collection.</returns>
		public virtual T Get(int id)
        {
            lock (this._syncRoot)
            {
                // Linear scan returning the first match; with duplicate IDs later items are
                // unreachable by ID.
                foreach (T item in this.internalList)
                {
                    if (item.ID == id)
                        return item;
                }
            }

            // Returns null when no item has the ID.
            return null;
        }

        #region Count
        /// <summary>
        /// Gets the element count in this collection.
        /// </summary>
        public virtual int Count
        {
            get { return this.internalList.Count; }
        }
        #endregion

        #region IDispose

        #region IDisposable Members
		/// <summary>
		/// Releases all resources used by the <see cref="T:NoahObjectCollection`1"/>.
		/// </summary>
		public void Dispose()
        {
            // Only clears the list; items themselves are not disposed.
            this.internalList.Clear();

        }
        #endregion
        #endregion
        #region IEnumerable<T> Members
		/// <summary>
		/// Gets a <see cref="T:IEnumerator`1"/> that can be used to iterate the collection of <see cref="T:NoahObjectBase"/>.
		/// </summary>
		/// <returns>An <see cref="T:IEnumerator`1"/> able to iterate the collection of <see cref="T:NoahObjectBase"/>.</returns>
		public virtual IEnumerator<T> GetEnumerator()
        {
            // Iterates the live list without the lock, so a concurrent Add or Remove throws from
            // the enumerator.
            foreach (var element in this.internalList)
            {
                yield return element;
            }
        }

        #endregion

        #region IEnumerable Members

		/// <summary>
		/// Gets a <see cref="T:IEnumerator"/> that can be used to iterate the collection of <see cref="T:NoahObjectBase"/>.
		/// </summary>
		/// <returns>An <see cref="T:IEnumerator"/> able to iterate the collection of <see cref="T:NoahObjectBase"/>.</returns>
		System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            // Non-generic enumeration bypasses the virtual GetEnumerator, so derived filtering
            // does not apply here.
            return this.internalList.GetEnumerator();
        }

        #endregion

    }
}
