namespace Privevex.Noah.BusinessAPI
{
	/// <summary>
	/// Full is 0, so a default value grants full access.
	/// </summary>
	public enum AppAccessLevel
	{
		Full,
		Limited,
		None
	}
}
