using Lidgren.Network;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using System;
using NetworkStateManagement.Screens;

namespace NetworkStateManagement.Lidgren
{
    partial class LidgrenClientANL : AbstractNetworkLayer
    {
        // Holds the network session state.
        NetworkSessionState state;

        /// <summary>
        /// Client side of a Lidgren session. It is never host and always reports itself as ID 0,
        /// while the host is reported as 0xFF.
        /// </summary>
        public NetClient Client { get; protected set; }

        public override bool IsHost{ 
            get{return false;}
        }


        public LidgrenClientANL(NetClient gameClient)
        {
            Client = gameClient;
            state = NetworkSessionState.Lobby;
        }

        //Provides a buffer of data to fill
        public override AbstractDataBuffer GetOutBuffer()
        {
            return new LidgrenADB(Client);
        }

        //Takes a buffer of data.  Each message must match a type coming in on the other side or the other side may crash
        public override void SendDataToClient(byte clientID, AbstractDataBuffer data, NetChannelType type)
        {
            // Sends only while in the lobby state. A NetException during send is swallowed, so a
            // failed send is silently dropped.
            try{
            if (state == NetworkSessionState.Lobby)
                {
                    Client.SendMessage(((LidgrenADB)data).Buffer, GetNetChannel(type));
                    
                }
            }catch(NetException e){
            }
        }

        /// <summary>
        /// Maps the abstract channel kinds onto Lidgren channels; the ordered kinds use sequence
        /// channel 1. Any kind not listed falls back to unreliable.
        /// </summary>
        private NetChannel GetNetChannel(NetChannelType type)
        {
            switch(type)
            {
                case (NetChannelType.Unreliable):
                    return NetChannel.Unreliable;
                case (NetChannelType.UnreliableInOrder):
                    return NetChannel.UnreliableInOrder1;
                case (NetChannelType.ReliableUnordered):
                    return NetChannel.ReliableUnordered;
                case (NetChannelType.ReliableInOrder):
                    return NetChannel.ReliableInOrder1;
            }
            return NetChannel.Unreliable;
        }

        public override void Update()
        {
        }
       

        //Takes a buffer of data.  Each message must match a type coming in on the other side or the other side may crash
        public override void SendDataToAll(AbstractDataBuffer data, NetChannelType type)
        {
            {
                if (state == NetworkSessionState.Lobby)
                {
                    // Unlike SendDataToClient, this has no try/catch, so a NetException reaches
                    // the caller.
                    Client.SendMessage(((LidgrenADB)data).Buffer, GetNetChannel(type));
                }
            }
        }

        public override byte HostID
        {
            get { return 0xff; }
        }

        public override byte MyID
        {
            get { return 0; }
        }


        internal override GameScreen GetPauseMenuScreen(NetworkStateManagement.Influence.GameSettings settings)
        {
            return new LidgrenPauseScreen(this, settings);
        }

        public override NetworkSessionState SessionState
        {
            get { return state; }
        }



        /// <summary>
        /// After disconnecting, the state is set to Playing, which also stops any further sends,
        /// since sending requires the lobby state.
        /// </summary>
        internal void LeaveGame()
        {
            Client.Disconnect("Bye");
            state = NetworkSessionState.Playing;
        }
    }
}
