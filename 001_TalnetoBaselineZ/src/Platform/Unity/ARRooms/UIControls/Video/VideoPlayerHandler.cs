using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.ARRooms.UIControls.Video
{
    /// <summary>
    /// The controls of a video window's player; the window removes them before its project closes.
    /// </summary>
    public class VideoPlayerHandler : MonoBehaviour
    {
    }
}
