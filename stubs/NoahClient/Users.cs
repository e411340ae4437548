// Stand-in for the Noah client service (see NoahClient.cs): its users and the user logged on, the
// manufacturer setups, the preferences, its language and region, each module's call context and what
// the calls without a login ask for. It keeps in memory what it is given (users through AddUser) and
// tells the other modules when a module changes the user.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using Privevex.Noah.ClientIF;

namespace NoahClient
{
    public partial class NoahClientService
    {
        private readonly List<UserAccount> _users = new List<UserAccount>();
        internal readonly Dictionary<int, Dictionary<string, IManufacturerSetup>> ManufacturerSetups = new Dictionary<int, Dictionary<string, IManufacturerSetup>>();
        internal readonly Dictionary<int, object> Preferences = new Dictionary<int, object>();
        internal int CurrentUserID;
        internal DateTime? TimeAllDisconnected;

        /// <summary>
        /// The language and region of the machine the Noah client runs on (the cultures' LCIDs).
        /// </summary>
        internal readonly int LanguageID = CultureInfo.CurrentUICulture.LCID;
        internal readonly int RegionID = CultureInfo.CurrentCulture.LCID;

        /// <summary>
        /// What the calls without a login report: the stand-in's own version for client and server.
        /// </summary>
        public NoahProperties Properties = new NoahProperties
        {
            ClientVersion = typeof(NoahClientService).Assembly.GetName().Version,
            ServerVersion = typeof(NoahClientService).Assembly.GetName().Version
        };

        /// <summary>
        /// Gives the Noah client a user who can log on with the password; a user without a GUID gets one.
        /// </summary>
        public void AddUser(UserData User, object Password)
        {
            if (User.UserGUID == null)
            {
                User.UserGUID = Guid.NewGuid().ToString();
            }
            lock (this) _users.Add(new UserAccount { User = User, Password = Password });
        }

        internal UserData FindUser(Predicate<UserData> match)
        {
            lock (this)
            {
                UserAccount account = _users.Find(a => match(a.User));
                return account == null ? null : account.User;
            }
        }

        /// <summary>
        /// The user with the login name and password, in the tenant when one is given (not Guid.Empty).
        /// </summary>
        internal bool Login(string LoginName, object Password, Guid TenantId, out int UserID)
        {
            lock (this)
            {
                UserAccount account = _users.Find(a => string.Equals(a.User.LoginName, LoginName, StringComparison.OrdinalIgnoreCase)
                    && Equals(a.Password, Password) && (TenantId == Guid.Empty || a.User.TenantId == TenantId));
                UserID = account == null ? 0 : account.User.ID;
                return account != null;
            }
        }

        private class UserAccount
        {
            public UserData User;
            public object Password;
        }
    }

    partial class Connection
    {
        public object CallContext { get; set; }

        public int LanguageID
        {
            get { return _service.LanguageID; }
        }

        public int RegionID
        {
            get { return _service.RegionID; }
        }

        public IUser GetUser(NCUserOption Option)
        {
            int userID = _service.CurrentUserID;
            return userID == 0 ? null : _service.FindUser(u => u.ID == userID);
        }

        public IUser GetUser(string LoginName)
        {
            return _service.FindUser(u => string.Equals(u.LoginName, LoginName, StringComparison.OrdinalIgnoreCase));
        }

        public NCUsers GetUsers()
        {
            return new Users(_service);
        }

        /// <summary>
        /// Logs the user on; false for an ID no user has.
        /// </summary>
        public bool SetCurrentUserID(int UserID)
        {
            if (_service.FindUser(u => u.ID == UserID) == null)
            {
                return false;
            }
            _service.CurrentUserID = UserID;
            Console.WriteLine("User {0} logged on by instance {1}", UserID, InstanceID);
            _service.RaiseEvent(new NCEventArgs(NCEventType.UserChanged), InstanceID);
            return true;
        }

        /// <summary>
        /// The stand-in has one session, so logging off this device or all sessions both log the user off.
        /// </summary>
        public void LogOff(NCUserLogOff LogOff)
        {
            _service.CurrentUserID = 0;
            Console.WriteLine("User logged off by instance {0} ({1})", InstanceID, LogOff);
            _service.RaiseEvent(new NCEventArgs(NCEventType.UserChanged), InstanceID);
        }

        public void ChangeEmail(string Email)
        {
            UserData user = (UserData)GetUser(NCUserOption.eUserCurrent);
            if (user == null)
            {
                throw new InvalidOperationException("No user is logged on.");
            }
            lock (_service) user.Email = Email;
        }

        public void GetPreference(int ID, out object Preference)
        {
            lock (_service)
            {
                _service.Preferences.TryGetValue(ID, out Preference);
            }
        }

