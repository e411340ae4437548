/*
 * Access levels for an app, numbered in declaration order from Full at 0 to APP_ACCESS_SUITE at 5.
 */
namespace Privevex.Noah.BusinessAPI
{
	public enum AppAccessLevel
	{
		Full,
		Limited,
		None,
		APP_ACCESS_REMOTE,
		APP_ACCESS_LAN,
		APP_ACCESS_SUITE
	}
}
