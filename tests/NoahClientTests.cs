using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using NoahClient;
using Privevex.Noah.BusinessAPI;
using Xunit;
using NOAHConnectionState = Privevex.Noah.BusinessAPI.BusinessAPI.NOAHConnectionState;

namespace NoahSync4.Tests
{
    /// <summary>
    /// The business API against the Noah client stand-in, started in this process on a free port.
    /// </summary>
    public abstract class NoahClientTests : IDisposable
    {
        protected readonly NoahClientService _noahClient = new NoahClientService();
        internal readonly CallBack _callBack = new CallBack();

        protected NoahClientTests()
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
        internal BusinessAPI Connect()
        {
            BusinessAPI api = new BusinessAPI();
            api.BusinessAPIEvent += _callBack.BusinessAPIEvent;
            communication.AppType = NoahAppType.NoahSuite;
            Assert.True(api.Communication.Initialize(null));
            api.ConnectionState = NOAHConnectionState.NOAH_CONNECTION_CONNECTED;
            api.InitializeActionCollections();
            return api;
        }

        internal class CallBack : IBSCallBack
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
