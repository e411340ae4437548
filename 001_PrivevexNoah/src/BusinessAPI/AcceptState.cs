namespace Privevex.Noah.BusinessAPI
{
	/// <summary>
	/// Undefined is 0, so a default or unset value reads as Undefined.
	/// </summary>
	public enum AcceptState
	{
		Undefined,
		Waiting,
		Accepted,
		Rejected
	}
}
