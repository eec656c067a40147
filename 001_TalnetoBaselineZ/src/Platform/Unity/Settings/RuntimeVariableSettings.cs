using DG.Tweening;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Settings
{
    /// <summary>
    /// Values the screens use at run time.
    /// </summary>
    public class RuntimeVariableSettings : ScriptableObject
    {
        /// <summary>
        /// Shown for a project without an image of its own.
        /// </summary>
        public Sprite DefaultCloudImage;

        /// <summary>
        /// Seconds a window takes to move to its place.
        /// </summary>
        public float AnimationLength = 0.5f;

        public Ease AnimationEase = Ease.OutQuint;

        /// <summary>
        /// Whether a presentation's steps after the ones completed stay closed in its overview.
        /// </summary>
        public bool DisableFutureSteps;
    }
}
