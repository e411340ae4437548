/*
 * Wraps each of the client's mobile apps, in array order, as a business-API MobileApp and looks up
 * its manufacturer by code in the given Manufacturers. Without Manufacturers, or for a code past
 * its end, the app gets a null manufacturer.
 */
namespace Privevex.Noah.BusinessAPI
{
    public class MobileApps : Privevex.Noah.Common.MobileApps
    {
        internal MobileApps(int InstanceID, ClientIF.IMobileApp[] iMobileApp,
            Privevex.Noah.BusinessAPI.Manufacturers manufactures)
        {
            foreach (ClientIF.IMobileApp app in iMobileApp)
            {
                // Manufacturers.Item takes a manufacturer code.
                Privevex.Noah.BusinessAPI.Manufacturer manufacturer = manufactures == null ? null : manufactures.Item(app.ManufacturerID);
                Add(new MobileApp(app.ModuleID, app.Version, app.Name, manufacturer, app.MobileAppType, app.AcceptState,
                    app.ActiveRequirements, app.PendingRequirements));
            }
        }
    }
}
