/*
 * Main menu button whose show or hide switches its own GameObject, then lets the owning collection
 * recompute whether any button is visible.
 */
using UnityEngine;
using Talneto.BaselineZPlatform.Platform.Unity.MainMenu;

namespace Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts.ScreenMainMenu
{
    public class ScreenMainMenuButton : MainMenuButton
    {
        [SerializeField] 
        private ScreenMainMenuButtonCollection m_buttonCollection;

        public override void ToggleButton(bool doEnable)
        {
            // Activation comes before the update so the collection reads the new activeSelf.
            gameObject.SetActive(doEnable);
            m_buttonCollection.UpdateButtonCollection();
        }
    }
}
