using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Platform.Systems.MenuPanels
{
    /// <summary>
    /// A menu panel of one type: its content shows from the start of the panel's opening until it
    /// has closed; it opens where OpenPanelOption says, at the user's menu scale or not.
    /// </summary>
    public class MenuPanel : MonoBehaviour
    {
        [SerializeField] private MenuPanelType m_menuPanelType;
        [SerializeField] private GameObject m_content;

        private IMenuPanelsService m_menuPanelsService;

        public WhereToOpenPanel OpenPanelOption { get; set; }

        public bool UseUserMenuScaling { get; set; }

        [Inject]
        private void Construct(IMenuPanelsService menuPanelsService)
        {
            m_menuPanelsService = menuPanelsService;
        }

        private void Awake()
        {
            m_menuPanelsService.PanelStateChanged += OnPanelStateChanged;
        }

        private void OnDestroy()
        {
            m_menuPanelsService.PanelStateChanged -= OnPanelStateChanged;
        }

        private void OnPanelStateChanged(object sender, PanelEventArgs e)
        {
            if (e.Type == m_menuPanelType && (e.State == MenuPanelState.OpenStarted || e.State == MenuPanelState.closed))
            {
                m_content.SetActive(e.State == MenuPanelState.OpenStarted);
            }
        }
    }
}
