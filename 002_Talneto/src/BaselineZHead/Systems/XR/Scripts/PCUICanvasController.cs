/*
 * Controls a PC UI canvas. A background fades in while any listed object is active, the loading
 * and non-loading UI swap on project loading changes, and the after-login UI shows while a named
 * scene is loaded. Enable and disable notices come from a MonoBehaviourMessages component attached
 * to each listed object in Awake. SetUIInteraction writes IsPCUIActive to the menus service and,
 * outside PC builds, turns XR UI input off while PC UI is active.
 */
using System.Collections.Generic;
using System.Linq;
using Talneto.BaselineZPlatform.Platform.Unity.Extensions;
using Talneto.BaselineZ.Platform.Unity.Utils;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using DG.Tweening;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit.UI;
using Zenject;
using NaughtyAttributes;
using UnityEngine.SceneManagement;

namespace Talneto.BaselineZHead.Systems.XR.Scripts {
    public class PCUICanvasController : MonoBehaviour {
        [SerializeField] private CanvasGroup m_background;
        [SerializeField] private GameObject m_nonLoadingUI;
        [SerializeField] private GameObject m_uiAfterLogin;
        [SerializeField] private GameObject m_loadingUI;
        [SerializeField] private List<GameObject> m_gameObjectsRequiringBackground = new();
        [SerializeField] private float m_backgroundFadeTime = 0.5f;
        [SerializeField] [Scene]
        private string m_sceneToLoadAfterLoginUI;

        private IProjectLoadingService m_projectLoadingService;
        private IMenusActiveService m_menusActiveService;
        private ApplicationType m_applicationType;
        private Tween m_backgroundTween;

        private XRUIInputModule m_xrUIInputModule;

        [Inject]
        private void Construct(IProjectLoadingService projectLoadingService, IMenusActiveService menusActiveService, ApplicationType applicationType) {
            this.m_projectLoadingService = projectLoadingService;
            this.m_menusActiveService = menusActiveService;
            this.m_applicationType = applicationType;
        }
        
        private void Awake() {
            // Looked up once here and not re-queried later.
            m_xrUIInputModule = FindFirstObjectByType<XRUIInputModule>();
            
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.sceneUnloaded += OnSceneUnloaded;
            
            m_projectLoadingService.LoadingChanged += OnLoadingChanged;

            foreach (GameObject gameObject in m_gameObjectsRequiringBackground) {
                // Gives each listed object enable and disable callbacks without requiring the
                // component to be placed by hand.
                MonoBehaviourMessages m = gameObject.GetOrAddComponent<MonoBehaviourMessages>();
                m._OnEnable += OnObjectEnabled;
                m._OnDisable += OnObjectDisabled;
            }
            
            // Starts with PC UI flagged active and the background hidden.
            SetUIInteraction(true);
            m_uiAfterLogin.SetActive(false);
            m_background.gameObject.SetActive(false);
            m_background.alpha = 0;
        }
        
        private void OnDisable() {
            // Hides the background instantly with no fade whenever this component is disabled.
            m_background.gameObject.SetActive(false);
            m_background.alpha = 0;
        }

        private void OnDestroy() {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneUnloaded -= OnSceneUnloaded;
            
            m_projectLoadingService.LoadingChanged -= OnLoadingChanged;

            foreach (GameObject gameObject in m_gameObjectsRequiringBackground) {
                // Listed objects may already be destroyed by the time this runs, so each one is
                // null-checked before unsubscribing.
                if (gameObject != null && gameObject.TryGetComponent(out MonoBehaviourMessages monoBehaviourMessages)) {
                    monoBehaviourMessages._OnEnable -= OnObjectEnabled;
                    monoBehaviourMessages._OnDisable -= OnObjectDisabled;
                }
            }
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
            ToggleAfterLoginScenes(scene, true);
        }

        private void OnSceneUnloaded(Scene scene) {
            ToggleAfterLoginScenes(scene, false);
        }

        private void ToggleAfterLoginScenes(Scene scene, bool isLoaded) {
            // Matched by scene name, so the after-login UI tracks that scene's load and unload.
            if (scene.name == m_sceneToLoadAfterLoginUI) {
                m_uiAfterLogin.SetActive(isLoaded);
            }
        }

        private void OnObjectEnabled() {
            // Skips when PC UI is already active and the background is visible, so enabling a
            // second listed object does not restart the fade from zero.
            if (m_menusActiveService.IsPCUIActive && m_background.isActiveAndEnabled) {
               return;
            }

            SetUIInteraction(true);

            // Killing the running tween stops a pending fade-out from deactivating the background
            // after it is shown again; a killed DOTween tween does not run its OnComplete.
            m_backgroundTween?.Kill();

            m_background.gameObject.SetActive(true);
            m_background.alpha = 0;

            m_backgroundTween = m_background.DOFade(1, m_backgroundFadeTime);
        }

        private void OnObjectDisabled() {
            // The background stays while any listed object is still active: with two panels open,
            // closing one keeps it.
            if (m_gameObjectsRequiringBackground.Any(gameObject => gameObject.activeInHierarchy)) {
                return;
            }

            SetUIInteraction(false);

            m_backgroundTween?.Kill();

            // The background object is deactivated only when the fade-out completes, so it stays
            // visible while fading.
            m_backgroundTween = m_background.DOFade(0, m_backgroundFadeTime)
                .OnComplete(() => m_background.gameObject.SetActive(false));
        }
        
        private void OnLoadingChanged(bool isLoading) {
            m_nonLoadingUI.SetActive(!isLoading);
            m_loadingUI.SetActive(isLoading);
        }

        private void SetUIInteraction(bool isPCActive) {
            m_menusActiveService.IsPCUIActive = isPCActive;
            
            // In PC builds only the service flag changes, and XR UI input is left alone.
            if (m_applicationType != ApplicationType.PC) {
                m_xrUIInputModule.enableXRInput = !isPCActive;
            }
        }
    }
}
