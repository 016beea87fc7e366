// Stand-in for the GameSpy Peer SDK's native PEER object and server-browser entries (used by
// PeerPINVOKE): one TCP connection to the lobby server of stubs/GameSpy/LobbyServer, at
// INFLUENCE_LOBBY_HOST:INFLUENCE_LOBBY_PORT (by default 127.0.0.1:29900). Each line is a message
// whose fields are split by tabs; a reader thread queues the lines and Think turns them into the
// Peer callbacks on the caller's thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// A game listed by the lobby server: the keys its host reports and the host's address.
/// </summary>
internal sealed class LobbyGame
{
    internal string Id, Address;
    internal uint UpdateTime;
    internal readonly Dictionary<string, string> Keys = new Dictionary<string, string>();

    internal string Value(string key, string def)
    {
        string value;
        return Keys.TryGetValue(key, out value) ? value : def;
    }
}

internal sealed class LobbyConnection
{
    internal const string TitleRoomId = "title";
    // Names of the qr2 key ids the game reports or reads.
    static readonly Dictionary<int, string> keyNames = new Dictionary<int, string> { { 1, "hostname" }, { 6, "gametype" }, { 8, "numplayers" }, { 10, "maxplayers" } };

    internal IntPtr Self;
    internal bool Connected;
    readonly Dictionary<string, object> callbacks;
    TcpClient tcp;
    StreamWriter writer;
    ConcurrentQueue<string> inbox = new ConcurrentQueue<string>();
    PeerPINVOKE.PeerNickErrorCallback nickError;
    PeerPINVOKE.PeerConnectCallback connect;
    PeerPINVOKE.PeerChangeNickCallback changeNick;
    PeerPINVOKE.PeerListingGamesCallback listing;
    IntPtr connectParam, changeNickParam, listingParam;
    // Per RoomType: the room's id, the pending join callback and the members with their ready flags.
    readonly string[] rooms = new string[3];
    readonly PeerPINVOKE.PeerJoinRoomCallback[] joins = new PeerPINVOKE.PeerJoinRoomCallback[3];
    readonly IntPtr[] joinParams = new IntPtr[3];
    readonly Dictionary<string, bool>[] members = { new Dictionary<string, bool>(), new Dictionary<string, bool>(), new Dictionary<string, bool>() };
    readonly Dictionary<string, IntPtr> games = new Dictionary<string, IntPtr>();
    string hostedName;
    int hostedMax;
    bool reporting;

    internal LobbyConnection(Dictionary<string, object> callbacks)
    {
        this.callbacks = callbacks;
    }

    T On<T>(string name) where T : class
    {
        object callback;
        callbacks.TryGetValue(name, out callback);
        return callback as T;
    }

    IntPtr Param
    {
        get
        {
            object param;
            return callbacks.TryGetValue("param", out param) ? (IntPtr)param : IntPtr.Zero;
        }
    }

    static T Take<T>(ref T pending) where T : class
    {
        T taken = pending;
        pending = null;
        return taken;
    }

    internal void Connect(string nick, PeerPINVOKE.PeerNickErrorCallback nickError, PeerPINVOKE.PeerConnectCallback connect, IntPtr param)
    {
        Disconnect();
        this.nickError = nickError;
        this.connect = connect;
        connectParam = param;
        TcpClient client = new TcpClient();
        lock (this) tcp = client;
        ConcurrentQueue<string> queue = inbox;
        new Thread(() =>
        {
            string reason = "The lobby server closed the connection.";
            try
            {
                int port;
                client.Connect(Environment.GetEnvironmentVariable("INFLUENCE_LOBBY_HOST") ?? "127.0.0.1",
                    int.TryParse(Environment.GetEnvironmentVariable("INFLUENCE_LOBBY_PORT"), out port) ? port : 29900);
                var reader = new StreamReader(client.GetStream());
                lock (this)
                {
                    // A later Connect or Disconnect has dropped this connection.
                    if (tcp != client) return;
                    writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
                }
                Send("LOGIN", nick);
                for (string line; (line = reader.ReadLine()) != null; ) queue.Enqueue(line);
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is InvalidOperationException)
            {
                reason = e.Message;
            }
            queue.Enqueue("CLOSED\t" + reason);
        }) { IsBackground = true }.Start();
    }

