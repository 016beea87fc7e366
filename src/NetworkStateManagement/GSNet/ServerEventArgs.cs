using System;

namespace NetworkStateManagement.GSNet
{
    /// <summary>
    /// Event payload naming the listed server that was added, updated or removed.
    /// </summary>
    class ServerEventArgs : EventArgs
    {
        public GSServer Server { get; private set; }

        public ServerEventArgs(GSServer server)
        {
            Server = server;
        }
    }
}
