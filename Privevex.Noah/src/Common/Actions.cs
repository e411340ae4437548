using System;
using System.Collections.Generic;
using NOAHIF = Privevex.Noah.ClientIF;

namespace Privevex.Noah.Common
{
    /// <summary>
    /// This class contains a collection of Action objects and has all the properties and methods identical to a List containder class.
    /// </summary>
    public
        class Actions :
        NoahObjectCollectionWithChain<BusinessAPI.Action, BusinessAPI.Session>
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the Actions class.
        /// </summary>
        internal Actions()
            : base()
        {
        }

        #region GetRoot
        /// <summary>
        /// Always returns null; callers must handle a missing root.
        /// </summary>
        internal Root GetRoot()
        {
            return null;
        }
        #endregion


        /// <summary>
        /// Initializes a new instance of the Actions class.(for command controls)
        /// </summary>
        ///<param name="parent">Session parent object</param>
        internal Actions(BusinessAPI.Session parent)
            : base(parent)
        {
        }
        /// <summary>
        /// The clone argument is not read; the result is an empty, parentless collection.
        /// </summary>
        internal Actions(Actions clone)
            : base()
        {
        }

        internal Actions(int InstanceID)
            : base()
        {
        }

        internal Actions(int InstanceID, Session parent)
            : base(parent as BusinessAPI.Session)
        {
        }

        /// <summary>
        /// Builds the actions of a session from the client's actions.
        /// </summary>
        internal Actions(int InstanceID, IList<NOAHIF.IAction> list, BusinessAPI.Modules moduleList, BusinessAPI.MobileApps mobileApps, BusinessAPI.Session session)
            : base(session)
        {
            if (list != null)
                foreach (NOAHIF.IAction action in list)
                    Add(new BusinessAPI.Action(InstanceID, action));
        }

        /// <summary>
        /// Turns a one-based position into a zero-based one.
        /// </summary>
        internal int ConvertOneBasedToZeroBasedIndex(int index)
        {
            return index - 1;
        }

        /// <summary>
        /// Adds a business action for a client action.
        /// </summary>
        internal void Add(NOAHIF.IAction action)
        {
            Add(new BusinessAPI.Action(Parent == null ? 0 : Parent.InstanceID, action));
        }

        /// <summary>
        /// The action categories the actions are sorted into.
        /// </summary>
        internal BusinessAPI.ActionCategories Categories { get; private set; }

        internal void GetCategories(BusinessAPI.ActionCategories categories, object filter)
        {
            Categories = categories;
        }

        internal BusinessAPI.Action Item(int index)
        {
            return base[index];
        }

        /// <summary>
        /// Reads or replaces the action at a position.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Element")]
        internal BusinessAPI.Action this[long index]
        {
            get { return base[(int)index]; }
            set
            {
                value.Parent = this;
                internalList[(int)index] = value;
            }
        }

        internal void Insert(int index, BusinessAPI.Action action)
        {
            action.Parent = this;
            internalList.Insert(index, action);
        }

        /// <summary>
        /// Orders the actions by create date.
        /// </summary>
        internal BusinessAPI.Actions Sort()
        {
            internalList.Sort();
            return (BusinessAPI.Actions)this;
        }

        /// <summary>
        /// The position of the session of these actions in its sessions, or -1.
        /// </summary>
        internal int GetIndexOfThis()
        {
            int index = 0;
            if (Parent != null && Parent.Parent != null)
                foreach (BusinessAPI.Session session in Parent.Parent)
                {
                    if (ReferenceEquals(session, Parent))
                        return index;
                    index++;
                }
            return -1;
        }

        internal readonly System.Threading.ReaderWriterLock ActionsLock = new System.Threading.ReaderWriterLock();

        /// <summary>
        /// Adds the actions of another collection, as copies when copy is set.
        /// </summary>
        internal void Import(Actions source, bool copy)
        {
            foreach (BusinessAPI.Action action in source)
                Add(copy ? new BusinessAPI.Action(action) : action);
        }
        #endregion
    }
}
