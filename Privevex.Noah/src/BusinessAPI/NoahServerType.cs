/*
 * Server kinds; Undefined is 0, so it is what an unset field holds.
 */
namespace Privevex.Noah.BusinessAPI
{
	public enum NoahServerType
	{
		Undefined,
		Noah,
		NoahES
	}
}
