using System;
using System.Net;
using System.Net.Sockets;
using NoahClient;
using Privevex.Noah.BusinessAPI;
using Xunit;

namespace NoahSync4.Tests
{
    /// <summary>
    /// The Noah client stand-in started in this process on a free port, with the business API pointed at it.
    /// </summary>
    public sealed class NoahClientStandIn : IDisposable
    {
        public readonly NoahClientService Service = new NoahClientService();
        public readonly int Port = FreePort();

        public NoahClientStandIn()
        {
            Service.Start(Port);
            communication.LocationSelection = "127.0.0.1";
            communication.LocationTCPPort = Port;
        }

        public void Dispose()
        {
            Service.Stop();
            communication.LocationSelection = null;
            communication.LocationTCPPort = 8200;
            communication.AppType = default(NoahAppType);
        }

        /// <summary>
        /// A port nothing listens on.
        /// </summary>
        public static int FreePort()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            return port;
        }

        /// <summary>
        /// What Initialize does once the licence check has passed, which the stand-in's licence never lets happen.
        /// </summary>
        internal BusinessAPI Connect(BusinessAPIEventDelegate events)
        {
            BusinessAPI api = new BusinessAPI();
            api.BusinessAPIEvent += events;
            communication.AppType = NoahAppType.NoahSuite;
            Assert.True(api.Communication.Initialize(null));
            api.InitializeConnected();
            return api;
        }
    }
}
