// Stand-in for the Noah client service (continued): the HIPAA log, mobile configuration, app
// permissions and accept states, provisioning, mobile services, dashboard alerts, remote host names,
// console actions, notifications and messages to the other clients, data access without login, and
// the engine commands of the software update and the remote log (file transfer in chunks). All of it
// kept in memory.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using NoahSystemCS_SharedLib;
using Privevex.Noah.ClientIF;
using Privevex.Noah.ReportTemplatesRelease3;

namespace NoahClient
{
    public partial class NoahClientService
    {
        /// <summary>
        /// The size of one chunk of a file transfer.
        /// </summary>
        public const int ChunkSize = 64 * 1024;

        /// <summary>
        /// The Noah server's files the software update and the remote log fetch, by name.
        /// </summary>
        public readonly Dictionary<string, byte[]> ServerFiles = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// The server file of the Noah update (null: none).
        /// </summary>
        public string NoahUpdateFile;
        /// <summary>
        /// The module updates by module name: version and server file.
        /// </summary>
        public readonly Dictionary<string, KeyValuePair<string, string>> ModuleUpdates = new Dictionary<string, KeyValuePair<string, string>>();
        /// <summary>
        /// The report template administrators (DataAccessNoLogin).
        /// </summary>
        public ReportTemplateAdmins ReportTemplateAdmins = new ReportTemplateAdmins(null);
        /// <summary>
        /// What the stand-in logged; the remote log collects it.
        /// </summary>
        public readonly List<string> LogLines = new List<string>();

        internal bool HIPAALogEnabled;
        internal readonly List<HIPAALogRecord> HIPAALog = new List<HIPAALogRecord>();
        internal IMobileCnf MobileCnf = new MobileCnfData();
        internal readonly Dictionary<int, IMobileCnf> InstanceAppAccess = new Dictionary<int, IMobileCnf>();
        internal readonly Dictionary<int, SortedSet<int>> AppAccessRights = new Dictionary<int, SortedSet<int>>();
        internal readonly SortedSet<int> AppPermissions = new SortedSet<int>();
        internal readonly Dictionary<int, Dictionary<int, AcceptState>> AcceptStates = new Dictionary<int, Dictionary<int, AcceptState>>();
        internal readonly List<MobileAppData> MobileApps = new List<MobileAppData>();
        internal bool MobileAppEditPatients;
        internal bool INetRunning;
        internal bool LocalRunning;
        internal readonly List<DashboardAlert> Alerts = new List<DashboardAlert>();
        internal readonly HashSet<Guid> ArchivedAlerts = new HashSet<Guid>();
        internal long LastAlertSerialNumber;
        internal readonly HashSet<string> HostNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        internal readonly List<object> Notifications = new List<object>();
        internal readonly HashSet<string> ModuleUpdatesNotValid = new HashSet<string>();

        /// <summary>
        /// The business systems announced (PreInit), by app type.
        /// </summary>
        public readonly Dictionary<NoahAppType, IBSCallBack> BusinessSystems = new Dictionary<NoahAppType, IBSCallBack>();

        public override bool PreInit(NoahAppType AppType, IBSCallBack CallBack)
        {
            lock (BusinessSystems) BusinessSystems[AppType] = CallBack;
            Log("Business system {0} announced", AppType);
            return true;
        }

        public override bool PreUninit(NoahAppType AppType)
        {
            lock (BusinessSystems) return BusinessSystems.Remove(AppType);
        }

        internal void Log(string format, params object[] args)
        {
            string line = DateTime.Now.ToString("s") + " " + string.Format(format, args);
            Console.WriteLine(line);
            lock (LogLines) LogLines.Add(line);
        }
    }

    partial class Connection
    {
        public void HIPAALogEnable(bool Enable)
        {
            _service.HIPAALogEnabled = Enable;
        }

