using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem
{
    /// <summary>
    /// The part of a window that shows its content; there is one kind for each kind of file.
    /// </summary>
    public abstract class ContentContainer : MonoBehaviour
    {
    }
}
