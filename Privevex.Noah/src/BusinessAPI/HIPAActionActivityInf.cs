/*
 * Action activity codes: Print is 0, FastView is 1, and Add is set explicitly to 2, the value it
 * would get anyway.
 */
namespace Privevex.Noah.BusinessAPI
{
	public enum HIPAActionActivityInf
	{
		Print,
		FastView,
		Add = 2
	}
}
