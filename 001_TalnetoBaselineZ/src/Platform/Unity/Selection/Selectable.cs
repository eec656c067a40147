using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Selection
{
    /// <summary>
    /// An object the user can select.
    /// </summary>
    public class Selectable : MonoBehaviour
    {
    }
}
