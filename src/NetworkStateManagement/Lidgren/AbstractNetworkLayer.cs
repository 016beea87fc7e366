using Microsoft.Xna.Framework.Net;
using NetworkStateManagement.Influence;

namespace NetworkStateManagement.Lidgren
{
    /// <summary>
    /// The game's side of a network session, the same for host and client: buffers to fill and
    /// send, the received data messages, and the session's state.
    /// </summary>
    abstract class AbstractNetworkLayer
    {
        public enum NetChannelType { Unreliable, UnreliableInOrder, ReliableUnordered, ReliableInOrder }

        public abstract bool IsHost { get; }
        public abstract AbstractDataBuffer GetOutBuffer();
        public abstract void SendDataToClient(byte clientID, AbstractDataBuffer data, NetChannelType type);
        public abstract void SendDataToAll(AbstractDataBuffer data, NetChannelType type);
        /// <summary>
        /// The next received data message, or null when none is waiting. Its RemoteID names the
        /// sender the way SendDataToClient takes it back.
        /// </summary>
        public abstract AbstractDataBuffer GetData();
        public abstract void Update();
        public abstract byte HostID { get; }
        public abstract byte MyID { get; }
        internal abstract GameScreen GetPauseMenuScreen(GameSettings settings);
        /// <summary>
        /// Lobby while the session is live, Creating once the host has returned to the lobby, and
        /// Playing once this side has left or the session is gone.
        /// </summary>
        public abstract NetworkSessionState SessionState { get; }

        /// <summary>A client's one remote peer is the host.</summary>
        public virtual int NumRemoteClients { get { return 1; } }
        public virtual int NumAllClients { get { return NumRemoteClients + 1; } }
    }
}
