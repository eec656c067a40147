namespace Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem
{
    /// <summary>
    /// How a window is turned: a flat window stands upright (Vertical) or lies flat (Horizontal); a 3D
    /// window stays level (Horizontal) or turns freely with the hands (Free).
    /// </summary>
    public enum WindowRotationMode
    {
        Horizontal,
        Vertical,
        Free
    }
}
