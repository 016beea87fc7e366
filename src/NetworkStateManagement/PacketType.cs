namespace NetworkStateManagement
{
    /// <summary>
    /// First byte of the in-game commands.
    /// </summary>
    public enum PacketType : byte
    {
        VANQUISH = 3,
        CMD_MOVE_TO_LOBBY = 4
    }
}
