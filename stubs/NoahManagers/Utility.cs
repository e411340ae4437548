// Stands in for Noah's Privevex.Noah.Common.Utility types that Modules.cs of 001_PrivevexNoah uses;
// compiled as source into 001. Only the types and members 001 calls are here.
using System;

namespace Privevex.Noah.Common.Utility
{
    internal static class Placeholder { }
}
