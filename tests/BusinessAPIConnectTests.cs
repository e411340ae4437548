/*
 * Checks that the business API connects a module to the Noah client, forwards the client's events
 * to the module's callback and stops forwarding once disposed. It also checks that Initialize is
 * refused for every app type and that a refused instance holds no connection. The base class
 * NoahClientTests supplies the client (_noahClient), the callback that collects events (_callBack)
 * and Connect. Each test checks the client's list of connected instance ids to see whether a
 * connection exists.
 */
using System;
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
    public class BusinessAPIConnectTests : NoahClientTests
    {
        [Fact]
        public void ConnectedModuleGetsTheNoahClientsEventsUntilDisposed()
        {
            BusinessAPI api = Connect();
            Assert.Equal(NOAHConnectionState.NOAH_CONNECTION_CONNECTED, api.ConnectionState);
            Assert.Equal(new[] { api.Communication.InstanceID }, _noahClient.ConnectedInstanceIDs);

            _noahClient.RaiseEvent(new NCEventArgs(NCEventType.PatientDeleted) { PatientID = 42 });
            // Exactly one event reaches the callback, with the client's event type and patient id
            // carried over.
            IBusinessAPIEventArg e = Assert.Single(_callBack.Events);
            Assert.Equal(BusinessAPI.NOAHEventType.PatientDeleted, e.EventType);
            Assert.Equal(42, e.PatientId);

            // Dispose disconnects from the client, so the event raised next is not delivered and
            // the callback still holds only the first one.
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
                // Losing the server connection changes only ConnectionState. The module gets no
                // event for it.
                _noahClient.RaiseEvent(new NCEventArgs(NCEventType.ServerConnectionLostReconnecting));
                Assert.Equal(NOAHConnectionState.NOAH_CONNECTION_SERVERCONNECTIONLOST, api.ConnectionState);
                Assert.Empty(_callBack.Events);
            }
        }

        [Fact]
        public void InitializeIsRefusedByTheLicenceForEveryAppType()
        {
            // Every defined NoahAppType value gets the same licence message, which asks for
            // 'Undefined'. The instance stays disconnected and leaves no connection at the client.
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
        public void RefusedInstanceHoldsNoConnectionAndCannotReachTheNoahClient()
        {
            using (BusinessAPI api = new BusinessAPI())
            {
                Assert.Throws<ArgumentException>(() => api.Initialize(_callBack, NoahAppType.NoahSuite));
                Assert.Empty(_noahClient.ConnectedInstanceIDs);
                object preference;
                // After the refusal, a call that needs the client throws the already-disconnected
                // exception instead of connecting.
                Assert.Throws<Privevex.Noah.Exceptions.Noah_E_BusinessAPI_AllreadyDisConnectedException>(() => api.GetPreference(1, out preference));
                Assert.Empty(_noahClient.ConnectedInstanceIDs);
            }
        }

        [Fact]
        public void UnknownAppTypeIsRefusedBeforeTheLicenceIsAsked()
        {
            using (BusinessAPI api = new BusinessAPI())
            {
                // 3 is given as an app type this API does not accept. The message differs from the
                // licence one, and _connectedNoahClient is still null, so no client connection was
                // made.
                ArgumentException e = Assert.Throws<ArgumentException>(() => api.Initialize(_callBack, (NoahAppType)3));
                Assert.StartsWith("Invalid AppType, expected", e.Message);
                Assert.Null(api.Communication._connectedNoahClient);
            }
        }
    }
}
