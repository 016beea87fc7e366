using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Lidgren.Network;
using NetworkStateManagement.Influence;
using NetworkStateManagement.Lidgren;
using NetworkStateManagement.Screens;

namespace NetworkStateManagement.GSNet
{
    /// <summary>
    /// The game's link to the GameSpy lobby through the Peer SDK: the alias, the title room with its
    /// chat, player list and list of hosted games, and the staging room of a game being set up.
    /// Update pumps the SDK, which raises the callbacks below; they raise this component's events.
    /// </summary>
    class GameSpyPeerComponent : GameComponent
    {
        const int HOSTNAME_KEY = 1, GAMETYPE_KEY = 6, NUMPLAYERS_KEY = 8, MAXPLAYERS_KEY = 10;
        internal const int GamePort = 22846;

        SWIGTYPE_p_void peer;
        string nick;
        bool ready;
        bool joinedGame;
        GameSettings hostedSettings;
        readonly Dictionary<IntPtr, GSServer> servers = new Dictionary<IntPtr, GSServer>();

        public event EventHandler ServerListClearEvent;
        public event EventHandler<ServerEventArgs> ServerListAddEvent;
        public event EventHandler<ServerEventArgs> ServerListRemoveEvent;
        public event EventHandler<ServerEventArgs> ServerListUpdateEvent;
        public event EventHandler<ChatEventArgs> ChatMessageReceivedEvent;
        public event EventHandler GameStartedByHostEvent;
        public event EventHandler<PlayerNickEventArgs> PlayerLeftRoomEvent;

        /// <summary>
        /// Nicks in the title room; empty until it is joined.
        /// </summary>
        public string[] PlayersInRoom { get; private set; }

        /// <summary>
        /// Joining connects straight to the host's address, with no NAT negotiation.
        /// </summary>
        public bool NatNegInProgress
        {
            get { return false; }
        }

        public bool Ready
        {
            get { return ready; }
            set
            {
                ready = value;
                Peer.peerSetReady(peer, value ? PEERBool.PEERTrue : PEERBool.PEERFalse);
            }
        }

        public GameSpyPeerComponent(Game game)
            : base(game)
        {
            PlayersInRoom = new string[0];
        }

        public override void Initialize()
        {
            if (peer == null)
            {
                PEERCallbacks callbacks = new PEERCallbacks();
                callbacks.disconnected = Disconnected;
                callbacks.roomMessage = RoomMessage;
                callbacks.playerJoined = PlayerJoined;
                callbacks.playerLeft = PlayerLeft;
                callbacks.gameStarted = GameStarted;
                callbacks.qrKeyList = QRKeyList;
                callbacks.qrServerKey = QRServerKey;
                peer = Peer.peerInitialize(callbacks);
            }
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            Peer.peerThink(peer);
            base.Update(gameTime);
        }

        /// <summary>
        /// Logs in with the nick, or if already logged in, comes back to the title room. A game
        /// room left over from a finished game is left.
        /// </summary>
        public void Connect(string nick)
        {
            if (Peer.peerInRoom(peer, RoomType.StagingRoom) == PEERBool.PEERTrue)
            {
                Peer.peerLeaveRoomA(peer, RoomType.StagingRoom, "");
            }
            joinedGame = false;
            if (Peer.peerIsConnected(peer) == PEERBool.PEERTrue)
            {
                JoinTitleRoom();
            }
            else
            {
                this.nick = nick;
                Peer.peerConnectA(peer, nick, 0, NickError, Connected, null, PEERBool.PEERFalse);
            }
        }

        public void Disconnect()
        {
            Peer.peerDisconnect(peer);
            PlayersInRoom = new string[0];
        }

        public void TryNewName()
        {
            nick = FCOptions.Name;
            Peer.peerRetryWithNickA(peer, nick);
        }

        /// <summary>
        /// Renames the logged-in player; the new name is kept as the alias once the lobby takes it.
        /// </summary>
        public void ChangeNickname(string newNick)
        {
            if (Peer.peerIsConnected(peer) == PEERBool.PEERTrue)
            {
                Peer.peerChangeNickA(peer, newNick, NickChanged, null, PEERBool.PEERFalse);
            }
            else
            {
                FCOptions.Name = nick = newNick;
            }
        }