        /// <summary>
        /// Logged only while the HIPAA log is enabled; the time, user, computer and version are the
        /// Noah client's.
        /// </summary>
        public void HIPAALogActivity(HIPAAActivityInf ActivityInf, string Notes, object ProprietaryData)
        {
            lock (_service)
            {
                if (!_service.HIPAALogEnabled)
                {
                    return;
                }
                _service.HIPAALog.Add(new HIPAALogRecord
                {
                    Time = DateTime.Now,
                    NoahUser = _service.CurrentUserID.ToString(),
                    ComputerName = Environment.MachineName,
                    NoahVersion = typeof(NoahClientService).Assembly.GetName().Version.ToString(),
                    ActivityInf = ActivityInf,
                    Notes = Notes,
                    ProprietaryData = ProprietaryData
                });
            }
        }

        /// <summary>
        /// The stand-in archives nothing: an archive file gives no entries.
        /// </summary>
        public HIPAALogRecord[] HIPAALogRetrieveRecs(DateTime StartDate, DateTime StopDate, string ArchiveFile)
        {
            lock (_service)
            {
                if (ArchiveFile != null)
                {
                    return new HIPAALogRecord[0];
                }
                return _service.HIPAALog.Where(r => r.Time >= StartDate && r.Time <= StopDate).ToArray();
            }
        }

        public IMobileApp[] GetMobileApps()
        {
            lock (_service) return _service.MobileApps.ToArray();
        }

        public void MobileAppEditPatientsEnable(bool Enable)
        {
            _service.MobileAppEditPatients = Enable;
        }

        public void RestartMobileServices(bool INet, bool Local)
        {
            SetMobileServicesRunningState(INet ? true : (bool?)null, Local ? true : (bool?)null);
        }

        /// <summary>
        /// null leaves a service as it is; a change raises its event.
        /// </summary>
        public void SetMobileServicesRunningState(bool? INetStart, bool? LocalStart)
        {
            if (INetStart != null && INetStart.Value != _service.INetRunning)
            {
                _service.INetRunning = INetStart.Value;
                _service.RaiseEvent(new NCEventArgs(INetStart.Value ? NCEventType.MobileInternetEnabled : NCEventType.MobileInternetDisabled));
            }
            if (LocalStart != null && LocalStart.Value != _service.LocalRunning)
            {
                _service.LocalRunning = LocalStart.Value;
                _service.RaiseEvent(new NCEventArgs(LocalStart.Value ? NCEventType.MobileLANEnabled : NCEventType.MobileLANDisabled));
            }
        }

        public void GetMobileServicesRunningState(out bool INetRunning, out bool LocalRunning)
        {
            INetRunning = _service.INetRunning;
            LocalRunning = _service.LocalRunning;
        }

        /// <summary>
        /// A service app's requirements wait as its pending requirements; an app not known yet is
        /// added as a service app.
        /// </summary>
        public void PutServiceAppDataRequirements(int ModuleID, AppDataRequirements Requirements)
        {
            NCEventType eventType = NCEventType.MobileAppUpdated;
            lock (_service)
            {
                MobileAppData app = _service.MobileApps.FirstOrDefault(a => a.ModuleID == ModuleID);
                if (app == null)
                {
                    // 5: a service app.
                    app = new MobileAppData { ModuleID = ModuleID, MobileAppType = (MobileAppType)5 };
                    _service.MobileApps.Add(app);
                    eventType = NCEventType.MobileAppAdded;
                }
                app.Version = Requirements.Version;
                app.PendingRequirements = Requirements;
            }
            _service.RaiseEvent(new NCEventArgs(eventType));
        }

        public bool IsHostNameAvailable(string HostName)
        {
            lock (_service) return !_service.HostNames.Contains(HostName);
        }

        public void AddHostNameToRemoteHost(string HostName)
        {
            lock (_service) _service.HostNames.Add(HostName);
        }

        public void DeleteHostNameForRemoteHost(string HostName)
        {
            lock (_service) _service.HostNames.Remove(HostName);
        }

        public INameManagement NameManagement
        {
            get { return new NameManagementCmds(_service); }
        }

