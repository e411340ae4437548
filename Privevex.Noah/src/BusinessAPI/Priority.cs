/*
 * Priorities where PriorityNormal and PriorityHight alias Normal and High, so PriorityLow comes
 * after High and gets 3.
 */
namespace Privevex.Noah.BusinessAPI
{
	public enum Priority
	{
		Undefined,
		Normal,
		High = 2,
		PriorityNormal = Normal,
		PriorityHight = High,
		PriorityLow
	}
}