    internal void Send(params string[] fields)
    {
        string line = string.Join("\t", fields.Select(f => (f ?? "").Replace('\t', ' ').Replace('\n', ' ').Replace('\r', ' ')));
        lock (this)
        {
            try
            {
                if (writer != null) writer.WriteLine(line);
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                // The reader sees the closed connection and reports it.
            }
        }
    }

    internal void Disconnect()
    {
        inbox = new ConcurrentQueue<string>();
        lock (this)
        {
            if (tcp != null) tcp.Close();
            tcp = null;
            writer = null;
        }
        Reset();
    }

    void Reset()
    {
        Connected = reporting = false;
        connect = null;
        changeNick = null;
        listing = null;
        games.Clear();
        for (int i = 0; i < rooms.Length; i++)
        {
            rooms[i] = null;
            joins[i] = null;
            members[i] = new Dictionary<string, bool>();
        }
    }

    internal void ChangeNick(string nick, PeerPINVOKE.PeerChangeNickCallback callback, IntPtr param)
    {
        changeNick = callback;
        changeNickParam = param;
        Send("NICK", nick);
    }

    internal void Join(RoomType type, string id, PeerPINVOKE.PeerJoinRoomCallback callback, IntPtr param)
    {
        rooms[(int)type] = id;
        joins[(int)type] = callback;
        joinParams[(int)type] = param;
        if (type == RoomType.StagingRoom) reporting = false;
        Send("JOIN", id);
    }

    /// <summary>
    /// The server answers with the new room's id, then its member list.
    /// </summary>
    internal void CreateStagingRoom(string name, int maxPlayers, PeerPINVOKE.PeerJoinRoomCallback callback, IntPtr param)
    {
        rooms[(int)RoomType.StagingRoom] = null;
        joins[(int)RoomType.StagingRoom] = callback;
        joinParams[(int)RoomType.StagingRoom] = param;
        hostedName = name;
        hostedMax = maxPlayers;
        reporting = true;
        Send("HOST", maxPlayers.ToString());
    }

    internal void Leave(RoomType type)
    {
        if (rooms[(int)type] != null || joins[(int)type] != null) Send("PART", rooms[(int)type]);
        rooms[(int)type] = null;
        joins[(int)type] = null;
        members[(int)type] = new Dictionary<string, bool>();
        if (type == RoomType.StagingRoom) reporting = false;
    }

    internal bool InRoom(RoomType type)
    {
        return rooms[(int)type] != null && joins[(int)type] == null;
    }

    internal void MessageRoom(RoomType type, string message)
    {
        if (InRoom(type)) Send("MSG", rooms[(int)type], message);
    }

    internal void EnumPlayers(RoomType type, PeerPINVOKE.PeerEnumPlayersCallback callback, IntPtr param)
    {
        int index = 0;
        foreach (var member in members[(int)type])
        {
            callback(Self, PEERBool.PEERTrue, type, index++, member.Key, member.Value ? Peer.PEER_FLAG_READY : 0, param);
        }
        callback(Self, PEERBool.PEERTrue, type, -1, null, 0, param);
    }

    internal bool GetReady(string nick, out int ready)
    {
        bool isReady;
        bool found = members[(int)RoomType.StagingRoom].TryGetValue(nick, out isReady);
        ready = isReady ? 1 : 0;
        return found;
    }

    internal bool AllReady
    {
        get { return InRoom(RoomType.StagingRoom) && members[(int)RoomType.StagingRoom].Values.All(r => r); }
    }

