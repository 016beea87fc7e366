// Stand-in for Lidgren.Network (the gen2 API), which NuGet does not serve: only the members this
// game calls, doing the work over UDP sockets. A NetClient connects to a NetServer through a
// handshake that refuses another application identifier; both ends keep the connection alive and
// drop it when the other side falls silent; the reliable channels resend until acknowledged and
// the in-order channels keep their order. The wire format is this stand-in's own.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Lidgren.Network
{
    /// <summary>
    /// How a message travels: the reliable channels resend until acknowledged; the in-order ones
    /// drop (unreliable) or hold back (reliable) what arrives after a later message.
    /// </summary>
    public enum NetChannel : byte { Unreliable, UnreliableInOrder1, ReliableUnordered, ReliableInOrder1 }

    [Flags]
    public enum NetMessageType { Data = 1, StatusChanged = 2, OutOfBandData = 4 }

    public enum NetConnectionStatus { Connecting, Connected, Disconnecting, Disconnected }

    public class NetException : Exception
    {
        public NetException(string message) : base(message) { }
    }

    public class NetConfiguration
    {
        public NetConfiguration(string appIdentifier)
        {
            ApplicationIdentifier = appIdentifier;
            MaxConnections = 16;
        }

        /// <summary>A server refuses clients whose identifier differs from its own.</summary>
        public string ApplicationIdentifier { get; private set; }
        public int MaxConnections { get; set; }
        /// <summary>This stand-in has no discovery, so it never answers such requests.</summary>
        public bool AnswerDiscoveryRequests { get; set; }
        /// <summary>The local UDP port; 0 lets the system pick one.</summary>
        public int Port { get; set; }
    }

    /// <summary>
    /// A message's bytes and a read position. Every value here is whole bytes, so Position and
    /// LengthBits (both in bits) are multiples of eight. Reading past the end throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public class NetBuffer
    {
        byte[] data = new byte[32];
        int length, position;

        public int LengthBits { get { return length * 8; } }
        public int Position { get { return position * 8; } }

        public void Write(byte value)
        {
            Write(new byte[] { value }, 0, 1);
        }

        public void Write(int value)
        {
            byte[] bytes = new byte[4];
            BinaryPrimitives.WriteInt32LittleEndian(bytes, value);
            Write(bytes, 0, 4);
        }

        public void Write(float value)
        {
            Write(BitConverter.SingleToInt32Bits(value));
        }

        /// <summary>The UTF-8 byte count, then the bytes.</summary>
        public void Write(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            Write(bytes.Length);
            Write(bytes, 0, bytes.Length);
        }

        public byte ReadByte()
        {
            return data[Take(1)];
        }

        public int ReadInt32()
        {
            return BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(Take(4), 4));
        }

        public float ReadFloat()
        {
            return BitConverter.Int32BitsToSingle(ReadInt32());
        }

        public string ReadString()
        {
            int count = ReadInt32();
            return Encoding.UTF8.GetString(data, Take(count), count);
        }

        internal void Write(byte[] source, int offset, int count)
        {
            if (length + count > data.Length) Array.Resize(ref data, Math.Max(2 * data.Length, length + count));
            Array.Copy(source, offset, data, length, count);
            length += count;
        }

        internal byte[] ToArray()
        {
            return data.AsSpan(0, length).ToArray();
        }

        internal byte[] ReadRest()
        {
            int count = length - position;
            return data.AsSpan(Take(count), count).ToArray();
        }

        /// <summary>Replaces the content with a received message and reads it from the start.</summary>
        internal void Reset(byte[] message)
        {
            length = position = 0;
            Write(message, 0, message.Length);
        }

        int Take(int count)
        {
            if (count < 0 || position + count > length) throw new ArgumentOutOfRangeException("count", "Read past the end of the message.");
            position += count;
            return position - count;
        }
    }

    /// <summary>One end's view of a connection to a remote peer, with the channels' sequence state.</summary>
    public class NetConnection
    {
        internal readonly IPEndPoint RemoteEndPoint;
        internal double LastHeard, LastSent = double.MinValue, LastResend;
        internal readonly int[] NextSequence = new int[4];
        internal readonly Dictionary<(NetChannel, int), NetBuffer> Unacknowledged = new Dictionary<(NetChannel, int), NetBuffer>();
        internal int LastUnreliableInOrder = -1, NextReliableInOrder;
        internal readonly HashSet<int> ReliableUnorderedSeen = new HashSet<int>();
        internal readonly Dictionary<int, byte[]> HeldBack = new Dictionary<int, byte[]>();

        internal NetConnection(IPEndPoint remoteEndPoint, NetConnectionStatus status)
        {
            RemoteEndPoint = remoteEndPoint;
            Status = status;
            LastHeard = NetBase.Now;
        }

        public NetConnectionStatus Status { get; internal set; }
    }

    /// <summary>
    /// A UDP socket and a thread that receives, acknowledges, resends, pings and times out.
    /// Received data and status changes wait in a queue for ReadMessage.
    /// </summary>
    public abstract class NetBase
    {
        const byte Connect = 0, Accept = 1, Refuse = 2, Data = 3, Ack = 4, Ping = 5, Disconnect = 6;
        const double ConnectInterval = 0.25, ResendInterval = 0.1, PingInterval = 1, Timeout = 10;
        static readonly Stopwatch clock = Stopwatch.StartNew();

        internal readonly NetConfiguration Configuration;
        internal readonly object Sync = new object();
        internal readonly List<NetConnection> connections = new List<NetConnection>();
        readonly Queue<(NetMessageType Type, byte[] Data, NetConnection Sender)> received = new Queue<(NetMessageType, byte[], NetConnection)>();
        NetMessageType enabledTypes = NetMessageType.Data | NetMessageType.StatusChanged;
        internal Socket Socket;
        Thread thread;
        volatile bool running;

        protected NetBase(NetConfiguration configuration)
        {
            Configuration = configuration;
        }

        internal static double Now { get { return clock.Elapsed.TotalSeconds; } }

        public NetBuffer CreateBuffer()
        {
            return new NetBuffer();
        }

        /// <summary>Messages of a disabled type are dropped instead of queued.</summary>
        public void SetMessageTypeEnabled(NetMessageType type, bool enabled)
        {
            lock (Sync) enabledTypes = enabled ? enabledTypes | type : enabledTypes & ~type;
        }

        /// <summary>Binds the socket to the configured port and starts the network thread.</summary>
        public void Start()
        {
            Socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            Socket.Bind(new IPEndPoint(IPAddress.Any, Configuration.Port));
            running = true;
            thread = new Thread(Run) { IsBackground = true, Name = "Lidgren.Network" };
            thread.Start();
        }

        /// <summary>
        /// Tells every connected peer the reason, drops the connections and closes the socket.
        /// </summary>
        public void Shutdown(string reason)
        {
            lock (Sync)
            {
                foreach (NetConnection connection in connections.ToArray()) Drop(connection, reason, true);
            }
            running = false;
            if (thread != null) thread.Join();
        }

        internal void SendData(NetBuffer message, NetConnection connection, NetChannel channel)
        {
            lock (Sync)
            {
                if (connection.Status != NetConnectionStatus.Connected) throw new NetException("Not connected.");
                int sequence = connection.NextSequence[(int)channel]++;
                NetBuffer packet = Packet(Data);
                packet.Write((byte)channel);
                packet.Write(sequence);
                byte[] bytes = message.ToArray();
                packet.Write(bytes, 0, bytes.Length);
                if (channel >= NetChannel.ReliableUnordered) connection.Unacknowledged[(channel, sequence)] = packet;
                Send(connection, packet);
            }
        }

        internal bool Read(NetBuffer buffer, out NetMessageType type, out NetConnection sender)
        {
            lock (Sync)
            {
                if (received.Count == 0)
                {
                    type = 0;
                    sender = null;
                    return false;
                }
                var message = received.Dequeue();
                buffer.Reset(message.Data);
                type = message.Type;
                sender = message.Sender;
                return true;
            }
        }

        /// <summary>A connection request from an endpoint; only a server answers it.</summary>
        internal virtual void Connecting(IPEndPoint from, string applicationIdentifier, NetConnection connection)
        {
        }

        internal void Answer(IPEndPoint to, bool accept, string reason)
        {
            NetBuffer packet = Packet(accept ? Accept : Refuse);
            packet.Write(reason);
            Socket.SendTo(packet.ToArray(), to);
        }

        internal void SetStatus(NetConnection connection, NetConnectionStatus status, string reason)
        {
            connection.Status = status;
            NetBuffer message = new NetBuffer();
            message.Write(reason);
            Enqueue(NetMessageType.StatusChanged, message.ToArray(), connection);
        }

        void Run()
        {
            byte[] datagram = new byte[65536];
            EndPoint from = new IPEndPoint(IPAddress.Any, 0);
            while (running)
            {
                try
                {
                    if (Socket.Poll(10000, SelectMode.SelectRead))
                    {
                        NetBuffer packet = new NetBuffer();
                        packet.Write(datagram, 0, Socket.ReceiveFrom(datagram, ref from));
                        lock (Sync) Receive((IPEndPoint)from, packet);
                    }
                    lock (Sync) Heartbeat();
                }
                catch (SocketException) { }
                catch (ArgumentOutOfRangeException) { } // a datagram too short to be ours
            }
            Socket.Close();
        }

        void Receive(IPEndPoint from, NetBuffer packet)
        {
            byte kind = packet.ReadByte();
            NetConnection connection = connections.Find(c => c.RemoteEndPoint.Equals(from));
            if (kind == Connect)
            {
                Connecting(from, packet.ReadString(), connection);
                return;
            }
            if (connection == null) return;
            connection.LastHeard = Now;
            switch (kind)
            {
                case Accept:
                    if (connection.Status == NetConnectionStatus.Connecting) SetStatus(connection, NetConnectionStatus.Connected, packet.ReadString());
                    break;
                case Refuse:
                case Disconnect:
                    Drop(connection, packet.ReadString(), false);
                    break;
                case Ack:
                    connection.Unacknowledged.Remove(((NetChannel)packet.ReadByte(), packet.ReadInt32()));
                    break;
                case Data:
                    ReceiveData(connection, (NetChannel)packet.ReadByte(), packet.ReadInt32(), packet.ReadRest());
                    break;
            }
        }

        void ReceiveData(NetConnection connection, NetChannel channel, int sequence, byte[] data)
        {
            if (channel >= NetChannel.ReliableUnordered)
            {
                NetBuffer ack = Packet(Ack);
                ack.Write((byte)channel);
                ack.Write(sequence);
                Send(connection, ack);
            }
            switch (channel)
            {
                case NetChannel.Unreliable:
                    Enqueue(NetMessageType.Data, data, connection);
                    break;
                case NetChannel.UnreliableInOrder1:
                    if (sequence <= connection.LastUnreliableInOrder) break;
                    connection.LastUnreliableInOrder = sequence;
                    Enqueue(NetMessageType.Data, data, connection);
                    break;
                case NetChannel.ReliableUnordered:
                    if (connection.ReliableUnorderedSeen.Add(sequence)) Enqueue(NetMessageType.Data, data, connection);
                    break;
                case NetChannel.ReliableInOrder1:
                    if (sequence >= connection.NextReliableInOrder) connection.HeldBack[sequence] = data;
                    while (connection.HeldBack.Remove(connection.NextReliableInOrder, out data))
                    {
                        connection.NextReliableInOrder++;
                        Enqueue(NetMessageType.Data, data, connection);
                    }
                    break;
            }
        }

        void Heartbeat()
        {
            double now = Now;
            foreach (NetConnection connection in connections.ToArray())
            {
                if (now - connection.LastHeard > Timeout)
                {
                    Drop(connection, "Connection timed out", false);
                }
                else if (connection.Status == NetConnectionStatus.Connecting)
                {
                    if (now - connection.LastSent < ConnectInterval) continue;
                    NetBuffer request = Packet(Connect);
                    request.Write(Configuration.ApplicationIdentifier);
                    Send(connection, request);
                }
                else
                {
                    if (now - connection.LastResend >= ResendInterval)
                    {
                        connection.LastResend = now;
                        foreach (NetBuffer packet in connection.Unacknowledged.Values) Send(connection, packet);
                    }
                    if (now - connection.LastSent >= PingInterval) Send(connection, Packet(Ping));
                }
            }
        }

        void Drop(NetConnection connection, string reason, bool tellRemote)
        {
            if (tellRemote)
            {
                NetBuffer notice = Packet(Disconnect);
                notice.Write(reason);
                Send(connection, notice);
            }
            connections.Remove(connection);
            SetStatus(connection, NetConnectionStatus.Disconnected, reason);
            // A client has only its server connection; without it, its socket closes.
            if (this is NetClient) running = false;
        }

        void Enqueue(NetMessageType type, byte[] data, NetConnection sender)
        {
            if ((type & enabledTypes) != 0) received.Enqueue((type, data, sender));
        }

        void Send(NetConnection connection, NetBuffer packet)
        {
            connection.LastSent = Now;
            Socket.SendTo(packet.ToArray(), connection.RemoteEndPoint);
        }

        static NetBuffer Packet(byte kind)
        {
            NetBuffer packet = new NetBuffer();
            packet.Write(kind);
            return packet;
        }
    }

    public class NetServer : NetBase
    {
        public NetServer(NetConfiguration configuration)
            : base(configuration)
        {
        }

        /// <summary>The operating system's handle of the server's UDP socket.</summary>
        public IntPtr SocketHandle { get { return Socket.Handle; } }

        /// <summary>A copy of the connected clients, in the order they connected.</summary>
        public List<NetConnection> Connections
        {
            get { lock (Sync) return new List<NetConnection>(connections); }
        }

        public void SendMessage(NetBuffer message, NetConnection connection, NetChannel channel)
        {
            SendData(message, connection, channel);
        }

        public void SendToAll(NetBuffer message, NetChannel channel)
        {
            lock (Sync)
            {
                foreach (NetConnection connection in connections) SendData(message, connection, channel);
            }
        }

        public bool ReadMessage(NetBuffer buffer, out NetMessageType type, out NetConnection sender)
        {
            return Read(buffer, out type, out sender);
        }

        internal override void Connecting(IPEndPoint from, string applicationIdentifier, NetConnection connection)
        {
            if (connection == null)
            {
                if (applicationIdentifier != Configuration.ApplicationIdentifier)
                {
                    Answer(from, false, "Wrong application identifier");
                    return;
                }
                if (connections.Count >= Configuration.MaxConnections)
                {
                    Answer(from, false, "Server full");
                    return;
                }
                connection = new NetConnection(from, NetConnectionStatus.Connecting);
                connections.Add(connection);
                SetStatus(connection, NetConnectionStatus.Connected, "Connected");
            }
            // Answered again when the client repeats a request whose answer was lost.
            connection.LastHeard = Now;
            Answer(from, true, "Connected");
        }
    }

    public class NetClient : NetBase
    {
        public NetClient(NetConfiguration configuration)
            : base(configuration)
        {
        }

        /// <summary>The connection to the server, from the call to Connect.</summary>
        public NetConnection ServerConnection { get; private set; }

        public NetConnectionStatus Status
        {
            get { return ServerConnection == null ? NetConnectionStatus.Disconnected : ServerConnection.Status; }
        }

        /// <summary>
        /// Starts connecting to a server (call Start first). Status turns Connected when the
        /// server accepts, or Disconnected when it refuses or does not answer in ten seconds.
        /// </summary>
        public void Connect(string host, int port)
        {
            IPAddress address = Array.Find(Dns.GetHostAddresses(host), a => a.AddressFamily == AddressFamily.InterNetwork);
            lock (Sync)
            {
                ServerConnection = new NetConnection(new IPEndPoint(address, port), NetConnectionStatus.Connecting);
                connections.Add(ServerConnection);
            }
        }

        public void SendMessage(NetBuffer message, NetChannel channel)
        {
            SendData(message, ServerConnection, channel);
        }

        /// <summary>Tells the server the reason and closes this client.</summary>
        public void Disconnect(string reason)
        {
            Shutdown(reason);
        }

        public bool ReadMessage(NetBuffer buffer, out NetMessageType type)
        {
            NetConnection sender;
            return Read(buffer, out type, out sender);
        }
    }
}
