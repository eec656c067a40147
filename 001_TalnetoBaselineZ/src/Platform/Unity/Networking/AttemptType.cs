namespace Talneto.BaselineZ.Platform.Unity.Networking
{
    /// <summary>
    /// What a connection attempt is for.
    /// </summary>
    public enum AttemptType
    {
        Connect,
        Reconnect,
        EnsureConnection,
        EnsureLobbyConnection,
        LeaveRoom,
        Disconnect
    }
}