    internal void StartGame(string message, int reportingOptions)
    {
        if ((reportingOptions & Peer.PEER_STOP_REPORTING) != 0) reporting = false;
        Send("START", reportingOptions.ToString(), message);
    }

    internal void StartListingGames(PeerPINVOKE.PeerListingGamesCallback callback, IntPtr param)
    {
        // Games come from the lobby server's GAME and UNGAME lines, and each handle points to a
        // LobbyGame, where the SDK browses the GameSpy master server and hands out its own server
        // objects.
        listing = callback;
        listingParam = param;
        games.Clear();
        callback(Self, PEERBool.PEERTrue, null, IntPtr.Zero, PEERBool.PEERFalse, Peer.PEER_CLEAR, 0, param);
        Send("LIST");
    }

    /// <summary>
    /// Reports the hosted game's keys as the SDK does: the room's name, player count and maximum,
    /// then each key the game lists in its qrKeyList callback, valued by its qrServerKey callback.
    /// </summary>
    internal void Report()
    {
        // The keys go out in one KEYS line on each call, where the SDK's qr2 reporting answers the
        // master server's queries over UDP.
        if (!reporting || !InRoom(RoomType.StagingRoom)) return;
        var keys = new List<int>();
        IntPtr keyBuffer = PeerPINVOKE.Alloc(keys);
        var qrKeyList = On<PeerPINVOKE.PeerQRKeyListCallback>("qrKeyList");
        if (qrKeyList != null) qrKeyList(Self, qr2_key_type.key_server, keyBuffer, Param);
        PeerPINVOKE.Free(keyBuffer);
        var fields = new List<string> { "KEYS", "hostname", hostedName, "numplayers", members[(int)RoomType.StagingRoom].Count.ToString(), "maxplayers", hostedMax.ToString() };
        foreach (int key in keys)
        {
            var value = new StringBuilder();
            IntPtr buffer = PeerPINVOKE.Alloc(value);
            On<PeerPINVOKE.PeerQRServerKeyCallback>("qrServerKey")(Self, key, buffer, Param);
            PeerPINVOKE.Free(buffer);
            string name;
            fields.Add(keyNames.TryGetValue(key, out name) ? name : key.ToString());
            fields.Add(value.ToString());
        }
        Send(fields.ToArray());
    }

    internal void Think()
    {
        string line;
        while (inbox.TryDequeue(out line))
        {
            string[] f = line.Split('\t');
            RoomType type = f.Length > 1 && f[1] == TitleRoomId ? RoomType.TitleRoom : RoomType.StagingRoom;
            switch (f[0])
            {
                case "OK":
                    Connected = true;
                    var connected = Take(ref connect);
                    if (connected != null) connected(Self, PEERBool.PEERTrue, 0, connectParam);
                    break;
                case "ERR":
                    if (nickError != null) nickError(Self, int.Parse(f[1]), f[2], 0, IntPtr.Zero, connectParam);
                    break;
                case "NICK":
                    var changed = Take(ref changeNick);
                    if (changed != null) changed(Self, f[3] == "1" ? PEERBool.PEERTrue : PEERBool.PEERFalse, f[1], f[2], changeNickParam);
                    break;
                case "HOSTED":
                    if (joins[(int)RoomType.StagingRoom] != null) rooms[(int)RoomType.StagingRoom] = f[1];
                    break;
                case "NAMES":
                    Names(type, f);
                    break;
                case "FAIL":
                    rooms[(int)type] = null;
                    var failed = Take(ref joins[(int)type]);
                    if (failed != null) failed(Self, PEERBool.PEERFalse, PEERJoinResult.PEERJoinFailed, type, joinParams[(int)type]);
                    break;
                case "MSG":
                    var roomMessage = On<PeerPINVOKE.PeerRoomMessageCallback>("roomMessage");
                    // Every message arrives as NormalMessage because MSG lines carry no type,
                    // unlike the SDK, which passes on the type each message was sent with.
                    if (roomMessage != null) roomMessage(Self, type, f[2], f[3], MessageType.NormalMessage, Param);
                    break;
                case "START":
                    IntPtr server;
                    games.TryGetValue(f[1], out server);
                    var gameStarted = On<PeerPINVOKE.PeerGameStartedCallback>("gameStarted");
                    if (gameStarted != null) gameStarted(Self, server, f[2], Param);
                    break;
                case "GAME":
                    Listed(f);
                    break;
                case "UNGAME":
                    IntPtr removed;
                    if (listing != null && games.TryGetValue(f[1], out removed))
                    {
                        games.Remove(f[1]);
                        listing(Self, PEERBool.PEERTrue, null, removed, PEERBool.PEERTrue, Peer.PEER_REMOVE, 100, listingParam);
                    }
                    break;
                case "CLOSED":
                    var failedConnect = Take(ref connect);
                    Disconnect();
                    var disconnected = On<PeerPINVOKE.PeerDisconnectedCallback>("disconnected");
                    if (failedConnect != null) failedConnect(Self, PEERBool.PEERFalse, Peer.PEER_DISCONNECTED, connectParam);
                    else if (disconnected != null) disconnected(Self, f[1], Param);
                    return;
            }
        }
    }

