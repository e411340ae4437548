// Stands in for Noah's Privevex.Noah.Common32 types that ModuleCategories.cs of Privevex.Noah
// uses; compiled as source into 001. Only the types and members 001 calls are here.
using System;

namespace Privevex.Noah.Common32
{
    internal static class Placeholder { }
}
