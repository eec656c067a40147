using UnityEngine;
using UnityEngine.UI;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    /// <summary>
    /// A button that shows or hides a panel of its menu, such as a list to pick from.
    /// </summary>
    public class ExpandPanelButton : MonoBehaviour
    {
        [SerializeField] private Button m_button;

        [SerializeField] private GameObject m_panel;

        public bool IsExpanded => m_panel.activeSelf;

        private void Awake()
        {
            m_button.onClick.AddListener(ToggleExpand);
        }

        public void ToggleExpand()
        {
            m_panel.SetActive(!m_panel.activeSelf);
        }
    }
}
