/*
 * Wires each button to show the panel at the same array index and hide every other panel, then
 * selects the first tab in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Talneto.BaselineZ.Platform.AR.UIControl
{
    /// <summary>
    /// Tabs: each button shows its own panel; the first tab starts active.
    /// </summary>
    public class ARTabHelper : MonoBehaviour
    {
        [SerializeField] private Button[] m_buttons = new Button[0];
        [SerializeField] private GameObject[] m_panels = new GameObject[0];

        public Button ActiveButton { get; private set; }

        private void Awake()
        {
            for (int i = 0; i < m_buttons.Length; i++)
            {
                // The loop variable is copied because every lambda would otherwise capture the
                // same i and, after the loop, see m_buttons.Length, which is out of range.
                int index = i;
                m_buttons[i].onClick.AddListener(() => Select(index));
            }

            if (m_buttons.Length > 0)
            {
                Select(0);
            }
        }

        /// <summary>
        /// The index must be valid for m_buttons or this throws; if it is past the end of m_panels,
        /// every panel is hidden.
        /// </summary>
        public void Select(int index)
        {
            ActiveButton = m_buttons[index];
            for (int i = 0; i < m_panels.Length; i++)
            {
                m_panels[i].SetActive(i == index);
            }
        }
    }
}
