using Lidgren.Network;
using Microsoft.Xna.Framework.Net;

namespace NetworkStateManagement.Lidgren
{
    partial class LidgrenClientANL
    {
        /// <summary>
        /// The next data message from the host, or null. Once the connection is gone (the host
        /// left or it timed out) the state turns Playing, which the screens read as the game
        /// being cancelled by the host.
        /// </summary>
        public override AbstractDataBuffer GetData()
        {
            LidgrenADB data = new LidgrenADB(Client);
            NetMessageType type;
            while (Client.ReadMessage(data.Buffer, out type))
            {
                if (type == NetMessageType.Data)
                {
                    data.RemoteID = HostID;
                    return data;
                }
                if (Client.Status == NetConnectionStatus.Disconnected) state = NetworkSessionState.Playing;
            }
            return null;
        }
    }
}
