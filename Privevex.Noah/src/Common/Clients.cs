using Privevex;
using Privevex.Noah;
using NOAHIF = Privevex.Noah.ClientIF;

namespace Privevex.Noah.Common
{
    /// <summary>
    /// This class contains a collection of Client objects.
    /// </summary>
    #region class Clients
    public class Clients : NoahObjectCollection<Common.Client>
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the Clients class.
        /// </summary>
        internal Clients()
        {
        }
        #endregion
    }
    #endregion

}
