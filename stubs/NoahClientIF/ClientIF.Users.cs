// Stands in for Noah's Privevex.Noah.ClientIF assembly (see ClientIF.cs): the Noah client's users and
// current user, its preferences, language and region, the module's call context, and what the calls
// without a login give (the client's properties and data). Only the members Privevex.Noah calls are here.
using System;

namespace Privevex.Noah.ClientIF
{
    public partial interface INoahClient
    {
        IUser GetUser(NCUserOption Option);
        IUser GetUser(string LoginName);
        NCUsers GetUsers();
        bool SetCurrentUserID(int UserID);
        void LogOff(NCUserLogOff LogOff);
        void ChangeEmail(string Email);
        void GetPreference(int ID, out object Preference);
        void SetPreference(int ID, object Preference, bool AllowUpdate);
        int LanguageID { get; }
        int RegionID { get; }
        object CallContext { get; set; }
    }

    public partial interface IStaticCmds
    {
        NoahProperties GetNoahProperties();
        void GetNoahClientData(out int CurrentUserID, out string CurrentUserName, out int CurrentPatientID,
                               out string CurrentPatientName, out string ServerName, bool SetTimeAllDisconnected);
    }

    /// <summary>
    /// A user as the Noah client keeps and gives it.
    /// </summary>
    [Serializable]
    public class UserData : IUser
    {
        public int ID { get; set; }
        public string UserGUID { get; set; }
        public string Initials { get; set; }
        public string Name { get; set; }
        public string LoginName { get; set; }
        public byte[] Setup { get; set; }
        public string Email { get; set; }
        public Guid TenantId { get; set; }
    }

    /// <summary>
    /// The versions and limits of the Noah client and its server.
    /// </summary>
    public partial class NoahProperties
    {
        public Version ServerVersion { get; set; }
        public string ServerPatchVersion { get; set; }
        public Version ClientVersion { get; set; }
        public string ClientPatchVersion { get; set; }
        public string ManagedDbAssemblyName { get; set; }
        public bool? ModulesCanSetPatient { get; set; }
        public int MaxPublicBlobSize { get; set; }
        public int MaxPrivateBlobSize { get; set; }
        public int MaxFastViewBlobSize { get; set; }
        public int ActionConverterPackageVersion { get; set; }
        public int? ServerType { get; set; }
        public string CloudVersion { get; set; }
        public string CloudIdpVersion { get; set; }
    }
}
