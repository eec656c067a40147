using UnityEngine;

namespace Talneto.BaselineZPlatform.Platform.Unity.MainMenu
{
    /// <summary>
    /// A button of a main menu that is shown or hidden as the menu's state asks.
    /// </summary>
    public abstract class MainMenuButton : MonoBehaviour
    {
        public abstract void ToggleButton(bool doEnable);
    }
}
