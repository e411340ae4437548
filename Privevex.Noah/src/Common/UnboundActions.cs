using System.Runtime.CompilerServices;
using Privevex.Noah.ClientIF;


namespace Privevex.Noah.Common
{
    /// <summary>
    /// a collection which contains UnboundAction objects
    /// </summary>
    public class UnboundActions : NoahObjectCollection<BusinessAPI.UnboundAction>
    {
        #region CONSTRUCTOR

        /// <summary>
        /// Starts empty; elements come from the base collection.
        /// </summary>
        public UnboundActions()
        {
        }

        /// <summary>
        /// An unbound action for each of the client's unbound actions.
        /// </summary>
        internal UnboundActions(int InstanceID, System.Collections.Generic.IList<IUnBoundAction> list, BusinessAPI.Modules modules)
        {
            foreach (IUnBoundAction action in list)
                Add(new BusinessAPI.UnboundAction(InstanceID, action));
        }
        #endregion
    }
}
