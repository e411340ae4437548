using System;

namespace Privevex.Noah.BusinessAPI
{
	/// <summary>
	/// A provisioning code for a mobile app, as BusinessAPI.ProvisionCreate gets it from the Noah client.
	/// </summary>
	public class Provision
	{
		public Provision(string salt, string address, int portNo, string accessCode, DateTime expiration, string appName, AppAccessLevel accessLevel)
		{
			Salt = salt;
			Address = address;
			PortNo = portNo;
			AccessCode = accessCode;
			Expiration = expiration;
			AppName = appName;
			AccessLevel = accessLevel;
		}

		public string Salt { get; private set; }
		public string Address { get; private set; }
		public int PortNo { get; private set; }
		public string AccessCode { get; private set; }
		public DateTime Expiration { get; private set; }
		public string AppName { get; private set; }
		public AppAccessLevel AccessLevel { get; private set; }
	}
}
