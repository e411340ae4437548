using Privevex.Noah.Common;
using Privevex.Noah.ClientIF;
namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// This wraps a ClientIF app in the shared Common type, so ClientIF enums must be translated
    /// first.
    /// </summary>
    public class MobileApp : Privevex.Noah.Common.MobileApp
    {
        /// <summary>
        /// The converters below translate ClientIF enums into their Common or business-layer
        /// counterparts one by one.
        /// </summary>
        private Common.MobileAppType ConvertToBAPIMobileAppType(ClientIF.MobileAppType mobileAppType)
        {
            return default(Privevex.Noah.Common.MobileAppType);
        }
        private AcceptState ConvertToBAPIAcceptState(ClientIF.AcceptState acceptState)
        {
            return default(AcceptState);
        }
        private AppDataRequirements ConvertToBAPIAppDataRequirements(ClientIF.AppDataRequirements adr)
        {
            return default(AppDataRequirements);
        }
        private AppAccessLevel ConvertToBAPIAcceptLevel(ClientIF.NCAppAccessLevel accessLevel)
        {
            return default(AppAccessLevel);
        }

        /// <summary>
        /// It takes both the active and the pending data requirements, so an app can hold
        /// requirements that are not yet accepted.
        /// </summary>
        internal MobileApp(int moduleID, string version, string name,
            Privevex.Noah.BusinessAPI.Manufacturer manufacturer, ClientIF.MobileAppType mobileAppType, ClientIF.AcceptState acceptState,
            ClientIF.AppDataRequirements activeRequirements, ClientIF.AppDataRequirements pendingRequirements)
        { }
    }
}
