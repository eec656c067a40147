using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Settings
{
    /// <summary>
    /// The app's colours.
    /// </summary>
    public class ColorSettings : ScriptableObject
    {
        public Color BaselineZBlue = new Color(0f, 0.47f, 0.84f);
    }
}
