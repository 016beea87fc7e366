using System;

namespace NetworkStateManagement.GSNet
{
    /// <summary>
    /// A player, by nick, who joined or left a room.
    /// </summary>
    public class PlayerNickEventArgs : EventArgs
    {
        public PlayerNickEventArgs(string nick)
        {
            Nick = nick;
        }

        public string Nick { get; private set; }
    }
}
