namespace Privevex.Noah.BusinessAPI
{
	/// <summary>
	/// A position with the time it was taken.
	/// </summary>
	[System.Serializable]
	public class GeoLocation
	{
		public decimal Latitude { get; set; }
		public decimal Longtitude { get; set; }
		public System.DateTime GetTimeStamp { get; set; }
	}
}
