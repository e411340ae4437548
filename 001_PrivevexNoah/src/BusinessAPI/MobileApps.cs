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
        {
            foreach (ClientIF.IMobileApp app in iMobileApp)
            {
                Privevex.Noah.BusinessAPI.Manufacturer manufacturer = null;
                for (int i = 0; manufactures != null && i < manufactures.Count; i++)
                {
                    if (manufactures.Item(i).Code == app.ManufacturerID)
                    {
                        manufacturer = manufactures.Item(i);
                    }
                }
                Add(new MobileApp(app.ModuleID, app.Version, app.Name, manufacturer, app.MobileAppType, app.AcceptState,
                    app.ActiveRequirements, app.PendingRequirements));
            }
        }
    }
}
