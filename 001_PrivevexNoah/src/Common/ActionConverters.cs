using Privevex;
using Privevex.Noah;
using NOAHIF = Privevex.Noah.ClientIF;

namespace Privevex.Noah.Common
{
    /// <summary>
    /// This class contains a collection of ActionConverter objects and has all the properties and methods identical to 
    /// NoahCollectionClass class.
    /// </summary>
    public abstract class ActionConverters : NoahCollectionClass<BusinessAPI.ActionConverter>
    {
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the ActionConverters class.
		/// </summary>
		protected ActionConverters()
        {
        }
        #endregion
    }
}
