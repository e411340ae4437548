/*
 * Role identifiers numbered implicitly, from BusinessDecisionMaker at 0 through Level2 at 4.
 */
namespace Privevex.Noah.BusinessAPI
{
	public enum NoahESRoleId
	{
		BusinessDecisionMaker,
		TechnicalAdministration,
		AdministrativeSupport,
		Level1,
		Level2
	}
}
