namespace Privevex.Noah.BusinessAPI
{
	/// <summary>
	/// Undefined is 0, the default for an unset field.
	/// </summary>
	public enum AlertAssignee
	{
		Undefined,
		All,
		User,
		Unassigned
	}
}
