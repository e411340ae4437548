namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// This collection is built from ClientIF apps, and each app's maker is resolved against the
    /// given makers.
    /// </summary>
    public class MobileApps : Privevex.Noah.Common.MobileApps
    {
        internal MobileApps(int InstanceID, ClientIF.IMobileApp[] iMobileApp,
            Privevex.Noah.BusinessAPI.Manufacturers manufactures)
        { }
    }
}
