using Privevex.Noah.DataAccessor;
using Privevex.Noah.ClientPrinting;
using Privevex.Noah.ClientIO;
using Privevex.Noah.LibFacade;
using Privevex.Noah.MasterIF;
using Privevex.Noah.ClientIF;
using BO = Privevex.Noah.BaseInterfaces;
using Privevex.Noah.CommonUtil.OSUtil;
using Privevex.Noah.ClientFaxMail;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.Common
{
    /// <summary>
    /// Internal to this assembly; has no members beyond its constructor, so it holds no state and
    /// performs no work.
    /// </summary>
    internal class ModuleManager
    {
        public ModuleManager() { }
    }
}
