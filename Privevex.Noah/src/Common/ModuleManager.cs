/*
 * Declares an internal class whose only member is an empty public constructor.
 */
using Privevex.Noah.ClientIF;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.Common
{
    internal class ModuleManager
    {
        public ModuleManager() { }
    }
}
