namespace Privevex.Noah.Common
{
	/// <summary>
	/// This class serves as a base for <see cref="T:NoahObjectCollection`1"/> objects.
	/// </summary>
    public
        abstract class NoahObjectBase
    {
        /// <summary>
        /// Defaults to 0 until set from within the assembly; lookups by ID treat 0 like any other
        /// value, so unassigned items all match ID 0.
        /// </summary>
        private int id;

		/// <summary>
		/// Creates a new instance of the NoahObjectBase.
		/// </summary>
		protected NoahObjectBase()
        {
        }


        /// <summary>
        /// Gets the unique identification of this item.
        /// </summary>
        public int ID
        {
            get { return this.id; }
            internal set { this.id = value; }
        }

        /// <summary>
        /// Sets the collection the object belongs to; the derived classes keep it in their own field.
        /// </summary>
        internal object Parent
        {
            set { SetParent(value); }
        }

        internal virtual void SetParent(object parent) { }

        /// <summary>
        /// True once the object has been deleted from its collection.
        /// </summary>
        internal bool Deleted { get; private set; }

        internal void Delete()
        {
            Deleted = true;
        }

    }
}
