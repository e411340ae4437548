using System;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.BusinessAPI
{
    public class ActionCategory : Noah.Common.ActionCategory
    {
        #region CONSTRUCTOR

        /// <summary>
        /// Every argument is ignored for now.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionCategory(short Code, string Description, short Ear, string IconPath, string Name, Object parent)
        {
        }
        #endregion
    }
}
