namespace Talneto.BaselineZ.Platform.Unity.ARRooms.Enums
{
    /// <summary>
    /// The part of the room a window is placed in.
    /// </summary>
    public enum ROOM_AREA
    {
        CENTER
    }
}
