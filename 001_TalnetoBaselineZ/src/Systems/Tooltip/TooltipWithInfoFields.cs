using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Talneto.BaselineZ.Systems.Tooltip
{
    /// <summary>
    /// A tooltip with a title and its fields, a line each as "key: value"; a value listed in
    /// ValueColorOverwrites shows in its colour.
    /// </summary>
    public class TooltipWithInfoFields : MonoBehaviour
    {
        [SerializeField] private TMP_Text m_title;
        [SerializeField] private TMP_Text m_fields;
        [SerializeField] private CanvasGroup m_canvasGroup;

        private Dictionary<string, string> m_values = new Dictionary<string, string>();

        public string Text
        {
            get => m_title.text;
            set => m_title.text = value;
        }

        public Dictionary<string, Color> ValueColorOverwrites { get; set; } = new Dictionary<string, Color>();

        public bool IsShowing => gameObject.activeSelf;

        public void SetInfoFields(Dictionary<string, string> fields)
        {
            m_values = new Dictionary<string, string>(fields);
            ShowValues();
        }

        /// <summary>
        /// Fields with the keys shown take the new values; other keys replace the fields.
        /// </summary>
        public void CheckKeysAndUpdateValues(Dictionary<string, string> fields)
        {
            if (m_values.Keys.SequenceEqual(fields.Keys))
            {
                UpdateValues(fields);
            }
            else
            {
                SetInfoFields(fields);
            }
        }

        /// <summary>
        /// The fields shown with these keys take the new values.
        /// </summary>
        public void UpdateValues(Dictionary<string, string> values)
        {
            foreach (var pair in values.Where(pair => m_values.ContainsKey(pair.Key)))
            {
                m_values[pair.Key] = pair.Value;
            }

            ShowValues();
        }

        public void ShowTooltip()
        {
            gameObject.SetActive(true);
        }

        public void HideTooltip()
        {
            gameObject.SetActive(false);
        }

        public void SetTooltipInteractivity(bool interactive)
        {
            m_canvasGroup.interactable = interactive;
            m_canvasGroup.blocksRaycasts = interactive;
        }

        private void ShowValues()
        {
            m_fields.text = string.Join("\n", m_values.Select(pair => $"{pair.Key}: {Coloured(pair.Value)}"));
        }

        private string Coloured(string value)
        {
            return ValueColorOverwrites.TryGetValue(value, out var colour) ? $"<color=#{ColorUtility.ToHtmlStringRGB(colour)}>{value}</color>" : value;
        }
    }
}
