using TMPro;
using UnityEngine;

namespace Talneto.BaselineZ.Systems.Tooltip
{
    /// <summary>
    /// The tooltip text of an object, shown while the pointer is over it.
    /// </summary>
    public class TooltipOnObject : MonoBehaviour
    {
        [SerializeField] private TMP_Text m_text;

        public string Text
        {
            get => m_text.text;
            set => m_text.text = value;
        }
    }
}
