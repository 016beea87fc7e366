// Compile-only skeleton of the Lidgren.Network API the game calls (replaced by the stand-in).
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Lidgren.Network
{
    public enum NetChannel { Unreliable, UnreliableInOrder1, ReliableUnordered, ReliableInOrder1 }
    [Flags] public enum NetMessageType { None = 0, Data = 1, StatusChanged = 2, OutOfBandData = 4 }
    public enum NetConnectionStatus { Disconnected, Connecting, Connected, Disconnecting }
    public class NetException : Exception { }
    public class NetConfiguration
    {
        public NetConfiguration(string appIdentifier) { }
        public int MaxConnections { get; set; }
        public bool AnswerDiscoveryRequests { get; set; }
        public int Port { get; set; }
    }
    public class NetBuffer
    {
        public int Position { get; set; }
        public int LengthBits { get; set; }
        public void Write(byte v) { }
        public void Write(string v) { }
        public void Write(float v) { }
        public void Write(int v) { }
        public byte ReadByte() { return 0; }
        public string ReadString() { return ""; }
        public float ReadFloat() { return 0; }
        public int ReadInt32() { return 0; }
    }
    public class NetConnection { public NetConnectionStatus Status { get; set; } }
    public class NetBase
    {
        public void SetMessageTypeEnabled(NetMessageType type, bool enabled) { }
        public void Start() { }
        public NetBuffer CreateBuffer() { return new NetBuffer(); }
        public void Shutdown(string reason) { }
    }
    public class NetServer : NetBase
    {
        public NetServer(NetConfiguration config) { }
        public IntPtr SocketHandle { get { return IntPtr.Zero; } }
        public List<NetConnection> Connections { get { return new List<NetConnection>(); } }
        public void SendMessage(NetBuffer buffer, NetConnection connection, NetChannel channel) { }
        public void SendToAll(NetBuffer buffer, NetChannel channel) { }
    }
    public class NetClient : NetBase
    {
        public NetConnectionStatus Status { get { return NetConnectionStatus.Disconnected; } }
        public NetConnection ServerConnection { get { return null; } }
        public void SendMessage(NetBuffer buffer, NetChannel channel) { }
        public void Disconnect(string reason) { }
        public bool ReadMessage(NetBuffer buffer, out NetMessageType type) { type = NetMessageType.None; return false; }
    }
}

namespace Lidgren.Network.Xna
{
    public static class XnaSerialization
    {
        public static void Write(this NetBuffer buffer, Vector2 v) { }
        public static void Write(this NetBuffer buffer, Vector4 v) { }
        public static Vector2 ReadVector2(this NetBuffer buffer) { return Vector2.Zero; }
        public static Vector4 ReadVector4(this NetBuffer buffer) { return Vector4.Zero; }
    }
}