        public void NoahConsoleActionRequest(NoahConsoleAction Action, NoahConsoleActionIcon Icon, string Text, int Timeout)
        {
            _service.Log("Console action {0} ({1}, {2} ms) from instance {3}: {4}", Action, Icon, Timeout, InstanceID, Text);
        }

        public void SendNotification(object Notification)
        {
            lock (_service) _service.Notifications.Add(Notification);
            _service.Log("Notification from instance {0}: {1}", InstanceID, Notification);
        }

        public void MsgToAllNoahClients(bool ExcludeRequester, string Msg)
        {
            _service.Log("Message from instance {0} to all clients: {1}", InstanceID, Msg);
            _service.RaiseEvent(new NCMessageEventArgs(Msg, InstanceID), ExcludeRequester ? InstanceID : 0);
        }

        /// <summary>
        /// Every other client is told it must disconnect.
        /// </summary>
        public void RequestNoahClientsToDisconnect()
        {
            _service.Log("Instance {0} requests the other clients to disconnect", InstanceID);
            _service.RaiseEvent(new NCEventArgs(NCEventType.MustDisconnect), InstanceID);
        }

        public int GetNumberOfConnectedNoahClients()
        {
            return _service.ConnectedInstanceIDs.Length;
        }

        /// <summary>
        /// The clients connected to this Noah client, which runs on this machine and listens on
        /// 127.0.0.1 only.
        /// </summary>
        public PcClientInfo[] GetListOfConnectedPcClients()
        {
            return _service.ConnectedInstanceIDs.Select(id => new PcClientInfo
            {
                ComputerName = Environment.MachineName,
                IpAddress = "127.0.0.1",
                ProcessId = Process.GetCurrentProcess().Id
            }).ToArray();
        }

        /// <summary>
        /// The report template administrators: a request that names some stores them, and the reply
        /// carries those kept, one login name a line.
        /// </summary>
        public NoahDataWrapper DataAccessNoLogin(ref object Obj)
        {
            ReportTemplateAdmins admins = Obj as ReportTemplateAdmins;
            if (admins == null)
            {
                return null;
            }
            lock (_service)
            {
                if (admins.Admins.Count > 0)
                {
                    _service.ReportTemplateAdmins = admins;
                }
                return new NoahDataWrapper
                {
                    ObjType = typeof(ReportTemplateAdmins).FullName,
                    DataBytes = Encoding.UTF8.GetBytes(string.Join("\n", _service.ReportTemplateAdmins.Admins))
                };
            }
        }

        public object Noah4EngineCommand(Noah4EngineCommandEnum Cmd, object Data)
        {
            object[] args = Data as object[];
            lock (_service)
            {
                switch (Cmd)
                {
                    case Noah4EngineCommandEnum.GetNumberOfChuncksFromFile:
                        {
                            byte[] file;
                            if (!_service.ServerFiles.TryGetValue((string)Data, out file))
                            {
                                return 0;
                            }
                            return (file.Length + NoahClientService.ChunkSize - 1) / NoahClientService.ChunkSize;
                        }
                    case Noah4EngineCommandEnum.GetChunckFromFile:
                        {
                            byte[] file = _service.ServerFiles[(string)args[0]];
                            int start = (int)args[1] * NoahClientService.ChunkSize;
                            byte[] chunk = new byte[Math.Min(NoahClientService.ChunkSize, file.Length - start)];
                            Array.Copy(file, start, chunk, 0, chunk.Length);
                            return chunk;
                        }
                    case Noah4EngineCommandEnum.CollectFile:
                        lock (_service.LogLines)
                        {
                            _service.ServerFiles[(string)Data] = Encoding.UTF8.GetBytes(string.Join(Environment.NewLine, _service.LogLines) + Environment.NewLine);
                        }
                        return Data;
                    case Noah4EngineCommandEnum.GetNoahUpdateFile:
                        return _service.NoahUpdateFile;
                    case Noah4EngineCommandEnum.GetNoahModuleUpdateFile:
                        {
                            // A module update newer than the version given and not refused on this PC.
                            KeyValuePair<string, string> update;
                            if (!_service.ModuleUpdates.TryGetValue((string)args[0], out update)
                                || new Version(update.Key) <= new Version((string)args[1])
                                || _service.ModuleUpdatesNotValid.Contains(args[0] + "/" + update.Key))
                            {
                                return null;
                            }
                            return update.Value;
                        }
                    case Noah4EngineCommandEnum.SetNoahModuleUpdateFileNotValidForPC:
                        _service.ModuleUpdatesNotValid.Add(args[0] + "/" + args[1]);
                        return null;
                }
            }
            throw new NotSupportedException(Cmd.ToString());
        }
    }

