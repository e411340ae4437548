/*
 * Builds the business-API view of a mobile app from the Noah client's values. The constructor
 * stores the module ID, version, name and manufacturer, and runs the client's app type, accept
 * state, and active and pending data requirements through the private converters. The enum
 * converters map by number; the object converters copy field by field and map null to null.
 */
using Privevex.Noah.Common;
using Privevex.Noah.ClientIF;
namespace Privevex.Noah.BusinessAPI
{
    public class MobileApp : Privevex.Noah.Common.MobileApp
    {
        private Common.MobileAppType ConvertToBAPIMobileAppType(ClientIF.MobileAppType mobileAppType)
        {
            // Maps by number, not by name: client value 2 becomes business value 2, so the two
            // enums must keep the same numbering.
            return (Common.MobileAppType)((int)mobileAppType);
        }
        private AcceptState ConvertToBAPIAcceptState(ClientIF.AcceptState acceptState)
        {
            if (acceptState == null)
            {
                return null;
            }
            // A new business object is made each time, with each of the nine fields taken across
            // from the client's.
            return new AcceptState
            {
                InstanceID = acceptState.InstanceID, ID = acceptState.ID, Text = acceptState.Text, HelpText = acceptState.HelpText,
                Mandatory = acceptState.Mandatory, Selected = acceptState.Selected, PedantryLevel = acceptState.PedantryLevel,
                TimeAllowed = acceptState.TimeAllowed, TimeValid = acceptState.TimeValid
            };
        }
        private AppDataRequirements ConvertToBAPIAppDataRequirements(ClientIF.AppDataRequirements adr)
        {
            if (adr == null)
            {
                return null;
            }
            // ReadPatientData is the only field converted, by number through
            // ConvertToBAPIAcceptLevel; every other field is assigned as it is.
            return new AppDataRequirements
            {
                Version = adr.Version, ReadDataTypeCodes = adr.ReadDataTypeCodes, WriteDataTypeCodes = adr.WriteDataTypeCodes,
                MessageDataTypeCodes = adr.MessageDataTypeCodes, MessageManufacturers = adr.MessageManufacturers,
                MessageTypes = adr.MessageTypes, ReadPatientData = ConvertToBAPIAcceptLevel(adr.ReadPatientData),
                WritePatientData = adr.WritePatientData, MessagePatientData = adr.MessagePatientData
            };
        }
        private AppAccessLevel ConvertToBAPIAcceptLevel(ClientIF.NCAppAccessLevel accessLevel)
        {
            return (AppAccessLevel)((int)accessLevel);
        }

        internal MobileApp(int moduleID, string version, string name,
            Privevex.Noah.BusinessAPI.Manufacturer manufacturer, ClientIF.MobileAppType mobileAppType, ClientIF.AcceptState acceptState,
            ClientIF.AppDataRequirements activeRequirements, ClientIF.AppDataRequirements pendingRequirements)
        {
            ModuleID = moduleID;
            Version = version;
            Name = name;
            Manufacturer = manufacturer;
            MobileAppType = ConvertToBAPIMobileAppType(mobileAppType);
            AcceptState = ConvertToBAPIAcceptState(acceptState);
            ActiveRequirements = ConvertToBAPIAppDataRequirements(activeRequirements);
            PendingRequirements = ConvertToBAPIAppDataRequirements(pendingRequirements);
        }
    }
}
