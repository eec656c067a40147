/*
 * The base for keypad keys. It finds the owning NumericalInputPanel among its parents and wires
 * the required Button's click to the subclass's OnButtonClicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Talneto.BaselineZHead.Systems.InputSystems.Numerical
{
    [RequireComponent(typeof(Button))]
    public abstract class NumericalPanelButtonBase : MonoBehaviour
    {
        protected NumericalInputPanel m_numericalInputPanel;
        protected Button m_button;

        protected abstract void OnButtonClicked();

        protected virtual void Awake()
        {
            // The search goes up the hierarchy, so a key must sit under a NumericalInputPanel.
            m_numericalInputPanel = GetComponentInParent<NumericalInputPanel>();
            m_button = GetComponent<Button>();
            m_button.onClick.AddListener(OnButtonClicked);
        }

        /// <summary>
        /// This removes the handler added in Awake.
        /// </summary>
        protected void OnDestroy()
        {
            m_button.onClick.RemoveListener(OnButtonClicked);
        }
    }
}
