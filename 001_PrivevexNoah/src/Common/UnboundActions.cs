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
        #endregion
    }
}
