/*
 * Positions the camera panel in XR. While attached, it follows the tracked hand each frame with a
 * rotation offset and reduced scale. Once the user starts manipulating it, it detaches and grows
 * to full scale until the reset button flies it back to the hand. Opening and closing arrive as
 * menu panel state events that run fade sequences from the animation settings. The close button,
 * project load and project close all request a close through that service. With no hand pose on
 * open, the panel is placed in front of the main camera.
 */
using Talneto.BaselineZ.Geology.Unity.Application;
using Talneto.BaselineZ.Platform.Systems.MenuPanels;
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.Scripts;
using Talneto.BaselineZHead.Systems.XR.Scripts;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Talneto.BaselineZ.Platform.MRTK.UIControl.ScreenshotTools
{
    public class CameraPanelPositioner : MonoBehaviour, IProjectLoadHandler, IProjectCloseHandler
    {
        [SerializeField] private MainMenuHandController m_mainMenuHandController;
        [SerializeField] private Transform m_parent;
        [SerializeField] private CanvasGroup m_canvasGroup;
        [SerializeField] private ManipulationMediator m_manipulationMediator;
        [SerializeField] private Vector3 m_rotationOffsetController;
        /// <summary>
        /// Scale applied to m_parent when the panel opens attached to a hand.
        /// </summary>
        [SerializeField] private Vector3 m_scaleAttachedToHands = new(0.5f, 0.5f, 0.5f);

        [SerializeField] private Button m_closeButton;
        [SerializeField] private Button m_resetPositionButton;
        [SerializeField] private float m_spawnDistance = 1;

        /// <summary>
        /// While true, Update copies the hand pose onto this transform every frame. Manipulation
        /// clears it, and a hand-attached open or a finished return sets it.
        /// </summary>
        private bool m_connectedToHand = true;

        private IMenuPanelsService m_menuPanelsService;
        private IProjectLoadAndCloseEventsService m_projectLoadAndCloseEventsService;
        private AnimationSettings m_animationSettings;
        private ApplicationType m_applicationType;
        private IPCXRService m_pcXRService;
        private Sequence m_togglingSequence;
        private Sequence m_animationSequence;
        private BaselineZHandedness m_handedness;
        private Camera m_camera;

        public int ProjectLoadCallbackIndex => 0;
        public int ProjectCloseCallbackIndex => 0;

        [Inject]
        private void Construct(
            IMenuPanelsService menuPanelsService,
            IProjectLoadAndCloseEventsService projectLoadAndCloseEventsService,
            AnimationSettings animationSettings,
            ApplicationType applicationType,
            IPCXRService pcXRService)
        {
            m_menuPanelsService = menuPanelsService;
            m_projectLoadAndCloseEventsService = projectLoadAndCloseEventsService;
            m_animationSettings = animationSettings;
            m_applicationType = applicationType;
            m_pcXRService = pcXRService;
        }

        private void Awake()
        {
            // The panel starts far above the scene, out of view, until an open positions it.
            transform.position = new Vector3(0, 10000, 0);

            m_projectLoadAndCloseEventsService.Register(this);
            m_pcXRService.XRModeChanged += OnXRModeChanged;

            m_menuPanelsService.PanelStateChanged += OnPanelStateChanged;
            m_closeButton.onClick.AddListener(OnClose);
            m_resetPositionButton.onClick.AddListener(ReturnPanel);
            m_manipulationMediator.ObjectManipulationStarted += OnManipulationStarted;
        }

        private void Start()
        {
            // The canvas starts inactive and fully transparent, so nothing shows until an open
            // request runs its animation.
            m_canvasGroup.gameObject.SetActive(false);
            m_canvasGroup.alpha = 0;

            m_camera = Camera.main;

            // In this method the reset button is shown only for VR builds. Later XR mode changes
            // switch it on for the VR and Immersa modes.
            m_resetPositionButton.gameObject.SetActive(m_applicationType == ApplicationType.VR);
        }

        private void OnDestroy()
        {
            m_projectLoadAndCloseEventsService.UnRegister(this);
            m_pcXRService.XRModeChanged -= OnXRModeChanged;
            m_menuPanelsService.PanelStateChanged -= OnPanelStateChanged;

            m_closeButton.onClick.RemoveListener(OnClose);
            m_resetPositionButton.onClick.RemoveListener(ReturnPanel);

            m_manipulationMediator.ObjectManipulationStarted -= OnManipulationStarted;
        }

        private void Update()
        {
            // When the hand pose cannot be read, the panel stays where it was.
            if (m_mainMenuHandController.TryGetHandPositionAndRotation(m_handedness, out var position, out var rotation))
            {
                if (m_connectedToHand)
                {
                    transform.SetPositionAndRotation(position, rotation);
                    // The fixed Euler offset goes on m_parent rather than the root, so the root
                    // stays at the exact hand pose.
                    m_parent.localEulerAngles = m_rotationOffsetController;
                }
            }
        }

        private void OnXRModeChanged(XRMode mode)
        {
            m_resetPositionButton.gameObject.SetActive(mode is XRMode.VR or XRMode.Immersa);
        }

        /// <summary>
        /// Grabbing the panel detaches it from the hand and animates m_parent to full scale. Any
        /// running return or scale sequence is killed first so the two animations do not conflict.
        /// </summary>
        private void OnManipulationStarted()
        {
            m_connectedToHand = false;
            m_animationSequence?.Kill();
            m_animationSequence = DOTween.Sequence();
            m_animationSequence.Append(m_parent.DOScale(1, m_animationSettings.PanelAnimDuration).SetEase(m_animationSettings.PanelAnimEase));
        }

        private void OnClose()
        {
            m_menuPanelsService.RequestPanelStateChange(MenuPanelType.CameraPanel, MenuPanelState.CloseStarted);
        }

        private void ReturnPanel()
        {
            // Nothing happens if the current hand's pose cannot be read. Otherwise the hand is
            // recorded and Update is called directly, which does nothing while the panel is
            // detached. The sequence then moves and rotates the root to the hand pose while
            // shrinking m_parent to 0.5 in parallel. The panel is reattached only when the scale
            // tween completes.
            if (m_mainMenuHandController.TryGetHandPositionAndRotation(m_mainMenuHandController.CurrentHandedness, out var position, out var rotation))
            {
                m_handedness = m_mainMenuHandController.CurrentHandedness;
                Update();

                m_animationSequence?.Kill();
                m_animationSequence = DOTween.Sequence();
                m_animationSequence.Append(transform.DOMove(position, m_animationSettings.PanelAnimDuration).SetEase(m_animationSettings.PanelAnimEase));
                m_animationSequence.Insert(0, transform.DORotateQuaternion(rotation, m_animationSettings.PanelAnimDuration).SetEase(m_animationSettings.PanelAnimEase));
                m_animationSequence.Insert(0, m_parent.DOScale(0.5f, m_animationSettings.PanelAnimDuration).SetEase(m_animationSettings.PanelAnimEase).OnComplete(() => m_connectedToHand = true));
            }
        }

        private void OnPanelStateChanged(object sender, PanelEventArgs e)
        {
            if (e.Type == MenuPanelType.CameraPanel)
            {
                // Any earlier open or close sequence is killed before a new one starts, so rapid
                // toggles do not overlap.
                m_togglingSequence?.Kill();
                m_togglingSequence = DOTween.Sequence();
                switch (e.State)
                {
                    case MenuPanelState.CloseStarted:
                        m_togglingSequence = m_animationSettings.ClosePanelAnimationWithoutScaling(m_canvasGroup, false);
                        break;
                    case MenuPanelState.OpenStarted:
                        {
                            m_handedness = m_mainMenuHandController.CurrentHandedness;
                            // Without a readable hand pose, the panel opens free-standing at full
                            // scale, m_spawnDistance in front of the camera. With one, it opens
                            // attached, with the canvas raised 0.5 locally and m_parent at the
                            // hand scale.
                            if (m_mainMenuHandController.TryGetHandPositionAndRotation(m_handedness, out var position, out var rotation) == false)
                            {
                                // The look direction is built from the new position, so the
                                // panel faces along the camera's horizontal forward.
                                transform.position = m_camera.transform.position + m_camera.transform.forward * m_spawnDistance;
                                // Example: a camera at (0, 1.6, 0) looking along +Z with a spawn
                                // distance of 1 puts the panel at (0, 1.6, 1). The flattened
                                // direction (0, 0, 1) then gives a rotation with no pitch.
                                transform.rotation = Quaternion.LookRotation(new Vector3(transform.position.x, 0, transform.position.z) - new Vector3(m_camera.transform.position.x, 0, m_camera.transform.position.z));
                                m_canvasGroup.transform.localPosition = Vector3.zero;
                                m_parent.localScale = Vector3.one;
                                m_connectedToHand = false;
                            }
                            else
                            {
                                m_canvasGroup.transform.localPosition = new Vector3(0f, 0.5f, 0f);
                                m_parent.localScale = m_scaleAttachedToHands;
                                m_connectedToHand = true;
                            }

                            // The second argument is true because only the OpenStarted case
                            // reaches this call.
                            m_togglingSequence = m_animationSettings.OpenPanelAnimationWithoutScaling(m_canvasGroup, e.State == MenuPanelState.OpenStarted);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Loading and closing a project both request that the panel close, each with callback
        /// index 0.
        /// </summary>
        public void OnProjectLoad()
        {
            OnClose();
        }

        public void OnProjectClose()
        {
            OnClose();
        }
    }
}
