using System;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.HEAD.Systems.Presentation.Scripts
{
    /// <summary>
    /// How the sync button shows one sync state.
    /// </summary>
    [Serializable]
    public class SyncInfo
    {
        public string ShowText;
        public Sprite Icon;
        public Color TextAndIconColor = Color.white;
        public bool IsButtonClickable;
        public bool RotateIcon;
    }
}
