namespace NetworkStateManagement
{
    /// <summary>
    /// First bytes of the colour picker's and results screen's messages (the readers test the
    /// same numbers).
    /// </summary>
    enum MessageType : byte
    {
        PlayerReady = 2,
        PCColorSalutation = 100,
    }
}
