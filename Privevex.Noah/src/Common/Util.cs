using System.Security.Cryptography;

namespace Privevex.Noah.Common
{
    /// <summary>
    /// An internal static class in the Common namespace with no members.
    /// </summary>
    static class Util
    {
    }
}
