// Stands in for the module-management side of Noah (namespace Privevex.Noah.Common.NoahIF): the
// managers, LocalBusiness and running-module types that Module.cs and Modules.cs of 001_PrivevexNoah use.
// They refer to 001's own Module/Modules types, so these files are compiled as source into 001.
// Only the types and members 001 calls are here.
using System;
using System.Collections.Generic;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.Common.NoahIF
{
    internal static class Placeholder { }
}
