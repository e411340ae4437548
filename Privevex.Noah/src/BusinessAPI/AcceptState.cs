namespace Privevex.Noah.BusinessAPI
{
	/// <summary>
	/// One accept state of an app, as PutAppAcceptStates hands it to the Noah client.
	/// </summary>
	[System.Serializable]
	public class AcceptState
	{
		public int InstanceID { get; set; }
		public int ID { get; set; }
		public string Text { get; set; }
		public string HelpText { get; set; }
		public bool Mandatory { get; set; }
		public bool Selected { get; set; }
		public int PedantryLevel { get; set; }
		public int TimeAllowed { get; set; }
		public System.DateTime TimeValid { get; set; }
	}
}
