/*
 * Business-API module alias: the base keeps a module ID together with the ID of a module it can
 * replace.
 */
using Privevex.Noah.Common;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.BusinessAPI
{
    public class ModuleAlias : Privevex.Noah.Common.ModuleAlias
    {
        public ModuleAlias(long moduleID, long canReplaceModuleID)
                : base(moduleID, canReplaceModuleID)
        { }
    }
}
