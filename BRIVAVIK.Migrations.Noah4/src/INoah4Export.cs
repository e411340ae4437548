using NoahDataObjects;

namespace BRIVAVIK.Migrations.Commons
{
    /// <summary>
    /// Reads the patients of a Noah 4 database for migration: their sessions, actions, action data
    /// and references, and the patient setups of a module.
    /// </summary>
    public interface INoah4Export
    {
        void Initialize();
        int[] GetAllPatientIDs();
        Patient GetPatient(int Client_ID);
        Session[] GetSessions(int Client_ID);
        Action[] GetActions(int sessionID);
        void GetActionData(int actionID, out byte[] publicData, out byte[] privateData);
        int[] GetActionReferences(int actionID);
        PatientSetup[] GetPatientSetupForCompanyModules(int moduleID);
    }
}
