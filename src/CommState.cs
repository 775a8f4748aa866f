namespace LorroZa
{
    /// <summary>
    /// State of the command link kept by VelnonorComm.
    /// </summary>
    public enum CommState
    {
        Disconnected,
        Connecting,
        Connected,
        Reconnecting,
        Lost
    }

    /// <summary>
    /// Last ping answer, "ACK status mode session client": a new Session means a new connection,
    /// the same Session with a new Client a reconnection.
    /// </summary>
    public struct PingInfo
    {
        public string Status;
        public string Mode;
        public string Session;
        public string Client;
    }
}
