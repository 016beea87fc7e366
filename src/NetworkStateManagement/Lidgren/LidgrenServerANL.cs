/*
 * Hosts a game over a Lidgren server: the constructor configures it, starts it listening on the
 * shared game port for up to seven clients, and puts the session in the Lobby state. Outgoing data
 * is built in buffers from GetOutBuffer and sent to one client or to all, with each channel type
 * mapped to a Lidgren channel. GetData drains incoming messages until it finds a data message and
 * labels it with the sender's position in the connection list, the same number SendDataToClient
 * takes. EndGame shuts the server down and marks the session ended.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Lidgren.Network;
using NetworkStateManagement.Influence;



namespace NetworkStateManagement.Lidgren
{
    /// <summary>
    /// Concrete implementation of ANL using a Lidgren (http://code.google.com/p/lidgren-network-gen3)
    /// network.
    /// </summary>
    internal class LidgrenServerANL : AbstractNetworkLayer
    {
        NetServer server;
        NetworkSessionState state;

        public IntPtr SocketHandle {
            get { return server.SocketHandle; }
        }

        public override bool IsHost
        {
            get { return true; }
        }

        public LidgrenServerANL(Game game)
        {
            NetConfiguration config = new NetConfiguration("TeldaLixInfluence");
            config.MaxConnections = 7; // 7 players max (excluding server)
            config.AnswerDiscoveryRequests = false;
            config.Port = GSNet.GameSpyPeerComponent.GamePort;

            server = new NetServer(config);
            server.SetMessageTypeEnabled(NetMessageType.OutOfBandData, true);
            server.Start();

            state = NetworkSessionState.Lobby;
        }

        public override AbstractDataBuffer GetOutBuffer()
        {
            return new LidgrenADB(server);
        }

        public override void SendDataToClient(byte clientID, AbstractDataBuffer data, NetChannelType type)
        {
            // clientID indexes Connections, as GetData assigns it; the buffer must come from
            // GetOutBuffer for the cast to succeed.
            server.SendMessage((data as LidgrenADB).Buffer, server.Connections[clientID], GetNetChannel(type));
        }

        /// <summary>
        /// Any channel type not listed falls back to unreliable delivery.
        /// </summary>
        private NetChannel GetNetChannel(NetChannelType type)
        {
            switch (type)
            {
                case NetChannelType.Unreliable:
                    return NetChannel.Unreliable;
                case NetChannelType.UnreliableInOrder:
                    return NetChannel.UnreliableInOrder1;
                case NetChannelType.ReliableUnordered:
                    return NetChannel.ReliableUnordered;
                case NetChannelType.ReliableInOrder:
                    return NetChannel.ReliableInOrder1;
            }
            return NetChannel.Unreliable;
        }

        public override void Update()
        {
        }

        /// <summary>
        /// The next data message from a client, or null. RemoteID is the sender's index in
        /// Connections, the clientID that SendDataToClient takes.
        /// </summary>
        public override AbstractDataBuffer GetData()
        {
            LidgrenADB data = new LidgrenADB(server);
            NetMessageType type;
            NetConnection sender;
            // Messages other than data are read and dropped; the same buffer is refilled on each
            // read, and null is returned once no message is waiting.
            while (server.ReadMessage(data.Buffer, out type, out sender))
            {
                if (type == NetMessageType.Data)
                {
                    data.RemoteID = (byte)server.Connections.IndexOf(sender);
                    return data;
                }
            }
            return null;
        }

        public override void SendDataToAll(AbstractDataBuffer data, NetChannelType type)
        {
            server.SendToAll((data as LidgrenADB).Buffer, GetNetChannel(type));
        }

        public override int NumRemoteClients
        {
            get { return server.Connections.Count; }
        }

        public override int NumAllClients
        {
            // Counts the host as a player along with its remote clients.
            get { return server.Connections.Count + 1; }
        }

        public override byte HostID
        {
            // The host uses 255 for both its host ID and its own ID, outside the client indices 0
            // to 6 that seven connections allow.
            get { return 255; }
        }

        public override byte MyID
        {
            get { return 255; }
        }

        internal override GameScreen GetPauseMenuScreen(GameSettings settings)
        {
            return new LidgrenPauseScreen(this, settings);
        }

        public override NetworkSessionState SessionState
        {
            get { return state; }
        }

        /// <summary>
        /// Shuts the server down with a reason string and marks the session Ended.
        /// </summary>
        public void EndGame() {
            server.Shutdown("GameOver");
            state = NetworkSessionState.Ended;
        }

        /// <summary>
        /// Only the state changes, to Creating; the server itself is left running as it is.
        /// </summary>
        public void ReturnToLobby() {
            state = NetworkSessionState.Creating;
        }
    }
}
