namespace NetworkStateManagement
{
    /// <summary>
    /// First byte of the messages exchanged while joining and on the results screen.
    /// </summary>
    public enum MessageType : byte
    {
        PlayerReady = 2,
        PCColorSalutation = 100
    }
}
