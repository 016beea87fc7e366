// Skeleton
using System;
using Microsoft.Xna.Framework;
using NetworkStateManagement.Influence;
using NetworkStateManagement.Lidgren;

namespace NetworkStateManagement.GSNet
{
    internal class GameSpyPeerComponent : GameComponent
    {
        public GameSpyPeerComponent(Game game) : base(game) { }

        public event EventHandler ServerListClearEvent;
        public event EventHandler<ServerEventArgs> ServerListAddEvent;
        public event EventHandler<ServerEventArgs> ServerListRemoveEvent;
        public event EventHandler<ServerEventArgs> ServerListUpdateEvent;
        public event EventHandler<ChatEventArgs> ChatMessageReceivedEvent;
        public event EventHandler GameStartedByHostEvent;
        public event EventHandler<PlayerNickEventArgs> PlayerLeftRoomEvent;

        public string[] PlayersInRoom { get { return new string[0]; } }
        public bool NatNegInProgress { get { return false; } }
        public bool Ready { get; set; }

        public void Connect(string nick) { }
        public void Disconnect() { }
        public void LeaveTitleRoom() { }
        public void SendChatMessage(string message) { }
        public AbstractNetworkLayer ConnectToServer(GSServer server, string password) { return null; }
        internal void StartServerWithSettings(GameSettings settings, string password) { }
        public void CancelHostingGame() { }
        public void LeaveGameRoom() { }
        public bool IsReady(string nick) { return false; }
        public bool AllReady() { return false; }
        public void StartGame() { }
        public void UpdateState() { }
        public void TryNewName() { }
        public void ChangeNickname(string nick) { }
    }
}
