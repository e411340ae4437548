// Stand-in for the Noah 4 server SDK's NoahDataInterfaces: the interface a database layer that the
// Noah server loads implements, with the members AccesDB implements.
using System;
using NoahDataObjects;
using Action = NoahDataObjects.Action;

namespace NoahDataInterfaces
{
    public interface INoah4Database
    {
        Patient GetPatient(int clientID, object callContext);
        DatabaseNotification HandleNoahDataObjectWrapper(ref Object noahDataObjectWrapper);
        void PutClient2(Patient client);
        void QueryClient(Patient queryClient, ref Patient[] clients);
        void QueryClientCount(Patient queryClient, out int count);
        PatientSetup[] GetPatientSetupForCompanyModules(int moduleID, object callContext);
        PatientSetup[] GetPatientsSetup(int patientId, int moduleID, object callContext);
        byte[] GetPatientSetup(int clientID, int moduleID, object callContext);
        void PutPatientSetup(int clientID, int moduleID, byte[] setupData, object callContext);
        void DeletePatientSetup(int clientID, int moduleID, object callContext);
        User GetUser(int userId, object callContext);
        byte[] GetUserSetup(int userID, int moduleID, object callContext);
        void PutUserSetup(int userID, int moduleID, byte[] setupData, object callContext);
        void DeleteUserSetup(int userID, int moduleID, object callContext);
        Action[] GetActions(int sessionID, object callContext);
        void PutAction(ref Action action, byte[] publicData, byte[] privateData, object callContext);
        void DeleteAction(int actionId, object callContext);
        void ArchiveAction(int actionId, object callContext);
        void DeleteArchivedActions(int actionId, object callContext);
        void GetActionData(int actionID, out byte[] publicData, out byte[] privateData, object callContext);
        int[] GetActionReferences(int actionID, object callContext);
        Action GetAction(int actionID, object callContext);
        void PutActionReferences(int actionID, int[] actionReferences, object callContext);
        void DeleteActionReferences(int actionID, object callContext);
        Session[] GetSessions(int clientID, object callContext);
        Session GetSession(int SessionID, object callContext);
        void PutSession(ref Session session, object callContext);
        void DeleteSession(int sessionID, object callContext);
        Action[] GetActionCollection(int moduleID, object callContext);
        int GetActionCollectionCount(int moduleID, object callContext);
        void DeletePatientIdentification(int patientId, int manufactureID, string identification, object callContext);
        Action[] GetArchivedActions(int actionId, object callContext);
        int GetArchivedActionsCount(int actionId, object callContext);
        int[] GetPatientFromIdentification(string identification, int manufactureID, object callContext);
        byte[] GetPreference(int id, object callContext);
        void PutPatientIdentification(int patientId, int manufactureID, string identification, object callContext);
        ManufacturerSetup[] GetManufacturerSetup(int manufacturerid, string[] keys, object callContext);
        string[] GetManufacturerSetupKeys(int manufacturerid, object callContext);
        void PutManufacturerSetup(ManufacturerSetup[] setupdata, object callContext);
        void SetNotificationCallback(DatabaselayerNotification callback);
        void SetPreference(int id, byte[] preference, bool bAllowUpdate, object callContext);
    }

    /// <summary>The database layer's interface for unbound actions; the export only looks for it by name.</summary>
    public interface INoah4UnBoundActionDatabase
    {
    }
}
