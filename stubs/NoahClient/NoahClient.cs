// Stand-in for the Noah client service, the process the business API (Privevex.Noah) connects to
// over .NET remoting. Usage: NoahClient.exe [port] (8200 by default). It listens on 127.0.0.1 only,
// publishes a NoahClientConnect at tcp://127.0.0.1:<port>/NoahClient, gives each connecting module
// its own connection (INoahClient) with an instance id, keeps in memory what it is given and raises
// its events back to every connected module. Its licence is one no app type matches (type Undefined),
// so the business API refuses every Initialize.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using Privevex.Noah.ClientIF;

namespace NoahClient
{
    public partial class NoahClientService : NoahClientConnect
    {
        private readonly object _lock = new object();
        private readonly Dictionary<int, Connection> _connections = new Dictionary<int, Connection>();
        private int _lastInstanceID;
        private TcpChannel _channel;

        // What the Noah client has been given; it starts empty.
        internal readonly List<IManufacture> Manufacturers = new List<IManufacture>();
        internal readonly List<IActionConverter> ActionConverters = new List<IActionConverter>();
        internal readonly List<IActionCategory> ActionCategories = new List<IActionCategory>();
        internal readonly List<IModuleCategory> ModuleCategories = new List<IModuleCategory>();
        internal readonly List<IModuleAlias> ModuleAliases = new List<IModuleAlias>();
        internal readonly List<IUnBoundAction> UnboundActions = new List<IUnBoundAction>();
        internal readonly List<IDataType> DataTypes = new List<IDataType>();
        internal readonly List<IProtocol> Protocols = new List<IProtocol>();

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8200;
            new NoahClientService().Start(port);
            Console.WriteLine("Noah client stand-in on tcp://127.0.0.1:{0}/{1}", port, URI);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(int port)
        {
            IDictionary properties = new Hashtable();
            properties["name"] = "NoahClient";
            properties["port"] = port;
            properties["bindTo"] = "127.0.0.1";
            BinaryServerFormatterSinkProvider serverSink = new BinaryServerFormatterSinkProvider();
            serverSink.TypeFilterLevel = TypeFilterLevel.Full;
            _channel = new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), serverSink);
            ChannelServices.RegisterChannel(_channel, false);
            RemotingServices.Marshal(this, URI);
        }

        public void Stop()
        {
            RemotingServices.Disconnect(this);
            _channel.StopListening(null);
            ChannelServices.UnregisterChannel(_channel);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public override INoahClient Connect(long AppType)
        {
            lock (_lock)
            {
                Connection connection = new Connection(this, ++_lastInstanceID, AppType);
                _connections.Add(connection.InstanceID, connection);
                Console.WriteLine("Module connected: instance {0}, app type {1}", connection.InstanceID, AppType);
                return connection;
            }
        }

        /// <summary>
        /// The instance ids of the modules connected now.
        /// </summary>
        public int[] ConnectedInstanceIDs
        {
            get { lock (_lock) return new List<int>(_connections.Keys).ToArray(); }
        }

        internal void Disconnect(int instanceID)
        {
            lock (_lock)
            {
                _connections.Remove(instanceID);
            }
            Console.WriteLine("Module disconnected: instance {0}", instanceID);
        }

        /// <summary>
        /// Raises an event to every connected module that asked for events. A module that cannot be
        /// reached any more is dropped; one whose handler fails stays connected. A change a module asked
        /// for is told to the other modules only (exceptInstanceID: the asking module's instance).
        /// </summary>
        public void RaiseEvent(INCEventArgs args, int exceptInstanceID = 0)
        {
            List<Connection> connections;
            lock (_lock)
            {
                connections = new List<Connection>(_connections.Values);
            }
            foreach (Connection connection in connections)
            {
                if (connection.EventSink == null || connection.InstanceID == exceptInstanceID)
                {
                    continue;
                }
                try
                {
                    connection.EventSink.NoahClientEventHandler(args);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Event {0} to instance {1} failed: {2}", args.EventType, connection.InstanceID, e.Message);
                    if (e is SocketException || e is RemotingException)
                    {
                        Disconnect(connection.InstanceID);
                    }
                }
            }
        }
    }

    /// <summary>
    /// One module's connection.
    /// </summary>
    partial class Connection : MarshalByRefObject, INoahClient
    {
        private readonly NoahClientService _service;
        private readonly StaticCmds _staticCommands;
        private readonly Settings _settings;

        public Connection(NoahClientService service, int instanceID, long appType)
        {
            _service = service;
            _settings = new Settings(service);
            _staticCommands = new StaticCmds(service);
            InstanceID = instanceID;
            AppType = appType;
        }

        public int InstanceID { get; private set; }
        public long AppType { get; private set; }
        internal INCEventSink EventSink { get; private set; }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Initialize(INCEventSink EventSink)
        {
            this.EventSink = EventSink;
        }

        public IStaticCmds StaticCommands
        {
            get { return _staticCommands; }
        }

        public ISettings Settings
        {
            get { return _settings; }
        }

        public IList<IManufacture> GetManufacturers()
        {
            lock (_service) return new List<IManufacture>(_service.Manufacturers);
        }

        public IList<IActionConverter> GetActionConverters()
        {
            lock (_service) return new List<IActionConverter>(_service.ActionConverters);
        }

        public IList<IActionCategory> GetActionCategories()
        {
            lock (_service) return new List<IActionCategory>(_service.ActionCategories);
        }

        public IList<IModuleCategory> GetModuleCategories()
        {
            lock (_service) return new List<IModuleCategory>(_service.ModuleCategories);
        }

        public IList<IModuleAlias> GetModuleAliases()
        {
            lock (_service) return new List<IModuleAlias>(_service.ModuleAliases);
        }

        public IList<IUnBoundAction> GetUnboundActions()
        {
            lock (_service) return new List<IUnBoundAction>(_service.UnboundActions);
        }

        public void Disconnect()
        {
            EventSink = null;
            _service.ReleasePatientLocks(this);
            _service.Disconnect(InstanceID);
        }
    }

    class Settings : MarshalByRefObject, ISettings
    {
        private readonly NoahClientService _service;

        public Settings(NoahClientService service)
        {
            _service = service;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public IList<IDataType> DataTypes
        {
            get { lock (_service) return new List<IDataType>(_service.DataTypes); }
        }

        public IList<IProtocol> Protocols
        {
            get { lock (_service) return new List<IProtocol>(_service.Protocols); }
        }
    }

    /// <summary>
    /// The commands that need no login: the licence here, more in the other files of the stand-in.
    /// </summary>
    partial class StaticCmds : MarshalByRefObject, IStaticCmds
    {
        private readonly NoahClientService _service;

        public StaticCmds(NoahClientService service)
        {
            _service = service;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// No licence: its type is Undefined (0), which no app type matches.
        /// </summary>
        public void GetLicenseInfo(out LicenseInfo LicenseInfo)
        {
            LicenseInfo = new LicenseInfo();
            LicenseInfo.CompanyLicense = new NCCompanyLicense();
            LicenseInfo.CompanyLicense.Name = "No licence (Noah client stand-in)";
            LicenseInfo.CompanyLicense.Versions = new BaseType[0];
            LicenseInfo.CompanyLicense.Language = new NCLanguage();
        }

        // Not served yet.
        public string NoahConsoleWebstationURL() { throw new NotSupportedException(); }
        public int GetInstanceID() { throw new NotSupportedException(); }
        public string ServerNameFromWSUrl { get { throw new NotSupportedException(); } }
    }
}
