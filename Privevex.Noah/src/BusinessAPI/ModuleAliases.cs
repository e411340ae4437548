/*
 * Builds the business-API list of module aliases from the Noah client's list, one ModuleAlias per
 * entry in order. Item casts each element back to the business-API type.
 */
using System;
using Privevex.Noah.Common;
using System.Collections.Generic;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.BusinessAPI
{
    public class ModuleAliases : Privevex.Noah.Common.ModuleAliases
    {
        int m_InstanceID;

        internal ModuleAliases(int InstanceID, IList<IModuleAlias> list)
        {
            m_InstanceID = InstanceID;
            foreach (IModuleAlias alias in list)
                Add(new ModuleAlias(alias.ModuleID, alias.CanReplaceModuleID));
        }

        internal ModuleAliases()
        { }

        public override int Count
        {
            get
            {
                return base.Count;
            }
        }
        public ModuleAlias Item(int Index)
        {
            return (ModuleAlias)base[Index];
        }
    }
}
