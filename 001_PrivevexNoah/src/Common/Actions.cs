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
        #endregion
    }
}
