// Skeleton
using Microsoft.Xna.Framework.Net;

namespace NetworkStateManagement.Lidgren
{
    internal abstract class AbstractNetworkLayer
    {
        public enum NetChannelType { Unreliable, UnreliableInOrder, ReliableUnordered, ReliableInOrder }

        public abstract bool IsHost { get; }
        public abstract AbstractDataBuffer GetOutBuffer();
        public abstract void SendDataToClient(byte clientID, AbstractDataBuffer data, NetChannelType type);
        public abstract void SendDataToAll(AbstractDataBuffer data, NetChannelType type);
        public abstract void Update();
        public abstract byte HostID { get; }
        public abstract byte MyID { get; }
        internal abstract GameScreen GetPauseMenuScreen(NetworkStateManagement.Influence.GameSettings settings);
        public abstract NetworkSessionState SessionState { get; }
        public virtual int NumRemoteClients { get { return 0; } }
        public virtual int NumAllClients { get { return 1; } }
        public virtual AbstractDataBuffer GetData() { return null; }
    }
}
