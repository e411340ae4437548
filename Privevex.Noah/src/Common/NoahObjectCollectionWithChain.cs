using System;
using System.Collections;
using System.Collections.Generic;
using NOAHIF = Privevex.Noah.ClientIF;

namespace Privevex.Noah.Common
{
	/// <summary>
	/// Represents a generic base class for Privevex NOAH collections of objects that can be chained to a <see cref="Common.Root"/> object.
	/// </summary>
	/// <typeparam name="T">Specifies the type of objects in the collection.</typeparam>
	/// <typeparam name="P">Specifies the type of the root element of the chain.</typeparam>
	public abstract class NoahObjectCollectionWithChain<T, P> : NoahObjectCollection<T>, IDisposable
		where T : NoahObjectBase, IChain, new()
    {
        #region Private member
        private readonly object _syncRoot = new object();
        private P parent;
        private List<T> filteredCollection;
        private Predicate<T> filter;
        #endregion



		#region Constructors, Initializers
		/// <summary>
		/// Creates a new instance of the NoahObjectCollectionWithChain class.
		/// </summary>
		internal NoahObjectCollectionWithChain()
            : base()
        {
        }

		/// <summary>
		/// Creates a new instance of the NoahObjectCollectionWithChain class with a specified parent object.
		/// </summary>
		/// <param name="parent">The parent object of the object collection.</param>
		protected NoahObjectCollectionWithChain(P parent)
            : base()
        {
            this.parent = parent;
        }


        #endregion

        #region Public properties

		/// <summary>
		/// Gets the parent object of this collection.
		/// </summary>
		public P Parent
        {
            get { return this.parent; }
            internal set { this.parent = value; }
        }

        /// <summary>
        /// Gets a filter to be used with the NoahObjectCollection
        /// </summary>
        public Predicate<T> Filter {
            get { return this.filter; }
            set {
                // Reference comparison on the delegate: assigning an equivalent but distinct
                // lambda still rebuilds the filtered list.
                if (this.filter == value)
                    return;

                this.filter = value;

                if(this.filter != null)
                {
                    // Builds a snapshot of the unfiltered list; later Adds keep it in sync, and
                    // Count, Reverse and enumeration rebuild it.
                    this.filteredCollection = new List<T>(base.internalList);
                    this.filteredCollection.RemoveAll(element => !this.Filter(element));
                }
                else
                {
                    this.filteredCollection = null;
                }
            }
        }



        #endregion

        #region Public indexers

		/// <summary>
		/// Gets the item at the specified index in the collection.
		/// </summary>
		/// <param name="index">Specifies the index of the item.</param>
		/// <returns>The item with the specified index in the collection.</returns>
		public override T this[int index]
        {
            get {

                if (this.filteredCollection != null)
                {
                    // Index refers to the filtered view, so the same index can name different
                    // items before and after a filter is set.
                    return this.filteredCollection[index];
                }
                else
                {
                    return base[index];
                }
            }
        }
        #endregion

		/// <summary>
		/// Gets a value indicating whether this collection is arranged in reversed order.
		/// </summary>
		public bool IsReversed { get; private set; }

		/// <summary>
		/// Reverses the collection.
		/// </summary>
		public void Reverse()
        {
            this.UpdateFilteredCollection();
            if (this.filteredCollection != null)
            {
                // The unfiltered list is reversed too, so a filtered view rebuilt from it (Count,
                // enumeration or a replace) keeps the reversal.
                this.internalList.Reverse();
                this.IsReversed = !this.IsReversed;
                this.filteredCollection.Reverse();
            }
            else
            {
                this.internalList.Reverse();
                // IsReversed tracks reversals of the unfiltered list.
                this.IsReversed = !this.IsReversed;
            }
        }

		/// <summary>
		/// Adds an element to the end of this collection.
		/// </summary>
		/// <param name="item">The element to be added.</param>
		public override void Add(T item)
        {
            lock (this._syncRoot)
            {
                // The item must be linked to this collection before it becomes visible in the
                // list.
                item.Parent = this;

                this.internalList.Add(item);

                if(this.filteredCollection != null && this.Filter(item))
                {
                    this.filteredCollection.Add(item);
                }
            }

        }

		/// <summary>
		/// Removes an element from this collection.
		/// </summary>
		/// <param name="item">The element to be removed.</param>
		public override void Remove(T item)
        {
            this.Remove(item.ID);
        }

		/// <summary>
		/// Removes an element from this collection by the element's unique id.
		/// </summary>
		/// <param name="id">The unique id of the element.</param>
		public override void Remove(int id)
        {
            lock (this._syncRoot)
            {
                // Looks up by ID ignoring the filter, so items hidden by the filter can still be
                // removed; an unknown ID yields null and Delete then throws. The list itself is
                // not changed here.
                var item = this.GetUnfiltered(id);

                item.Delete();
            }
        }

        internal T GetUnfiltered(int id)
        {
            lock (this._syncRoot)
            {
                return base.Get(id);
            }
        }

        /// <summary>
        /// Returns an element with the specified id in the collection.
        /// </summary>
        /// <param name="id">The unique id of the element.</param>
        /// <returns>The element which has the specified id in the collection.</returns>
        public override T Get(int id)
        {
            // With a filter active, items excluded by it are not found and null is returned.
            if (this.filteredCollection != null)
            {
                foreach (var item in this.filteredCollection)
                {
                    if (item.ID == id)
                        return item;
                }

                return null;
            }
            else
            {
                return base.Get(id);
            }
        }

        internal void ReplaceUnfilteret(T item)
        {
            lock (this._syncRoot)
            {
                // FindIndex returns -1 when no element has the ID, and RemoveAt then throws. The
                // replacement goes to the end, so original position is lost.
                this.internalList.RemoveAt(this.internalList.FindIndex(
                    element => element.ID == item.ID
                    ));

                this.internalList.Add(item);

                this.UpdateFilteredCollection();
            }
        }

		/// <summary>
		/// Gets the element count in this collection.
		/// </summary>
		public override int Count
        {
            get
            {
                // Reading Count rebuilds the filtered list, so it costs a full pass.
                this.UpdateFilteredCollection();

                if(this.filteredCollection != null)
                {
                    return this.filteredCollection.Count;

                }
                else
                {
                    return base.Count;
                
                }
            }
        }

        private void UpdateFilteredCollection()
        {
            lock (this._syncRoot)
            {
                if (this.filteredCollection != null)
                {
                    this.filteredCollection = new List<T>(base.internalList);

                    this.filteredCollection.RemoveAll(element => !this.Filter(element));
                }
            }
        }

        #region Request Intereceptor
        internal bool HandleRequest(NOAHIF.INCEventArgs args)
        {

            bool containsMyRequest = false;
            // Every item is offered the event; no early exit, so all items see it even after one
            // claims it.
            for (int i = 0; i < internalList.Count; i++)
            {
                if (internalList[i].HandleRequest(args))
				    containsMyRequest = true;
            }


            return containsMyRequest;
        }
		#endregion

		#region IEnumerable<T> Members

		/// <summary>
		/// Gets a <see cref="T:IEnumerator`1"/> that can be used to iterate the collection of <see cref="T:NoahObjectBase"/>.
		/// </summary>
		/// <returns>An <see cref="T:IEnumerator`1"/> able to iterate the collection of <see cref="T:NoahObjectBase"/>.</returns>
		public override IEnumerator<T> GetEnumerator()
        {
            if (this.filteredCollection != null)
            {
                // Enumeration rebuilds the view from the list in its current order.
                this.UpdateFilteredCollection();

                foreach (T element in this.filteredCollection)
                {
                    yield return element;

                }
            }
            else
            {
                // Unfiltered enumeration delegates to the base, which iterates the live list
                // without locking.
                IEnumerator<T> enumerator = base.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    yield return enumerator.Current;
                }
            }
        }
        #endregion


    }
}
