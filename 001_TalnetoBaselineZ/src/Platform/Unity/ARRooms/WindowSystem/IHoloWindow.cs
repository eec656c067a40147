namespace Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem
{
    /// <summary>
    /// A window in the shared room that shows one piece of content.
    /// </summary>
    public interface IHoloWindow
    {
    }
}
