/*
 * Holds a mobile configuration as plain settable properties, with no validation or I/O of its own.
 * The properties fall into two groups. IsProvisioned through ServiceAppsEnabled can be filled in
 * one call by the fifteen-argument constructor. ID through RequireDataProcAgr are set only through
 * their setters. An instance built with the parameterless constructor starts with every bool
 * false, every int 0, every string null, and each AppAccessLevel or GeoLocation at its default.
 */
namespace Privevex.Noah.BusinessAPI
{
    using System.Runtime.CompilerServices;
    using System.Security;

    public class MobileCnf
    {
        public bool IsProvisioned { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool InternetEnabled { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool LANEnabled { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public string HostName { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public AppAccessLevel DefaultAccessLevel { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public GeoLocation GeoLocation { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public string EMail { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public string ProxyHost { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Any int is kept, and nothing here checks that it lies in the TCP port range, so 0 or
        /// 70000 is stored as given.
        /// </summary>
        public int ProxyPort { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Set independently of ProxyHost and ProxyPort, so UseProxy can be true while ProxyHost is
        /// null; this class does not tie them together.
        /// </summary>
        public bool UseProxy { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool UpdateCnf { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        
        public string NoahMobileLocalHostAddr { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public string LocalWEBAPIAuthorizationAddr { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public string LocalWEBAPIResourceAddr { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public bool ServiceAppsEnabled { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// Copies each argument into its like-named property in parameter order, with
        /// appAccessLevel landing in DefaultAccessLevel, and checks no argument for null or range.
        /// The second group of properties, from ID onward, is left at its defaults.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MobileCnf(bool isProvisioned, bool internetEnabled, bool lANEnabled, string hostName, AppAccessLevel appAccessLevel, GeoLocation geoLocation, string eMail, string proxyHost, int proxyPort, bool useProxy, bool updateCnf, string noahMobileLocalHostAddr, string localWEBAPIAuthorizationAddr, string localWEBAPIResourceAddr, bool serviceAppsEnabled)
        {
            IsProvisioned = isProvisioned;
            InternetEnabled = internetEnabled;
            LANEnabled = lANEnabled;
            HostName = hostName;
            DefaultAccessLevel = appAccessLevel;
            GeoLocation = geoLocation;
            EMail = eMail;
            ProxyHost = proxyHost;
            ProxyPort = proxyPort;
            UseProxy = useProxy;
            UpdateCnf = updateCnf;
            NoahMobileLocalHostAddr = noahMobileLocalHostAddr;
            LocalWEBAPIAuthorizationAddr = localWEBAPIAuthorizationAddr;
            LocalWEBAPIResourceAddr = localWEBAPIResourceAddr;
            ServiceAppsEnabled = serviceAppsEnabled;
        }

        /// <summary>
        /// Leaves every property at its type default so an instance can be created first and then
        /// filled property by property.
        /// </summary>
        public MobileCnf()
        {
        }

        // The Noah client's mobile settings, as GetMobileCnf and PutMobileCnf copy them.
        public int ID { get; set; }
        public bool Enabled { get; set; }
        public bool Internet { get; set; }
        public string InetAppName { get; set; }
        public string InetAppPassword { get; set; }
        public bool LAN { get; set; }
        public string LANAppName { get; set; }
        public string LANAppPassword { get; set; }
        public bool LANPortSpecified { get; set; }
        /// <summary>
        /// Setting LANPort does not change LANPortSpecified, which is a separate property, so both
        /// must be set to mark a port as given.
        /// </summary>
        public int LANPort { get; set; }
        public string SuiteAppName { get; set; }
        /// <summary>
        /// Typed AppAccessLevel like DefaultAccessLevel, but the two are separate properties and
        /// setting one leaves the other unchanged.
        /// </summary>
        public AppAccessLevel RequireAccept { get; set; }
        public bool RequireConfirmAction { get; set; }
        public int ConfirmExpitation { get; set; }
        public int ConfirmCodeTimeout { get; set; }
        public bool SendEmailForAction { get; set; }
        public string EmailforConfAction { get; set; }
        public string EmailContentForAction { get; set; }
        public string PhoneForSMS { get; set; }
        public string SMSContentForAction { get; set; }
        public bool RequireDataProcAgr { get; set; }
    }

}