        public void LeaveTitleRoom()
        {
            Peer.peerLeaveRoomA(peer, RoomType.TitleRoom, "");
            PlayersInRoom = new string[0];
        }

        /// <summary>
        /// Chat goes to the game room while in one, else to the title room.
        /// </summary>
        public void SendChatMessage(string message)
        {
            RoomType room = Peer.peerInRoom(peer, RoomType.StagingRoom) == PEERBool.PEERTrue ? RoomType.StagingRoom : RoomType.TitleRoom;
            Peer.peerMessageRoomA(peer, room, message, global::MessageType.NormalMessage);
        }

        /// <summary>
        /// Joins the server's game room and connects to its host.
        /// </summary>
        public AbstractNetworkLayer ConnectToServer(GSServer server, string password)
        {
            joinedGame = true;
            Peer.peerJoinStagingRoomA(peer, server.server, password, JoinedRoom, null, PEERBool.PEERFalse);
            NetClient client = new NetClient(new NetConfiguration("TeldaLixInfluence"));
            client.Start();
            client.Connect(Peer.SBServerGetPublicAddress(server.server), GamePort);
            return new LidgrenClientANL(client);
        }

        /// <summary>
        /// Opens a game room named after the host and lists it. A player who joined a game comes
        /// through here too, and is already in that game's room.
        /// </summary>
        public void StartServerWithSettings(GameSettings settings, string password)
        {
            if (joinedGame)
            {
                return;
            }
            hostedSettings = settings;
            Peer.peerCreateStagingRoomA(peer, nick, settings.PlayerCount, password, JoinedRoom, null, PEERBool.PEERFalse);
        }

        public void CancelHostingGame()
        {
            Peer.peerLeaveRoomA(peer, RoomType.StagingRoom, "");
            hostedSettings = null;
        }

        public void LeaveGameRoom()
        {
            Peer.peerLeaveRoomA(peer, RoomType.StagingRoom, "");
            joinedGame = false;
        }

        public bool IsReady(string nick)
        {
            int isReady;
            return Peer.peerGetReadyA(peer, nick, out isReady) == PEERBool.PEERTrue && isReady != 0;
        }

        public bool AllReady()
        {
            return Peer.peerAreAllReady(peer) == PEERBool.PEERTrue;
        }

        /// <summary>
        /// Tells the room the game has started and takes it off the list.
        /// </summary>
        public void StartGame()
        {
            Peer.peerStartGameA(peer, "", Peer.PEER_STOP_REPORTING);
        }

        public void UpdateState()
        {
            Peer.peerStateChanged(peer);
        }

        void JoinTitleRoom()
        {
            Peer.peerJoinTitleRoomA(peer, null, JoinedRoom, null, PEERBool.PEERFalse);
            Peer.peerStartListingGamesA(peer, new byte[] { HOSTNAME_KEY, NUMPLAYERS_KEY, MAXPLAYERS_KEY, GAMETYPE_KEY }, 4, "", ListingGames, null);
        }

        void ListPlayers()
        {
            List<string> players = new List<string>();
            Peer.peerEnumPlayers(peer, RoomType.TitleRoom, (p, success, roomType, index, player, flags, param) =>
            {
                if (index >= 0) players.Add(player);
            }, null);
            PlayersInRoom = players.ToArray();
        }

        void ShowNameEntry(NameEntryScreen.ErrorType error)
        {
            foreach (GameComponent gc in Game.Components)
            {
                if (gc is ScreenManager)
                {
                    (gc as ScreenManager).AddScreen(new NameEntryScreen(this, error), null);
                }
            }
        }

        #region Peer callbacks
        void Connected(IntPtr p, PEERBool success, int failureReason, IntPtr param)
        {
            if (success == PEERBool.PEERTrue)
            {
                JoinTitleRoom();
            }
            else if (ChatMessageReceivedEvent != null)
            {
                ChatMessageReceivedEvent(this, new ChatEventArgs("Unable to reach the lobby server."));
            }
        }

        void NickError(IntPtr p, int type, string badNick, int numSuggestedNicks, IntPtr suggestedNicks, IntPtr param)
        {
            ShowNameEntry(type == Peer.PEER_IN_USE ? NameEntryScreen.ErrorType.InUse
                : type == Peer.PEER_INVALID ? NameEntryScreen.ErrorType.Invalid : NameEntryScreen.ErrorType.Unavailable);
        }

