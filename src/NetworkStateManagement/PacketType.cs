namespace NetworkStateManagement
{
    /// <summary>First bytes of in-game messages (GameplayScreen tests the same numbers).</summary>
    enum PacketType : byte
    {
        VANQUISH = 3,
        CMD_MOVE_TO_LOBBY = 4,
    }
}