    /// <summary>
    /// NAMES id (nick ready)*: the room's members. The first list after a join answers it; later
    /// ones are compared with the last to report who joined, left or changed their ready flag.
    /// </summary>
    void Names(RoomType type, string[] f)
    {
        int t = (int)type;
        if (rooms[t] != f[1]) return;
        var old = members[t];
        var now = new Dictionary<string, bool>();
        for (int i = 2; i + 1 < f.Length; i += 2) now[f[i]] = f[i + 1] == "1";
        members[t] = now;
        var joined = Take(ref joins[t]);
        if (joined != null)
        {
            joined(Self, PEERBool.PEERTrue, PEERJoinResult.PEERJoinSuccess, type, joinParams[t]);
        }
        else
        {
            var playerLeft = On<PeerPINVOKE.PeerPlayerLeftCallback>("playerLeft");
            var playerJoined = On<PeerPINVOKE.PeerPlayerJoinedCallback>("playerJoined");
            var readyChanged = On<PeerPINVOKE.PeerReadyChangedCallback>("readyChanged");
            foreach (string nick in old.Keys.Except(now.Keys)) if (playerLeft != null) playerLeft(Self, type, nick, "", Param);
            foreach (string nick in now.Keys.Except(old.Keys)) if (playerJoined != null) playerJoined(Self, type, nick, Param);
            foreach (string nick in now.Keys.Intersect(old.Keys).Where(n => now[n] != old[n]).ToList())
            {
                if (readyChanged != null) readyChanged(Self, nick, now[nick] ? PEERBool.PEERTrue : PEERBool.PEERFalse, Param);
            }
        }
        if (type == RoomType.StagingRoom && old.Count != now.Count) Report();
    }

    /// <summary>
    /// GAME id address (key value)*: a listed game, new or changed.
    /// </summary>
    void Listed(string[] f)
    {
        if (listing == null) return;
        IntPtr handle;
        bool known = games.TryGetValue(f[1], out handle);
        if (!known) games[f[1]] = handle = PeerPINVOKE.Alloc(new LobbyGame { Id = f[1] });
        LobbyGame game = PeerPINVOKE.Get<LobbyGame>(new System.Runtime.InteropServices.HandleRef(null, handle));
        game.Address = f[2];
        game.UpdateTime = (uint)Environment.TickCount;
        game.Keys.Clear();
        for (int i = 3; i + 1 < f.Length; i += 2) game.Keys[f[i]] = f[i + 1];
        listing(Self, PEERBool.PEERTrue, game.Value("hostname", ""), handle, PEERBool.PEERTrue, known ? Peer.PEER_UPDATE : Peer.PEER_ADD, 100, listingParam);
    }
}
