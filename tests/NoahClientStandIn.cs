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
    /// The Noah client stand-in, started in this process on a free port, with the business API pointed at it.
    /// </summary>
    public sealed class NoahClientStandIn : IDisposable
    {
        public readonly NoahClientService Service = new NoahClientService();

        public NoahClientStandIn()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Service.Start(port);
            communication.LocationSelection = "127.0.0.1";
            communication.LocationTCPPort = port;
        }

        public void Dispose()
        {
            Service.Stop();
            communication.LocationSelection = null;
            communication.LocationTCPPort = 8200;
            communication.AppType = default(NoahAppType);
        }

        /// <summary>
        /// What Initialize does once the licence check has passed, which the stand-in's licence never lets happen.
        /// </summary>
        public BusinessAPI Connect(CallBack callBack)
        {
            BusinessAPI api = new BusinessAPI();
            api.BusinessAPIEvent += callBack.BusinessAPIEvent;
            communication.AppType = NoahAppType.NoahSuite;
            Assert.True(api.Communication.Initialize(null));
            api.ConnectionState = NOAHConnectionState.NOAH_CONNECTION_CONNECTED;
            return api;
        }
    }

    /// <summary>
    /// A module's callback that keeps the events it gets.
    /// </summary>
    public class CallBack : IBSCallBack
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
            lock (Events) Events.Add(e);
        }
    }
}
