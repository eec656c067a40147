using Talneto.BaselineZPlatform.Systems.InputSystem;
using TMPro;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.InputSystems.Numerical
{
    /// <summary>
    /// Asks for the numeric keypad beside its input field when the field is selected, as the letter
    /// requester does for the letter keypad.
    /// </summary>
    public class NumericalInputPanelRequester : MonoBehaviour
    {
        [SerializeField] private TMP_InputField m_inputField;
        [SerializeField] private InputPanelPosition m_inputPanelPosition;

        private IInputService m_inputService;

        [Inject]
        private void Construct(IInputService inputService)
        {
            m_inputService = inputService;
        }

        private void Awake()
        {
            m_inputField.onSelect.AddListener(OnInputFieldSelected);
        }

        private void OnDestroy()
        {
            m_inputField.onSelect.RemoveListener(OnInputFieldSelected);
        }

        private void OnInputFieldSelected(string text)
        {
            m_inputService.RequestFloatingPanel(FloatingPanelType.PanelNumeric, m_inputField.GetComponent<RectTransform>(), null, m_inputPanelPosition);
        }
    }
}
