using UnityEngine;

namespace Talneto.BaselineZ.Geology.Unity.Application
{
    /// <summary>
    /// Timings of the user interface animations, in seconds.
    /// </summary>
    public class AnimationSettings : ScriptableObject
    {
        [Header("Loading")]
        public float GeneralLoadingVisualsDelay = 0.5f;

        public float GeneralLoadingShowDuration = 0.25f;

        [Header("Panels")]
        public float ShowPanelDelay = 0.5f;
    }
}