        void NickChanged(IntPtr p, PEERBool success, string oldNick, string newNick, IntPtr param)
        {
            if (success == PEERBool.PEERTrue)
            {
                FCOptions.Name = nick = newNick;
            }
            else
            {
                ShowNameEntry(NameEntryScreen.ErrorType.Unavailable);
            }
        }

        void Disconnected(IntPtr p, string reason, IntPtr param)
        {
            PlayersInRoom = new string[0];
            if (ChatMessageReceivedEvent != null)
            {
                ChatMessageReceivedEvent(this, new ChatEventArgs(reason));
            }
        }

        void JoinedRoom(IntPtr p, PEERBool success, PEERJoinResult result, RoomType roomType, IntPtr param)
        {
            if (roomType == RoomType.TitleRoom)
            {
                ListPlayers();
            }
        }

        void PlayerJoined(IntPtr p, RoomType roomType, string player, IntPtr param)
        {
            if (roomType == RoomType.TitleRoom)
            {
                ListPlayers();
            }
        }

        void PlayerLeft(IntPtr p, RoomType roomType, string player, string reason, IntPtr param)
        {
            if (roomType == RoomType.TitleRoom)
            {
                ListPlayers();
            }
            else if (PlayerLeftRoomEvent != null)
            {
                PlayerLeftRoomEvent(this, new PlayerNickEventArgs(player));
            }
        }

        void RoomMessage(IntPtr p, RoomType roomType, string from, string message, global::MessageType messageType, IntPtr param)
        {
            if (ChatMessageReceivedEvent != null)
            {
                ChatMessageReceivedEvent(this, new ChatEventArgs(from + ": " + message));
            }
        }

        void GameStarted(IntPtr p, IntPtr server, string message, IntPtr param)
        {
            if (GameStartedByHostEvent != null)
            {
                GameStartedByHostEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Servers come and go by their native handle, which stays the same for one server, so
        /// every event about it carries the same GSServer.
        /// </summary>
        void ListingGames(IntPtr p, PEERBool success, string name, IntPtr server, PEERBool staging, int msg, int progress, IntPtr param)
        {
            GSServer listed;
            bool known = servers.TryGetValue(server, out listed);
            if (msg == Peer.PEER_CLEAR)
            {
                servers.Clear();
                if (ServerListClearEvent != null) ServerListClearEvent(this, EventArgs.Empty);
            }
            else if (msg == Peer.PEER_ADD)
            {
                servers[server] = listed = new GSServer(new _SBServer(server, false));
                if (ServerListAddEvent != null) ServerListAddEvent(this, new ServerEventArgs(listed));
            }
            else if (msg == Peer.PEER_UPDATE && known)
            {
                if (ServerListUpdateEvent != null) ServerListUpdateEvent(this, new ServerEventArgs(listed));
            }
            else if (msg == Peer.PEER_REMOVE && known)
            {
                servers.Remove(server);
                if (ServerListRemoveEvent != null) ServerListRemoveEvent(this, new ServerEventArgs(listed));
            }
        }

        /// <summary>
        /// The SDK reports the room's name and player counts itself; the game adds its settings.
        /// </summary>
        void QRKeyList(IntPtr p, qr2_key_type type, IntPtr keyBuffer, IntPtr param)
        {
            if (type == qr2_key_type.key_server)
            {
                Peer.qr2_keybuffer_add(new qr2_keybuffer_s(keyBuffer, false), GAMETYPE_KEY);
            }
        }

        /// <summary>
        /// "gametype" is read back by GSServer.RefreshExtraData in this order.
        /// </summary>
        void QRServerKey(IntPtr p, int key, IntPtr buffer, IntPtr param)
        {
            if (key == GAMETYPE_KEY && hostedSettings != null)
            {
                Peer.qr2_buffer_add(new qr2_buffer_s(buffer, false), hostedSettings.EgoCount + "|" + hostedSettings.TeamPlay + "|"
                    + hostedSettings.Respawn + "|" + hostedSettings.AILevel + "|" + hostedSettings.NeutralCount);
            }
        }
        #endregion
    }
}
