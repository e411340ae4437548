using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using NoahClient;
using Privevex.Noah.BusinessAPI;
using Xunit;
using NCEventArgs = Privevex.Noah.ClientIF.NCEventArgs;
using NCEventType = Privevex.Noah.ClientIF.NCEventType;
using NOAHConnectionState = Privevex.Noah.BusinessAPI.BusinessAPI.NOAHConnectionState;

namespace NoahSync4.Tests
{
    /// <summary>
    /// The business API against the Noah client stand-in, started in this process on a free port.
    /// </summary>
    public class BusinessAPIConnectTests : IDisposable
    {
        private readonly NoahClientService _noahClient = new NoahClientService();
        private readonly CallBack _callBack = new CallBack();

        public BusinessAPIConnectTests()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            _noahClient.Start(port);
            communication.LocationSelection = "127.0.0.1";
            communication.LocationTCPPort = port;
        }

        public void Dispose()
        {
            _noahClient.Stop();
            communication.LocationSelection = null;
            communication.LocationTCPPort = 8200;
            communication.AppType = default(NoahAppType);
        }

        /// <summary>
        /// What Initialize does once the licence check has passed, which the stand-in's licence never lets happen.
        /// </summary>
        private BusinessAPI Connect()
        {
            BusinessAPI api = new BusinessAPI();
            api.BusinessAPIEvent += _callBack.BusinessAPIEvent;
            communication.AppType = NoahAppType.NoahSuite;
            Assert.True(api.Communication.Initialize(null));
            api.ConnectionState = NOAHConnectionState.NOAH_CONNECTION_CONNECTED;
            return api;
        }

        [Fact]
        public void ConnectedModuleGetsTheNoahClientsEventsUntilDisposed()
        {
            BusinessAPI api = Connect();
            Assert.Equal(NOAHConnectionState.NOAH_CONNECTION_CONNECTED, api.ConnectionState);
            Assert.Equal(new[] { api.Communication.InstanceID }, _noahClient.ConnectedInstanceIDs);

            _noahClient.RaiseEvent(new NCEventArgs(NCEventType.PatientDeleted) { PatientID = 42 });
            IBusinessAPIEventArg e = Assert.Single(_callBack.Events);
            Assert.Equal(BusinessAPI.NOAHEventType.PatientDeleted, e.EventType);
            Assert.Equal(42, e.PatientId);

            api.Dispose();
            Assert.Empty(_noahClient.ConnectedInstanceIDs);
            _noahClient.RaiseEvent(new NCEventArgs(NCEventType.PatientDeleted) { PatientID = 43 });
            Assert.Single(_callBack.Events);
        }

        [Fact]
        public void LostServerConnectionChangesTheStateWithoutAnEventToTheModule()
        {
            using (BusinessAPI api = Connect())
            {
                _noahClient.RaiseEvent(new NCEventArgs(NCEventType.ServerConnectionLostReconnecting));
                Assert.Equal(NOAHConnectionState.NOAH_CONNECTION_SERVERCONNECTIONLOST, api.ConnectionState);
                Assert.Empty(_callBack.Events);
            }
        }

        [Fact]
        public void InitializeIsRefusedByTheLicenceForEveryAppType()
        {
            foreach (NoahAppType appType in Enum.GetValues(typeof(NoahAppType)))
            {
                using (BusinessAPI api = new BusinessAPI())
                {
                    ArgumentException e = Assert.Throws<ArgumentException>(() => api.Initialize(_callBack, appType));
                    Assert.Equal("Invalid AppType, License require 'Undefined'.", e.Message);
                    Assert.Equal(NOAHConnectionState.NOAH_CONNECTION_DISCONNECTED, api.ConnectionState);
                }
            }
            Assert.Empty(_noahClient.ConnectedInstanceIDs);
        }

        [Fact]
        public void UnknownAppTypeIsRefusedBeforeTheLicenceIsAsked()
        {
            using (BusinessAPI api = new BusinessAPI())
            {
                ArgumentException e = Assert.Throws<ArgumentException>(() => api.Initialize(_callBack, (NoahAppType)3));
                Assert.StartsWith("Invalid AppType, expected", e.Message);
                Assert.Null(api.Communication._noahClient2);
            }
        }

        private class CallBack : IBSCallBack
        {
            public readonly List<IBusinessAPIEventArg> Events = new List<IBusinessAPIEventArg>();

            public bool SetPatientIDByInfo(int[] PatientIDs, out int PatientID)
            {
                PatientID = 0;
                return false;
            }

            public bool GetPatientIDsByInfo(object PatientInfo, out int[] PatientID)
            {
                PatientID = null;
                return false;
            }

            public bool Login(out int UserID)
            {
                UserID = 0;
                return false;
            }

            public void BusinessAPIEvent(object source, IBusinessAPIEventArg e)
            {
                Events.Add(e);
            }
        }
    }
}
