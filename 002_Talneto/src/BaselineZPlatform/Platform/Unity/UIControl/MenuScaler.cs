using UnityEngine;

namespace Talneto.BaselineZPlatform.Platform.Unity.UIControl
{
    /// <summary>
    /// Whether a menu takes the user's menu scale.
    /// </summary>
    public class MenuScaler : MonoBehaviour
    {
        public bool ScalingEnabled { get; set; }
    }
}
