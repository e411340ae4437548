// Stands in for Noah's Privevex.Noah.Common32 types that ModuleCategories.cs of Privevex.Noah
// uses; compiled as source into Privevex.Noah. Only the types and members Privevex.Noah calls are here.
using System;

namespace Privevex.Noah.Common32
{
    internal static class Placeholder { }
}
