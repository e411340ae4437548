using System;
using System.Collections.Generic;
using Privevex.Noah.ClientIF;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// a collection which contains Noah.ActionCategory objects
    /// </summary>
    public class ActionCategories : Noah.Common.ActionCategories
    {
        /// <summary>
        /// Never set by the constructor, so it stays 0.
        /// </summary>
        private int m_InstanceID;

        #region CONSTRUCTOR

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ActionCategories(int InstanceID, IList<IActionCategory> list)
        {
        }

        internal ActionCategories()
        {
        }

        /// <summary>
        /// Loads the categories from the Noah client through the connection.
        /// </summary>
        internal void GetActionCategories(BusinessAPI api)
        {
            api.Communication.GetActionCategories();
            m_InstanceID = api.Communication.InstanceID;
            foreach (IActionCategory category in api.Communication._actionCategories)
                Add(new ActionCategory(category.Code, category.Description, category.Ear, category.IconPath, category.Name, this));
        }

        /// <summary>
        /// Wraps a client action (an IAction) in a business action.
        /// </summary>
        internal Action NewActionFromIActionNP(object obj, Modules modules, bool np)
        {
            return new Action(m_InstanceID, (IAction)obj);
        }

        /// <summary>
        /// The client action a business action wraps.
        /// </summary>
        internal IAction GetNCActionFromAction(Action action)
        {
            return action.WrappedAction;
        }
        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Zero-based.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionCategory Item(int Index)
        {
            return (ActionCategory)this[Index];
        }

        #endregion Public Methods
    }
}
