using System;

namespace NetworkStateManagement.GSNet
{
    /// <summary>
    /// A server listed, updated or removed in the lobby's game list.
    /// </summary>
    internal class ServerEventArgs : EventArgs
    {
        public ServerEventArgs(GSServer server)
        {
            Server = server;
        }

        public GSServer Server { get; private set; }
    }
}