    /// <summary>
    /// The host names kept for remote access.
    /// </summary>
    class NameManagementCmds : MarshalByRefObject, INameManagement
    {
        private readonly NoahClientService _service;

        public NameManagementCmds(NoahClientService service)
        {
            _service = service;
        }

        public string[] GetHostNames()
        {
            lock (_service) return _service.HostNames.ToArray();
        }
    }

    partial class StaticCmds
    {
        /// <summary>
        /// Permission lists come as the business API writes them (",3,7,"); they are answered as
        /// "name,[3,7]".
        /// </summary>
        private static IEnumerable<int> ParseIDs(string ids)
        {
            return (ids ?? "").Split(',').Where(id => id.Trim().Length > 0).Select(id => int.Parse(id.Trim()));
        }

        private static string FormatIDs(string name, IEnumerable<int> ids)
        {
            return name + ",[" + string.Join(",", ids) + "]";
        }

        public void PutAppAccessRight(int ModuleID, string AppPermissions)
        {
            lock (_service)
            {
                SortedSet<int> rights;
                if (!_service.AppAccessRights.TryGetValue(ModuleID, out rights))
                {
                    _service.AppAccessRights[ModuleID] = rights = new SortedSet<int>();
                }
                rights.UnionWith(ParseIDs(AppPermissions));
            }
        }

        public void GetAppAccessRight(int ModuleID, out string AppPermissions)
        {
            lock (_service)
            {
                SortedSet<int> rights;
                _service.AppAccessRights.TryGetValue(ModuleID, out rights);
                AppPermissions = FormatIDs(ModuleID.ToString(), rights ?? new SortedSet<int>());
            }
        }

        public void DelAppAccessRight(int ModuleID, string AppPermissions)
        {
            lock (_service)
            {
                SortedSet<int> rights;
                if (_service.AppAccessRights.TryGetValue(ModuleID, out rights))
                {
                    rights.ExceptWith(ParseIDs(AppPermissions));
                }
            }
        }

        public void PutAppPermissions(string AppPermissions)
        {
            lock (_service) _service.AppPermissions.UnionWith(ParseIDs(AppPermissions));
        }

        public void GetAppPermissions(out string AppPermissions)
        {
            lock (_service) AppPermissions = FormatIDs("AppPermissions", _service.AppPermissions);
        }

        public void DelAppPermissions(string AppPermissions)
        {
            lock (_service) _service.AppPermissions.ExceptWith(ParseIDs(AppPermissions));
        }

        public void PutAcceptState(int InstanceID, AcceptState State)
        {
            lock (_service)
            {
                Dictionary<int, AcceptState> states;
                if (!_service.AcceptStates.TryGetValue(InstanceID, out states))
                {
                    _service.AcceptStates[InstanceID] = states = new Dictionary<int, AcceptState>();
                }
                states[State.ID] = State;
            }
        }

        public void GetMobileCnf(out IMobileCnf Cnf)
        {
            lock (_service) Cnf = _service.MobileCnf;
        }

        public void PutMobileCnf(IMobileCnf Cnf)
        {
            lock (_service) _service.MobileCnf = Cnf;
        }

