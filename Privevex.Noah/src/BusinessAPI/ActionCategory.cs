/*
 * Builds an action category by copying code, description, ear, icon path and name into the common
 * base class; a parent that is not a Common.ActionCategories leaves Parent null.
 */
using System;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.BusinessAPI
{
    public class ActionCategory : Noah.Common.ActionCategory
    {
        #region CONSTRUCTOR

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionCategory(short Code, string Description, short Ear, string IconPath, string Name, Object parent)
        {
            base.Code = Code;
            base.Description = Description;
            base.Ear = Ear;
            base.IconPath = IconPath;
            base.Name = Name;
            base.Parent = parent as Common.ActionCategories;
        }
        #endregion
    }
}
