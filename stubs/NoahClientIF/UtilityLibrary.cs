// Stands in for Noah's Privevex.Noah.UtilityLibrarySourceCode assembly: the helpers BusinessAPI.cs of
// Privevex.Noah uses. Only the types and members Privevex.Noah calls are here.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Privevex.Noah.UtilityLibrarySourceCode
{
    /// <summary>
    /// Conversions of text lists.
    /// </summary>
    public static class Converter
    {
        /// <summary>
        /// The numbers in the given strings, in order; blank entries are left out.
        /// </summary>
        public static int[] ToIntArray(string[] values)
        {
            List<int> result = new List<int>();
            foreach (string value in values)
                if (!string.IsNullOrWhiteSpace(value))
                    result.Add(int.Parse(value.Trim()));
            return result.ToArray();
        }
    }

    public static class CollectionExtensions
    {
        /// <summary>
        /// The items as an ArrayList; null gives null.
        /// </summary>
        public static ArrayList ToArrayList<T>(this IEnumerable<T> items)
        {
            if (items == null)
                return null;
            ArrayList list = new ArrayList();
            foreach (T item in items)
                list.Add(item);
            return list;
        }
    }
}

namespace Privevex.Noah.UtilityLibrarySourceCode
{
    /// <summary>
    /// System helpers of Noah: the host names this machine claims for remote access.
    /// </summary>
    public class NoahSystemUtilities
    {
        /// <summary>
        /// The host name of this machine and its fully qualified name when that differs; the
        /// ownership key is not checked here.
        /// </summary>
        public IEnumerable<string> ClaimRemoteHostNames_TakeIntoAccountDomainSettings(string ownershipKey)
        {
            List<string> names = new List<string> { System.Net.Dns.GetHostName() };
            string fullName = System.Net.Dns.GetHostEntry(names[0]).HostName;
            if (!names.Contains(fullName))
                names.Add(fullName);
            return names;
        }
    }
}
