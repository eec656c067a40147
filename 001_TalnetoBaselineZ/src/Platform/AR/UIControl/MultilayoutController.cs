using UnityEngine;

namespace Talneto.BaselineZ.Platform.AR.UIControl
{
    /// <summary>
    /// A screen laid out for portrait and for landscape; it shows the layout that fits the screen.
    /// </summary>
    public class MultilayoutController : MonoBehaviour
    {
        [SerializeField] private GameObject m_portraitLayout;
        [SerializeField] private GameObject m_landscapeLayout;

        public static bool IsPortrait => Screen.height >= Screen.width;

        protected virtual void Awake()
        {
            if (m_portraitLayout != null)
            {
                m_portraitLayout.SetActive(IsPortrait);
            }

            if (m_landscapeLayout != null)
            {
                m_landscapeLayout.SetActive(!IsPortrait);
            }
        }
    }
}
