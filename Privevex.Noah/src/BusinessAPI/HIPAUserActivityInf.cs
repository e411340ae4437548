/*
 * User activity codes numbered implicitly, from Add at 0 through LevelEdited at 5.
 */
namespace Privevex.Noah.BusinessAPI
{
	public enum HIPAUserActivityInf
	{
		Add,
		Edit,
		Delete,
		ChangeRights,
		LoginFailed,
		LevelEdited
	}
}