        /// <summary>
        /// Keeps the mobile configuration put last as the instance's app access.
        /// </summary>
        public void SaveInstanceAppAccess(ref int InstanceID)
        {
            lock (_service) _service.InstanceAppAccess[InstanceID] = _service.MobileCnf;
        }

        /// <summary>
        /// A new provisioning code for the configured app: reached at this Noah client on the LAN
        /// port, valid for the configured confirm code timeout (minutes).
        /// </summary>
        public void ProvisionCreate(out IProvision2 Provision)
        {
            Random random = new Random();
            byte[] salt = new byte[16];
            random.NextBytes(salt);
            lock (_service)
            {
                IMobileCnf cnf = _service.MobileCnf;
                Provision = new Provision2Data
                {
                    Salt = Convert.ToBase64String(salt),
                    Address = "127.0.0.1",
                    PortNo = cnf.LANPort,
                    AccessCode = random.Next(1000000).ToString("D6"),
                    Expiration = DateTime.Now.AddMinutes(cnf.ConfirmCodeTimeout),
                    AppName = cnf.RequireAccept == NCAppAccessLevel.APP_ACCESS_REMOTE ? cnf.InetAppName
                        : cnf.RequireAccept == NCAppAccessLevel.APP_ACCESS_LAN ? cnf.LANAppName : cnf.SuiteAppName,
                    AccessLevel = cnf.RequireAccept
                };
            }
        }

        /// <summary>
        /// The alerts archived or not as asked, added between the two times.
        /// </summary>
        public void GetDashboardAlerts(out object Alerts, IDashboardAlertSearchOptions SearchOptions)
        {
            lock (_service)
            {
                Alerts = _service.Alerts.Where(a => _service.ArchivedAlerts.Contains(a.GUID) == SearchOptions.Archived
                    && a.AddedTimestamp >= SearchOptions.DateStart && a.AddedTimestamp <= SearchOptions.DateEnd)
                    .Cast<IDashboardAlert>().ToArray();
            }
        }

        /// <summary>
        /// A new alert gets its serial number, its GUID when it has none, and the time it is added.
        /// </summary>
        public void AddDashboardAlert(IDashboardAlert Alert)
        {
            DashboardAlert alert = (DashboardAlert)Alert;
            lock (_service)
            {
                alert.AlertSerialNumber = ++_service.LastAlertSerialNumber;
                if (alert.GUID == Guid.Empty)
                {
                    alert.GUID = Guid.NewGuid();
                }
                alert.AddedTimestamp = alert.LastUpdateTimestamp = DateTime.UtcNow;
                _service.Alerts.Add(alert);
            }
            _service.RaiseEvent(new NCEventArgs(NCEventType.AlertAdded) { DashboardAlert = alert });
        }

        public void UpdateDashboardAlert(IDashboardAlert Alert)
        {
            DashboardAlert alert = (DashboardAlert)Alert;
            lock (_service)
            {
                int index = _service.Alerts.FindIndex(a => a.GUID == alert.GUID);
                if (index < 0)
                {
                    throw new ArgumentException("No dashboard alert " + alert.GUID);
                }
                alert.AlertSerialNumber = _service.Alerts[index].AlertSerialNumber;
                alert.AddedTimestamp = _service.Alerts[index].AddedTimestamp;
                alert.LastUpdateTimestamp = DateTime.UtcNow;
                _service.Alerts[index] = alert;
            }
            _service.RaiseEvent(new NCEventArgs(NCEventType.AlertUpdated) { DashboardAlert = alert });
        }

        public void ArchiveDashboardAlert(Guid AlertGUID)
        {
            DashboardAlert alert;
            lock (_service)
            {
                alert = _service.Alerts.FirstOrDefault(a => a.GUID == AlertGUID);
                if (alert == null)
                {
                    throw new ArgumentException("No dashboard alert " + AlertGUID);
                }
                _service.ArchivedAlerts.Add(AlertGUID);
            }
            _service.RaiseEvent(new NCEventArgs(NCEventType.AlertArchived) { DashboardAlert = alert });
        }
    }
}
