using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Talneto.BaselineZPlatform.Platform.Unity.GenericPopUpSystem.Scripts
{
    /// <summary>
    /// A button of a pop-up, set up by the pop-up with its title and colour.
    /// </summary>
    public class GenericPopupButton : MonoBehaviour
    {
        [SerializeField] private TMP_Text m_title;
        [SerializeField] private Image m_background;
        [SerializeField] private GameObject m_loader;
        [SerializeField] private GameObject m_fill;

        /// <summary>
        /// The loader shows while the button's action runs; the fill marks the pop-up's main button.
        /// </summary>
        public virtual void MonoConstructor(string title, Color color, bool useLoader = false, bool hasFill = false)
        {
            m_title.text = title;
            m_background.color = color;
            m_loader.SetActive(useLoader);
            m_fill.SetActive(hasFill);
        }
    }
}
