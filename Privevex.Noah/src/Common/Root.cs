/*
 * Root keeps the link between the business API and one Noah client. Initialize stores the event
 * handler and module ID, connects through the connection object that BusinessAPI.communication
 * supplies, then registers an EventDelegator as the client's event sink and reads the client's
 * settings. The delegator passes each client event on to the stored handler. Dispose undoes the
 * connection, but only if one was made.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Lifetime;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.Common
{
    /// <summary>
    /// Receives the Noah client's events that Root passes on.
    /// </summary>
    internal delegate void RootEventHandler(INCEventArgs args);

    internal partial class Root : IDisposable
    {
        #region local fields

        /// <summary>
        /// Read by EventDelegator each time an event arrives; while it is null, client events are
        /// dropped.
        /// </summary>
        internal RootEventHandler _moduleServerCallBack;

        /// <summary>
        /// Kept from construction and not changed afterwards.
        /// </summary>
        private int _InstanceID = 0;
        /// <summary>
        /// Becomes true only after Connect has returned, so CloseRemoting does nothing when Dispose
        /// is called before Initialize, when Connect threw, or when Dispose is called a second
        /// time.
        /// </summary>
        private bool _remotingInitialized = false;

        /// <summary>
        /// Instance of local DataMapper of current execution environment. The way this is done should
        /// be pattern independent
        /// </summary>
        private INoahClient _noahClientInstance = null;
        private NoahClientConnect _noahClientRemotingConnection = null;

        /// <summary>
        /// Created in InstanceSetup and cleared in CloseRemoting; the client holds it as its event
        /// sink between those two points.
        /// </summary>
        private EventDelegator _eventDelegator = null;
        private ISettings _settingsReference;
        private int _moduleID = 0;

        internal const int _LOCK_TIMEOUT = 30000;
        internal const int _DEADLOCK_VICTIM_RETRY_COUNT = 3;

        /// <summary>
        /// False while ETag generation on field-content events is suspended.
        /// </summary>
        internal bool ETagGenerationOn = true;
        #endregion
        #region local properties

        internal INoahClient NoahClientInstance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _noahClientInstance; }
        }

        internal ISettings SettingsReference
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _settingsReference; }
        }

        internal int ModuleID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _moduleID; }
        }
        #endregion

        #region INTERNAL METHODS

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Root(int InstanceID)
        {
            this._InstanceID = InstanceID;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Initialize(RootEventHandler eventHandler, int moduleID)
        {
            // The handler is stored before the client gets the sink in InstanceSetup, so any event
            // the client sends from then on finds a callback.
            _moduleServerCallBack = eventHandler;
            _moduleID = moduleID;
            // Must run before InstanceSetup, which calls into _noahClientInstance; that field
            // stays null until Connect returns.
            SetUpRemoting();
            InstanceSetup();
        }

        /// <summary>
        /// Connects to the Noah client where the business API's settings point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetUpRemoting()
        {
            _noahClientRemotingConnection = Privevex.Noah.BusinessAPI.communication.GetNoahClientConnect(null, null);
            _noahClientInstance = _noahClientRemotingConnection.Connect((long)Privevex.Noah.BusinessAPI.communication.AppType);
            // Set only after Connect succeeds, so a failed connect leaves nothing for
            // CloseRemoting to disconnect.
            _remotingInitialized = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseRemoting()
        {
            if (!_remotingInitialized)
            {
                return;
            }
            // The client is disconnected before its references are cleared, and the flag is reset
            // last so a later Dispose returns early.
            _noahClientInstance.Disconnect();
            _noahClientInstance = null;
            _noahClientRemotingConnection = null;
            _eventDelegator = null;
            _remotingInitialized = false;
        }

        /// <summary>
        /// Has the client send its events to the event delegator, and takes its settings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InstanceSetup()
        {
            // The delegator keeps this Root and reads the callback at event time, so a handler
            // changed later is still honoured.
            _eventDelegator = new EventDelegator(this);
            _noahClientInstance.Initialize(_eventDelegator);
            // Read only after the client has been initialized with the sink.
            _settingsReference = _noahClientInstance.Settings;
        }

        #endregion

        #region PUBLIC FUNCTIONS

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            CloseRemoting();
        }

        #endregion

        #region CHILD CLASSES

        internal class EventDelegator : MarshalByRefObject, INCEventSink
        {
            #region fields

            private Root _root;

            #endregion
            #region CONSTRUCTOR

            [MethodImpl(MethodImplOptions.NoInlining)]
            public EventDelegator(Root root)
            {
                _root = root;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override object InitializeLifetimeService()
            {
                // Returning null gives this remoting object no lease, so the sink the client holds
                // does not expire while the application domain lives.
                return null;
            }

            #endregion

            #region PUBLIC METHODS

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void NoahClientEventHandler(INCEventArgs args)
            {
                // The callback is copied to a local, so it cannot turn null between the check and
                // the call if another thread clears the field.
                RootEventHandler callBack = _root._moduleServerCallBack;
                if (callBack != null)
                {
                    callBack(args);
                }
            }

            #endregion
        }
        #endregion
    }
}
