using System;
using System.Collections.Generic;
using Privevex.Noah.ClientIF;
using Microsoft.Win32;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// Delegate of communication.NewNoahClientEvent
    /// </summary>
    internal delegate void NoahClientToBSEventHandler(object source, BusinessAPIEventArg e);

    internal partial class communication : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// This static lock is shared by every instance, so access to the client is serialised
        /// across all connections in the process.
        /// </summary>
        internal static Object NoahClientAccessLocker = new Object();
        /// <summary>
        /// Backing connection for the _noahClient property; access to it should go through that
        /// property.
        /// </summary>
        public INoahClient _noahClient2;
        NoahClientConnect _connection;
        public int _noahClientInstanceId;
        IPatient _patient;
        ISettings _settings;
        /// <summary>
        /// These caches hold the server's reference lists, filled by the Get methods and the
        /// settings initialisation.
        /// </summary>
        public List<IActionCategory> _actionCategories;
        public List<IActionConverter> _actionConverters;
        public List<IDataType> _dataTypes;
        public List<IManufacture> _manufacturers;
        public List<IModuleAlias> _moduleAliases;
        public List<IModuleCategory> _moduleCategories;
        public List<IModule> _modules;
        public List<IProtocol> _protocols;
        public List<IUnBoundAction> _unBoundActions;
        IBSCallBack _callBack;
        /// <summary>
        /// It is volatile, because it is read on remoting callback threads while other threads set
        /// it.
        /// </summary>
        volatile bool _IgnoreEvents;

        /// <summary>
        /// Server events are relayed to business-layer subscribers through this event.
        /// </summary>
        internal event NoahClientToBSEventHandler NewNoahClientEvent;

        public INoahClient _noahClient
        {
            get
            {
                return default(INoahClient);
            }
            set
            { }
        }

        public communication(NoahAppType AppType)
        { }

        public communication(bool initClientHierarchy, NoahAppType AppType)
        { }

        /// <summary>
        /// ServerTCPPort is nullable, so leaving it out lets the connection choose its own port.
        /// </summary>
        public communication(bool initClientHierarchy, string ServerName, int? ServerTCPPort, NoahAppType AppType
                             , IBSCallBack callBack, string BPIToken, string IdPServerName, int IdPPortNo)
        { }

        public void ExerciseRemoting()
        { }

        public List<IRunningModuleDescr> RunningModules
        {
            get
            {
                return default(List<IRunningModuleDescr>);
            }
        }
        private void InitializeClientHierarchy()
        { }

        internal void GetManufactures()
        { }

        internal void GetActionConverters()
        { }

        internal void GetActionCategories()
        { }

        internal void GetModuleCategories()
        { }

        internal void GetModuleAliases()
        { }

        internal void GetUnboundActions()
        { }

        private void InitializeSettingsCollections()
        { }

        public void RefreashModuleList()
        { }

        /// <summary>
        /// Overridden because the class derives from MarshalByRefObject, whose remoting lifetime
        /// lease would otherwise let the proxy expire.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return default(object);
        }

        private void SetUpRemoting(string ServerName, int? ServerTCPPort, NoahAppType AppType,
                                   string BPIToken, string IdPServerName, int IdPPortNo)
        { }

        /// <summary>
        /// Tears down what SetUpRemoting set up.
        /// </summary>
        private void CloseRemoting()
        { }

        /// <summary>
        /// This is the entry point for server events; OnNewNoahClientEvent passes them on to
        /// NewNoahClientEvent.
        /// </summary>
        public void NoahClientEventHandler(INCEventArgs args)
        { }


        private void OnNewNoahClientEvent(BusinessAPIEventArg arg)
        { }

        public void Dispose()
        { }
    }
}
