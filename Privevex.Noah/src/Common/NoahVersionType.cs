/*
 * Version kinds with explicit values; Unknown at 0 is what an unset field holds.
 */
namespace Privevex.Noah.Common
{
	public enum NoahVersionType
	{
        Unknown = 0,
        LegacyHost = 1,
        Noah2 = 2,
        Noah3 = 3,
        Noah4 = 4
	}
}
