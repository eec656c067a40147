using TMPro;
using UnityEngine;

namespace Talneto.BaselineZPlatform.UIAssets.Scripts
{
    /// <summary>
    /// A text row that shows a name and its value as "Name: value".
    /// </summary>
    public class TextWithColon : MonoBehaviour
    {
        [SerializeField] private TMP_Text m_text;

        public void SetText(string name, string value)
        {
            m_text.text = $"{name}: {value}";
        }
    }
}
