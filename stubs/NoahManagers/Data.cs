// Stands in for Noah's Privevex.Noah.Common.Data types that Module.cs and Modules.cs of
// Privevex.Noah use; compiled as source into Privevex.Noah. Only the types and members Privevex.Noah calls are here.
using System;
using System.Collections.Generic;
using Privevex.Noah.BusinessAPI;

namespace Privevex.Noah.Common.Data
{
    internal static class Placeholder { }
}
