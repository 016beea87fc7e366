/*
 * Drives the Lidgren network layers directly. A raw NetClient is connected to the host layer and
 * wrapped in LidgrenClientANL. Each test then writes messages into out buffers, sends them one way
 * or the other, and reads them back field by field in the same order. Polling takes the place of
 * the game loop. xUnit makes a new class instance for each test, so each test gets its own host,
 * ended in Dispose.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Lidgren.Network;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using NetworkStateManagement.Lidgren;
using NetworkStateManagement.Screens;
using Xunit;

namespace Influence.Tests
{
    /// <summary>
    /// A host layer on UDP 22846 and clients on 127.0.0.1, as the game joins them. The tests of
    /// one class run one after another, so they share the port.
    /// </summary>
    [Collection("UDP 22846")]
    public class NetworkLayerTests : IDisposable
    {
        /// <summary>
        /// The host layer is created with the instance, so it already listens on 22846 before the
        /// test body connects.
        /// </summary>
        readonly LidgrenServerANL host = new LidgrenServerANL(null);

        public void Dispose()
        {
            host.EndGame();
        }

        /// <summary>
        /// The NetConfiguration is given the application id the caller names. This waits only until
        /// the client stops Connecting and returns it whatever status it reached, so a refused
        /// connection shows up in later asserts.
        /// </summary>
        static NetClient Connect(string applicationId)
        {
            NetClient client = new NetClient(new NetConfiguration(applicationId));
            client.Start();
            client.Connect("127.0.0.1", 22846);
            Until(() => client.Status != NetConnectionStatus.Connecting);
            return client;
        }

        /// <summary>
        /// Unlike Lobby.Until, this never asserts. It returns after five seconds, and the caller
        /// checks the outcome.
        /// </summary>
        static void Until(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < 5) Thread.Sleep(5);
        }

        static AbstractDataBuffer Receive(AbstractNetworkLayer layer)
        {
            AbstractDataBuffer data = null;
            // The assignment inside the condition keeps the first buffer GetData returns. It stays
            // null if none arrives in time, and the assert then fails.
            Until(() => (data = layer.GetData()) != null);
            Assert.NotNull(data);
            return data;
        }

        [Fact]
        public void SyncAndGameMessagesArriveAsWritten()
        {
            LidgrenClientANL client = new LidgrenClientANL(Connect("TeldaLixInfluence"));

            AbstractDataBuffer info = client.GetOutBuffer();
            info.Write((byte)0);
            info.Write(Color.Orange);
            info.Write((byte)3);
            info.Write((byte)7);
            info.Write("ann");
            client.SendDataToClient(client.HostID, info, AbstractNetworkLayer.NetChannelType.ReliableInOrder);
            AbstractDataBuffer atHost = Receive(host);
            // The first client to connect is known to the host as remote id 0, and that id is used
            // below to answer it.
            Assert.Equal(0, atHost.RemoteID);
            Assert.Equal(0, atHost.ReadByte());
            Assert.Equal(Color.Orange, atHost.ReadColor());
            Assert.Equal(3, atHost.ReadByte());
            Assert.Equal(7, atHost.ReadByte());
            Assert.Equal("ann", atHost.ReadString());
            // The end-of-stream check proves no extra bytes trail the fields that were read.
            Assert.True(atHost.AtEndOfStream);

            // Team 255 exercises the top of the byte range in the boid record.
            BoidInfo boid = new BoidInfo { Position = new Vector2(1.5f, -2f), Velocity = new Vector2(0.25f, 4f), Team = 255 };
            AbstractDataBuffer sync = host.GetOutBuffer();
            sync.Write((byte)0);
            sync.Write(12345);
            SyncGameDataScreen.WriteBoidInfo(boid, sync);
            // The reply goes only to the client that sent the info, addressed by its remote id.
            host.SendDataToClient(atHost.RemoteID, sync, AbstractNetworkLayer.NetChannelType.ReliableInOrder);
            AbstractDataBuffer atClient = Receive(client);
            Assert.Equal(0, atClient.ReadByte());
            Assert.Equal(12345, atClient.ReadInt());
            Assert.Equal(boid, SyncGameDataScreen.ReadBoidInfo(atClient));
            Assert.True(atClient.AtEndOfStream);

            AbstractDataBuffer frame = host.GetOutBuffer();
            frame.Write((byte)1);
            frame.Write(12.5f);
            frame.Write(new Vector4(1, 2, 3, 4));
            // An in-game frame is sent unreliably to every client, which here means just the one.
            host.SendDataToAll(frame, AbstractNetworkLayer.NetChannelType.UnreliableInOrder);
            atClient = Receive(client);
            Assert.Equal(1, atClient.ReadByte());
            Assert.Equal(12.5f, atClient.ReadSingle());
            Assert.Equal(new Vector4(1, 2, 3, 4), atClient.ReadVector4());

            AbstractDataBuffer target = client.GetOutBuffer();
            target.Write((byte)1);
            target.Write(new Vector2(0.5f, 0.75f));
            client.SendDataToAll(target, AbstractNetworkLayer.NetChannelType.UnreliableInOrder);
            atHost = Receive(host);
            Assert.Equal(1, atHost.ReadByte());
            Assert.Equal(new Vector2(0.5f, 0.75f), atHost.ReadVector2());
            // Exchanging messages does not move the client out of the Lobby state.
            Assert.Equal(NetworkSessionState.Lobby, client.SessionState);
        }

        [Fact]
        public void HostLeavingReadsAsCancelledByHost()
        {
            LidgrenClientANL client = new LidgrenClientANL(Connect("TeldaLixInfluence"));
            // The host counts the client as soon as Connect returns.
            Assert.Equal(1, host.NumRemoteClients);
            host.EndGame();
            // EndGame changes the host's state at once, without waiting for a network round trip.
            Assert.Equal(NetworkSessionState.Ended, host.SessionState);
            // Buffers still queued are drained first, since the client may only change state after
            // its pending data is read.
            Until(() => client.GetData() == null && client.SessionState != NetworkSessionState.Lobby);
            // GameplayScreen and GameResultsScreen both read Playing as "Game cancelled by host".
            Assert.Equal(NetworkSessionState.Playing, client.SessionState);
        }
    }
}
