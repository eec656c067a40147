using UnityEngine;

namespace Talneto.BaselineZ.Platform.Systems.ContextMenus
{
    /// <summary>
    /// Marks the objects attached to an item, such as its context menu, which are not part of the
    /// item's model.
    /// </summary>
    public class AttachedObjectsParent : MonoBehaviour
    {
    }
}
