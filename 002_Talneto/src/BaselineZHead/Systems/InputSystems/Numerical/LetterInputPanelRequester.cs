/*
 * When its input field is selected, this asks the input service for the floating letters panel and
 * hides the device's own keyboard. If m_onlyShowOnIgloo is set, it does this only when the
 * injected application type is Igloo. Otherwise it does it everywhere.
 */
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZPlatform.Systems.InputSystem;
using TMPro;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.InputSystems.Numerical
{
    public class LetterInputPanelRequester : MonoBehaviour
    {
        [SerializeField] private TMP_InputField m_inputfield;
        [SerializeField] private bool m_onlyShowOnIgloo;
        [SerializeField] private InputPanelPosition m_inputPanelPosition;

        private IInputService m_inputService;
        private ApplicationType m_applicationType;

        [Inject]
        private void Construct(IInputService inputService, ApplicationType applicationType)
        {
            m_inputService = inputService;
            m_applicationType = applicationType;
        }

        private void Awake()
        {
            // This reads as (only-Igloo and running on Igloo) or not only-Igloo. OnDestroy repeats
            // the same test, so the listener is removed only where it was added.
            if (m_onlyShowOnIgloo && m_applicationType == ApplicationType.Igloo || !m_onlyShowOnIgloo)
            {
                m_inputfield.onSelect.AddListener(OnInputFieldSelected);
                // Suppressing the soft keyboard and mobile input leaves the floating panel as the
                // only way to type.
                m_inputfield.shouldHideSoftKeyboard = true;
                m_inputfield.shouldHideMobileInput = true;
            }
        }

        private void OnDestroy()
        {
            if (m_onlyShowOnIgloo && m_applicationType == ApplicationType.Igloo || !m_onlyShowOnIgloo)
            {
                m_inputfield.onSelect.RemoveListener(OnInputFieldSelected);
            }
        }

        private void OnInputFieldSelected(string text)
        {
            // The field's RectTransform is passed as the panel target, with null as the third
            // argument and the configured panel position.
            m_inputService.RequestFloatingPanel(FloatingPanelType.PanelLetters,
                m_inputfield.GetComponent<RectTransform>(), null, m_inputPanelPosition);
        }
    }
}
