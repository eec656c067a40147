using UnityEngine;
using UnityEngine.UI;

namespace Talneto.BaselineZHead.Systems.Colocation
{
    /// <summary>
    /// Closes the colocation menu when this page's finish button is pressed; the listener exists
    /// only while the page is enabled.
    /// </summary>
    public class ColocationSessionFoundPage : MonoBehaviour
    {
        [SerializeField] private Button m_finishButton;
        [SerializeField] private ColocationMenu m_colocationMenu;

        void OnEnable()
        {
            m_finishButton.onClick.AddListener(OnFinishButton);
        }

        void OnDisable()
        {
            m_finishButton.onClick.RemoveListener(OnFinishButton);
        }

        private void OnFinishButton()
        {
            m_colocationMenu.HideMenu();
        }
    }
}
