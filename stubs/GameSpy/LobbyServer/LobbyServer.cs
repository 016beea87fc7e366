// Stand-in for GameSpy's chat and master servers, which are gone: a small lobby on TCP that the
// managed PeerPINVOKE of stubs/GameSpy talks to. It listens on INFLUENCE_LOBBY_HOST (an IP address,
// 127.0.0.1 by default) and INFLUENCE_LOBBY_PORT (29900 by default). One line a message, fields
// split by tabs. It holds the nicks in use, the title room, the hosted games (the keys their host
// reports and the host's address) and each staging room with its members and ready flags, and
// relays chat, the start of a game and who left.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameSpyLobby
{
    public sealed class LobbyServer : IDisposable
    {
        const int InUse = 1, Invalid = 2, StopReporting = 1; // PEER_IN_USE, PEER_INVALID, PEER_STOP_REPORTING

        sealed class Client
        {
            public TcpClient Tcp;
            public StreamWriter Writer;
            public string Nick;
            public bool Listing;
            public Room Staging;
        }

        sealed class Room
        {
            public string Id, Address;
            public Client Host;
            public int Max;
            public bool Listed;
            public string[] Keys = new string[0];
            public readonly List<Client> Members = new List<Client>();
            public readonly HashSet<Client> Ready = new HashSet<Client>();
        }

        readonly TcpListener listener;
        readonly object gate = new object();
        readonly List<Client> clients = new List<Client>();
        readonly Room title = new Room { Id = "title" };
        readonly Dictionary<string, Room> games = new Dictionary<string, Room>();
        int lastGame;

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public LobbyServer(IPAddress address, int port)
        {
            listener = new TcpListener(address, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            int port;
            string host = Environment.GetEnvironmentVariable("INFLUENCE_LOBBY_HOST") ?? "127.0.0.1";
            if (!int.TryParse(Environment.GetEnvironmentVariable("INFLUENCE_LOBBY_PORT"), out port)) port = 29900;
            new LobbyServer(IPAddress.Parse(host), port);
            Console.WriteLine("Lobby server listening on " + host + ":" + port + " (Ctrl+C stops it).");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Dispose()
        {
            listener.Stop();
            lock (gate) foreach (Client c in clients) c.Tcp.Close();
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    var c = new Client { Tcp = listener.AcceptTcpClient() };
                    c.Writer = new StreamWriter(c.Tcp.GetStream()) { AutoFlush = true, NewLine = "\n" };
                    lock (gate) clients.Add(c);
                    new Thread(() => Serve(c)) { IsBackground = true }.Start();
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
                // The listener was stopped.
            }
        }

        void Serve(Client c)
        {
            try
            {
                var reader = new StreamReader(c.Tcp.GetStream());
                for (string line; (line = reader.ReadLine()) != null; )
                {
                    lock (gate) Handle(c, line.Split('\t'));
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                // The player's connection broke: the same as leaving.
            }
            lock (gate)
            {
                Leave(c, title);
                Leave(c, c.Staging);
                clients.Remove(c);
                c.Tcp.Close();
            }
        }

        static void Send(Client c, params object[] fields)
        {
            try
            {
                c.Writer.WriteLine(string.Join("\t", fields));
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                // Its reader thread drops the player.
            }
        }

        void Handle(Client c, string[] f)
        {
            string arg = f.Length > 1 ? f[1] : "";
            if (c.Nick == null && f[0] != "LOGIN") return;
            Room room = c.Staging;
            switch (f[0])
            {
                case "LOGIN": // LOGIN nick → OK nick | ERR code nick
                    if (c.Nick != null) break;
                    int error = NickError(arg);
                    if (error != 0)
                    {
                        Send(c, "ERR", error, arg);
                        break;
                    }
                    c.Nick = arg;
                    Send(c, "OK", arg);
                    break;
                case "NICK": // NICK new → NICK old new 1|0
                    bool renamed = NickError(arg) == 0;
                    Send(c, "NICK", c.Nick, arg, renamed ? 1 : 0);
                    if (!renamed) break;
                    c.Nick = arg;
                    if (title.Members.Contains(c)) SendNames(title);
                    if (room != null) SendNames(room);
                    break;
                case "LIST": // → GAME lines now and whenever the list changes
                    c.Listing = true;
                    foreach (Room game in games.Values) if (game.Listed) Send(c, GameLine(game));
                    break;
                case "HOST": // HOST maxPlayers → HOSTED room, then its NAMES
                    Leave(c, room);
                    c.Staging = room = new Room { Id = "g" + ++lastGame, Host = c, Max = int.Parse(arg) };
                    room.Address = ((IPEndPoint)c.Tcp.Client.RemoteEndPoint).Address.ToString();
                    games[room.Id] = room;
                    room.Members.Add(c);
                    Send(c, "HOSTED", room.Id);
                    SendNames(room);
                    break;
                case "KEYS": // KEYS (key value)*: the host's report, which lists its game
                    if (room == null || room.Host != c) break;
                    room.Keys = f.Skip(1).ToArray();
                    room.Listed = true;
                    foreach (Client l in clients) if (l.Listing) Send(l, GameLine(room));
                    break;
                case "JOIN": // JOIN room → NAMES room | FAIL room
                    if (arg == title.Id)
                    {
                        if (!title.Members.Contains(c)) title.Members.Add(c);
                        SendNames(title);
                        break;
                    }
                    Room joined;
                    if (!games.TryGetValue(arg, out joined) || !joined.Listed || joined.Members.Count >= joined.Max)
                    {
                        Send(c, "FAIL", arg);
                        break;
                    }
                    Leave(c, room);
                    c.Staging = joined;
                    joined.Members.Add(c);
                    SendNames(joined);
                    break;
                case "PART": // PART room
                    Leave(c, arg == title.Id ? title : room);
                    break;
                case "MSG": // MSG room text → MSG room nick text to every member
                    Room to = arg == title.Id ? title : room;
                    if (to != null && to.Members.Contains(c)) foreach (Client m in to.Members) Send(m, "MSG", to.Id, c.Nick, f.Length > 2 ? f[2] : "");
                    break;
                case "READY": // READY 1|0
                    if (room == null) break;
                    if (arg == "1") room.Ready.Add(c);
                    else room.Ready.Remove(c);
                    SendNames(room);
                    break;
                case "START": // START reportingOptions message → START room message to the others
                    if (room == null || room.Host != c) break;
                    foreach (Client m in room.Members) if (m != c) Send(m, "START", room.Id, f.Length > 2 ? f[2] : "");
                    if ((int.Parse(arg) & StopReporting) != 0) Unlist(room);
                    break;
            }
        }

        int NickError(string nick)
        {
            if (string.IsNullOrEmpty(nick) || nick.Any(char.IsWhiteSpace)) return Invalid;
            return clients.Any(o => string.Equals(o.Nick, nick, StringComparison.OrdinalIgnoreCase)) ? InUse : 0;
        }

        static string GameLine(Room game)
        {
            return string.Join("\t", new[] { "GAME", game.Id, game.Address }.Concat(game.Keys));
        }

        static void SendNames(Room room)
        {
            var fields = new List<object> { "NAMES", room.Id };
            foreach (Client m in room.Members)
            {
                fields.Add(m.Nick);
                fields.Add(room.Ready.Contains(m) ? 1 : 0);
            }
            foreach (Client m in room.Members) Send(m, fields.ToArray());
        }

        void Unlist(Room room)
        {
            if (room.Listed) foreach (Client l in clients) if (l.Listing) Send(l, "UNGAME", room.Id);
            room.Listed = false;
        }

        /// <summary>
        /// A host that leaves its staging room takes its game off the list; the others stay in the
        /// room until they leave too.
        /// </summary>
        void Leave(Client c, Room room)
        {
            if (room == null || !room.Members.Remove(c)) return;
            room.Ready.Remove(c);
            if (c.Staging == room) c.Staging = null;
            if (room.Host == c)
            {
                Unlist(room);
                games.Remove(room.Id);
                room.Host = null;
            }
            SendNames(room);
        }
    }
}
