using System;

namespace NetworkStateManagement.GSNet
{
    /// <summary>
    /// Event payload naming a player by nick, such as one who left the game room.
    /// </summary>
    class PlayerNickEventArgs : EventArgs
    {
        public string Nick { get; private set; }

        public PlayerNickEventArgs(string nick)
        {
            Nick = nick;
        }
    }
}
