/*
 * Exposes a Noah 4 database interface, loaded by reflection from the assembly path in the server
 * settings, through the INoah4Export contract. The constructor loads and creates that interface
 * once and keeps it in _db. Most export methods forward straight to the matching _db call with
 * null as the last argument. Patient IDs are instead fetched by sending a command object through
 * the wrapper call.
 */
using NoahDataInterfaces;
using EVDERIA.ManagedDB;
using BRIVAVIK.Migrations.Commons;
using System;
using Action = NoahDataObjects.Action;
using Patient = NoahDataObjects.Patient;
using Session = NoahDataObjects.Session;
using System.Reflection;
using CoreUtil;

namespace BRIVAVIK.Migrations.Noah4
{
    public class IxdaviaMDB : INoah4Export, IDisposable
    {
        #region fields.

        private INoah4Database _db;

        #endregion fields.

        #region methods.
        private INoah4Database GetDefaultNoah4DBInterface()
        {
            string assemblyPath = ServerSettings.Instance.ManagedDatabaseInterface;
            INoah4Database returnValue = null;

            if (string.IsNullOrWhiteSpace(assemblyPath))
            {
                throw new Exception("Couldn't read database interfase assembly.");

            }

            // The loop does not stop at the first match, so a later matching type replaces an
            // earlier one.
            Assembly assembly = Assembly.LoadFrom(assemblyPath);
            foreach (Type type in assembly.GetTypes())
            {
                try
                {
                    if (type.GetInterface(typeof(INoah4Database).FullName) != null || type.GetInterface(typeof(INoah4UnBoundActionDatabase).FullName) != null)
                    {
                        returnValue = Activator.CreateInstance(type, null) as INoah4Database;
                    }
                }
                catch (Exception ex)
                {
                    // Wraps any failure from type inspection or creation, keeping the original as
                    // the inner exception.
                    throw new Exception("Couldn't create instance of db Interface", ex);
                }
            }

            // Null here means no type in the assembly implemented either interface.
            if (returnValue == null)
            {
                throw new Exception("INoah4Database interface not found on assembly");
            }

            return returnValue;
        }

        #endregion methods.

        #region Constructor.
        /// <summary>
        /// Constructor
        /// </summary>
        public IxdaviaMDB()
        {
            // Loading happens here, so creating this class throws when the setting is blank or the
            // assembly has no suitable type.
            _db = GetDefaultNoah4DBInterface();
        }
        #endregion constructor.

        #region INoah4Export.
        /// <summary>
        /// Left empty because all setup already happens in the constructor.
        /// </summary>
        public void Initialize()
        {
        }

        int[] INoah4Export.GetActionReferences(int actionID)
        {
            return _db.GetActionReferences(actionID, null);
        }

        public int[] GetAllPatientIDs()
        {
            //Retrieve IDs of all patients.
            IxdaviaCommand command = new IxdaviaCommand();
            command.CommandType = IxdaviaCommandType.GetClientIDs;
            // Held as object because the wrapper takes its argument by ref as object; the returned
            // NotificationData must be an int[] or the cast throws.
            System.Object cmd = command;
            return (int[])_db.HandleNoahDataObjectWrapper(ref cmd).NotificationData;
        }

        Action[] INoah4Export.GetActions(int sessionID)
        {
            return _db.GetActions(sessionID, null);
        }

        NoahDataObjects.PatientSetup[] INoah4Export.GetPatientSetupForCompanyModules(int moduleID)
        {
            return _db.GetPatientSetupForCompanyModules(moduleID, null);
        }

        Patient INoah4Export.GetPatient(int Client_ID)
        {
            return _db.GetPatient(Client_ID, null);
        }

        Session[] INoah4Export.GetSessions(int Client_ID)
        {
            return _db.GetSessions(Client_ID, null);
        }

        void INoah4Export.GetActionData(int actionID, out byte[] publicData, out byte[] privateData)
        {
            _db.GetActionData(actionID, out publicData, out privateData, null);
        }

        #endregion INoah4Export.

        #region IDisposable.
        /// <summary>
        /// The cast throws if the loaded instance does not implement IDisposable.
        /// </summary>
        void IDisposable.Dispose()
        {
            ((IDisposable)_db).Dispose();
        }
        #endregion IDisposable.
    }
}
