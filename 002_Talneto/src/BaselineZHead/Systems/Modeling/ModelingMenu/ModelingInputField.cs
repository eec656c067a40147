/*
 * An input field that shows one numeric quantity stored in SI units. The value is displayed in the
 * current unit system through a named template. Initialize must run before use: it sets the
 * template and default, shows the default, and subscribes to unit changes and submit. Submitted
 * text is parsed, converted to SI, clamped when limits are on, and redrawn. A unit system change
 * only redraws the same SI value.
 */
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.Modeling.ModelingMenu
{
    public class ModelingInputField : MonoBehaviour
    {
        [SerializeField] private TMP_InputField m_inputField;
        [SerializeField] private bool m_limitValue;
        /// <summary>
        /// x is the lower and y the upper bound, both in SI units.
        /// </summary>
        [SerializeField, ShowIf("m_limitValue")] private Vector2 m_limitsInSI;

        private IUnitSystemService m_unitSystemService;
        private float m_currentSIValue;
        private string m_templateName;
        private float m_defaultSIValue;

        public event System.Action EditingEnded;

        [Inject]
        private void Construct(IUnitSystemService unitSystemService)
        {
            m_unitSystemService = unitSystemService;
        }

        private void OnDestroy()
        {
            // Removing a handler that was never added is a no-op, so this holds even if Initialize
            // never ran.
            m_unitSystemService.UnitSystemChanged -= OnUnitSystemChanged;
            // This clears both submit listeners, including the lambda, which could not be removed
            // on its own.
            m_inputField.onSubmit.RemoveAllListeners();
        }

        public void Initialize(float defaultValue, string unitSystemTemplateName, System.Action onEditEnded)
        {
            m_templateName = unitSystemTemplateName;
            m_defaultSIValue = defaultValue;
            ResetToDefault();
            m_unitSystemService.UnitSystemChanged += OnUnitSystemChanged;
            m_inputField.onSubmit.AddListener(OnEndEdit);
            // Listeners run in the order added, so OnEndEdit has already stored the new value and
            // raised EditingEnded before this callback runs.
            m_inputField.onSubmit.AddListener(_ => onEditEnded?.Invoke());
        }

        public void SetSIValue(float siValue)
        {
            SetSIValueWithLimits(siValue);
            SetText();
        }

        public float GetSIValue()
        {
            return m_currentSIValue;
        }

        public void SetText()
        {
            m_inputField.text = m_unitSystemService.ToDisplayString(m_currentSIValue, m_templateName);
        }

        public void ResetToDefault()
        {
            SetSIValueWithLimits(m_defaultSIValue);
            SetText();
        }

        private void OnEndEdit(string text)
        {
            // float.TryParse uses the current culture, which matches the separator the dot key
            // inserts. Text that fails to parse leaves the stored value unchanged and is not
            // redrawn, but EditingEnded still fires.
            if (float.TryParse(text, out float newValue))
            {
                // E.g. with limits (0, 10), a typed value that converts to 12 SI is stored as 10
                // and displayed as 10 converted back to the current units.
                SetSIValueWithLimits((float)m_unitSystemService.ToSIValue(newValue, m_templateName));
                SetText();
            }

            EditingEnded?.Invoke();
        }

        private void SetSIValueWithLimits(float value)
        {
            if (m_limitValue)
            {
                m_currentSIValue = Mathf.Clamp(value, m_limitsInSI.x, m_limitsInSI.y);
            }
            else
            {
                m_currentSIValue = value;
            }
        }

        /// <summary>
        /// Only the display changes; the stored SI value stays the same.
        /// </summary>
        private void OnUnitSystemChanged(object sender, UnitSystemEventArgs e)
        {
            SetText();
        }
    }
}