        /// <summary>
        /// A preference that is there already is replaced only when AllowUpdate is set.
        /// </summary>
        public void SetPreference(int ID, object Preference, bool AllowUpdate)
        {
            lock (_service)
            {
                if (!AllowUpdate && _service.Preferences.ContainsKey(ID))
                {
                    throw new InvalidOperationException("Preference " + ID + " already exists.");
                }
                _service.Preferences[ID] = Preference;
            }
        }
    }

    partial class StaticCmds
    {
        public bool GetCurrentUserID(out object UserID)
        {
            int userID = _service.CurrentUserID;
            UserID = userID == 0 ? null : (object)userID;
            return userID != 0;
        }

        public string GetUserEmailOfOkUser(Guid UserAccountID)
        {
            UserData user = _service.FindUser(u => new Guid(u.UserGUID) == UserAccountID);
            return user == null ? null : user.Email;
        }

        public void GetManufacturerSetupKeys(int ManufacturerID, out object[] Keys)
        {
            lock (_service)
            {
                Dictionary<string, IManufacturerSetup> setups;
                Keys = _service.ManufacturerSetups.TryGetValue(ManufacturerID, out setups)
                    ? new List<string>(setups.Keys).ToArray() : new object[0];
            }
        }

        /// <summary>
        /// The setups kept under the keys (all the manufacturer's when Keys is null); keys not kept are left out.
        /// </summary>
        public void GetManufacturerSetupKeysEx(int ManufacturerID, string[] Keys, out IManufacturerSetup[] Results)
        {
            lock (_service)
            {
                List<IManufacturerSetup> results = new List<IManufacturerSetup>();
                Dictionary<string, IManufacturerSetup> setups;
                if (_service.ManufacturerSetups.TryGetValue(ManufacturerID, out setups))
                {
                    foreach (string key in Keys ?? new List<string>(setups.Keys).ToArray())
                    {
                        IManufacturerSetup setup;
                        if (setups.TryGetValue(key, out setup))
                        {
                            results.Add(setup);
                        }
                    }
                }
                Results = results.ToArray();
            }
        }

        public void DelManufacturerSetup(int ManufacturerID, string Key)
        {
            lock (_service)
            {
                Dictionary<string, IManufacturerSetup> setups;
                if (_service.ManufacturerSetups.TryGetValue(ManufacturerID, out setups))
                {
                    setups.Remove(Key);
                }
            }
        }

        public void PutManufacturerSetupEx(IManufacturerSetup[] Data)
        {
            lock (_service)
            {
                foreach (IManufacturerSetup setup in Data)
                {
                    Dictionary<string, IManufacturerSetup> setups;
                    if (!_service.ManufacturerSetups.TryGetValue(setup.ManufacturerID, out setups))
                    {
                        setups = new Dictionary<string, IManufacturerSetup>();
                        _service.ManufacturerSetups.Add(setup.ManufacturerID, setups);
                    }
                    setups[setup.Key] = setup;
                }
            }
        }

        public NoahProperties GetNoahProperties()
        {
            return _service.Properties;
        }

        /// <summary>
        /// The user logged on, the current patient of the connection that made one current last (kept
        /// after it disconnects, as the user is) and the server (the machine the stand-in runs on);
        /// SetTimeAllDisconnected keeps now as the time all modules were disconnected.
        /// </summary>
        public void GetNoahClientData(out int CurrentUserID, out string CurrentUserName, out int CurrentPatientID,
                                      out string CurrentPatientName, out string ServerName, bool SetTimeAllDisconnected)
        {
            int userID = _service.CurrentUserID;
            UserData user = userID == 0 ? null : _service.FindUser(u => u.ID == userID);
            CurrentUserID = userID;
            CurrentUserName = user == null ? null : user.Name;
            Connection patientConnection = _service.CurrentPatientConnection;
            PatientData patient;
            lock (_service) patient = patientConnection == null ? null : _service.FindPatient(patientConnection.CurrentPatientID);
            object firstName = null, lastName = null;
            if (patient != null)
            {
                patient.Fields.TryGetValue("FirstName", out firstName);
                patient.Fields.TryGetValue("LastName", out lastName);
            }
            CurrentPatientID = patient == null ? 0 : patient.PatientID;
            CurrentPatientName = patient == null ? null : (firstName + " " + lastName).Trim();
            ServerName = Dns.GetHostName();
            if (SetTimeAllDisconnected)
            {
                _service.TimeAllDisconnected = DateTime.Now;
            }
        }
    }

    /// <summary>
    /// The Noah client's users as a module sees them: the login check.
    /// </summary>
    class Users : MarshalByRefObject, NCUsers
    {
        private readonly NoahClientService _service;

        public Users(NoahClientService service)
        {
            _service = service;
        }

        public bool Login(string LoginName, object Password, Guid TenantId, out int UserID)
        {
            return _service.Login(LoginName, Password, TenantId, out UserID);
        }
    }
}
