namespace Talneto.BaselineZ.Platform.Unity.Networking
{
    /// <summary>
    /// The step a connection attempt has reached, as shown to the user.
    /// </summary>
    public enum DescriptiveConnectionState
    {
        AttemptMasterConnection,
        AttemptLobbyConnection,
        AttemptRoomConnection,
        AttemptLeaveRoom,
        ReconnectingServices,
        ServicesReconnected,
        RoomCreated,
        RoomJoined,
        RoomExited,
        Disconnected,
        Fail
    }
}
