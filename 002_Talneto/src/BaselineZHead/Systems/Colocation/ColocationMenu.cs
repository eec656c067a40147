/*
 * Shows and hides the colocation menu by fading its CanvasGroup, driven by the colocation service
 * and a close button. Awake subscribes and then applies the current active state, so a menu
 * created while colocation is already on opens on its start page. Turning colocation on, or a join
 * request, fades the menu in and pushes the start page; turning it off or pressing close fades it
 * out and deactivates the menu controller once the fade ends.
 */
using Talneto.BaselineZPlatform.Platform.Unity.UIControl.Menus;
using Talneto.BaselineZPlatform.Systems.Colocation;
using DG.Tweening;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Talneto.BaselineZHead.Systems.Colocation
{
    public class ColocationMenu : MonoBehaviour
    {
        [SerializeField] private MenuStackControllerWithFade m_menuController;
        [SerializeField] private RectTransform m_startMenu;
        [SerializeField] private CanvasGroup m_canvasGroup;
        [SerializeField] private Button m_closeButton;
        [SerializeField] private float m_fadeDuration = .3f;

        private IColocationService m_colocationService;
        private Tween m_animation;


        [Inject]
        void Construct(IColocationService colocationService)
        {
            this.m_colocationService = colocationService;
        }

        void Awake()
        {
            this.m_colocationService.AfterColocationActiveChanged += OnAfterColocationActiveChanged;
            this.m_colocationService.ColocationJoinRequested += OnColocationJoinRequested;
            OnAfterColocationActiveChanged(this.m_colocationService.IsColocationActive);
            this.m_closeButton.onClick.AddListener(OnClose);
        }

        void OnDestroy()
        {
            this.m_colocationService.AfterColocationActiveChanged -= OnAfterColocationActiveChanged;
            this.m_colocationService.ColocationJoinRequested -= OnColocationJoinRequested;
            this.m_closeButton.onClick.RemoveListener(OnClose);

        }

        private async void OnAfterColocationActiveChanged(bool isActive)
        {
            // Being async void, the handler returns to the service's event at once and applies the
            // change 100 ms later, including the call made from Awake.
            await Task.Delay(100);

            if (isActive)
            {
                ShowMenu();
                this.m_menuController.PushMenuPage(m_startMenu);
            }
            else
            {
                HideMenu();
            }
        }

        private void ShowMenu()
        {
            // Killing the running fade stops a pending hide's OnComplete from deactivating the
            // controller just re-enabled here.
            m_animation?.Kill();
            m_menuController.gameObject.SetActive(true);
            this.m_animation = this.m_canvasGroup.DOFade(1, this.m_fadeDuration);
            m_menuController.InitializeMenu();
        }

        public void HideMenu()
        {
            m_animation?.Kill();
            // The controller is deactivated only after alpha reaches 0, while the menu stack is
            // hidden right away on the next line.
            m_animation = this.m_canvasGroup.DOFade(0, this.m_fadeDuration)
                .OnComplete(() => m_menuController.gameObject.SetActive(false));
            m_menuController.HideMenu(true);
        }

        private void OnClose()
        {
            HideMenu();
        }

        private void OnColocationJoinRequested()
        {
            ShowMenu();
            this.m_menuController.PushMenuPage(m_startMenu);
        }
    }
}
