namespace Privevex.Noah.BusinessAPI
{
	/// <summary>
	/// None is 0; adding a member anywhere but the end renumbers the ones after it.
	/// </summary>
	public enum GeoLocation
	{
		None,
		CentralUS,
		SouthCentralUS,
		NorthCentralUS,
		WestUS,
		EastUS,
		NorthEurope,
		WestEurope
	}
}
