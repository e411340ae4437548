// Stands in for Noah's Privevex.Noah.UtilityLibrarySourceCode assembly: the helpers BusinessAPI.cs of
// 001_PrivevexNoah uses. Only the types and members 001 calls are here.
using System;

namespace Privevex.Noah.UtilityLibrarySourceCode
{
    internal static class Placeholder { }
}
