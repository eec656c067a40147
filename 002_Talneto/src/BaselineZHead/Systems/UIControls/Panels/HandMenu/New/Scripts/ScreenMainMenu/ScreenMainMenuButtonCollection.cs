/*
 * Shows this object only while at least one direct child of m_buttonCollection has a
 * ScreenMainMenuButton and is itself active; otherwise it hides the object.
 */
using UnityEngine;

namespace Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts.ScreenMainMenu
{
    public class ScreenMainMenuButtonCollection : MonoBehaviour
    {
        [SerializeField]
        private Transform m_buttonCollection;
        
        public void UpdateButtonCollection()
        {
            if (m_buttonCollection == null) return;
            
            foreach (Transform child in m_buttonCollection)
            {
                // activeSelf ignores parents, so a child still counts while this object is hidden.
                // The first match ends the search, and with no matching children the object is
                // hidden.
                if (child.gameObject.TryGetComponent(out ScreenMainMenuButton _) && child.gameObject.activeSelf)
                {
                    gameObject.SetActive(true);
                    return;
                }
            }
            
            gameObject.SetActive(false);
        }
    }
}
