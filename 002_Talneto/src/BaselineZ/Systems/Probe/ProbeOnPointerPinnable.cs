/*
 * Shows a probe tooltip that follows the pointer over probe targets and can be pinned to a project
 * with a click-and-hold. HoverEnter records the hovered ProbeHoverTarget for each hand and shows
 * its instant values. Update then moves the unpinned tooltip after the pointer and refreshes those
 * values. A completed click-and-hold over a ProjectCollection pins it: the tooltip is reparented
 * to the collection, made interactive, and filled with long-calculation values under a fresh
 * cancellation token whenever its target reports an update. The unpin button, or the start of
 * project closing, returns it to its original parent and hides it.
 */
using System.Collections.Generic;
using System.Threading;
using Talneto.BaselineZ.Bootstrapping;
using Talneto.BaselineZ.Core.Systems;
using Talneto.BaselineZ.HEAD.Systems.ControllerInput;
using Talneto.BaselineZ.Platform;
using Talneto.BaselineZ.Platform.Core.Systems.SelectionConfig;
using Talneto.BaselineZ.Platform.Systems.ContextMenus;
using Talneto.BaselineZPlatform.Platform.Unity.Extensions;
using Talneto.BaselineZPlatform.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Project;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.CalculationUpdates;
using Talneto.BaselineZ.Platform.Unity.Settings;
using Talneto.BaselineZ.Platform.Unity.Utils;
using Talneto.BaselineZ.Systems.Tooltip;
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Talneto.BaselineZ.Systems.Probe
{
    public class ProbeOnPointerPinnable : MonoBehaviour, IClickAndHoldUser
    {
        [SerializeField] private TooltipWithInfoFields m_tooltip;
        [SerializeField] private Button unpinButton;
        [SerializeField] private FixedScale m_fixedScale;

        [Space] //SERVICES
        private ITooltipService m_tooltipService;

        private IProbeService m_probeService;
        private ISelectHoverService m_selectHoverService;
        private IPointerService m_pointerService;
        private IControllerInputService m_controllerInputService;
        private IDisplayStringSettings m_displayStringSettings;
        private IProjectOpenAndCloseService m_projectOpenAndCloseService;

        //SETTINGS
        private ColorSettings m_colorSettings;

        //PROPERTIES
        private Talneto.BaselineZPlatform.Systems.ObjectManipulation.IBaselineZInteractor m_currentInteractor;

        //PRIVATE FIELDS
        [SerializeField] private float m_followSpeed = 30f;

        private bool m_isHovering;

        public bool IsHovering
        {
            get => m_isHovering;
            // The setter acts only on a real change, so pointer requirements are added and removed
            // in matching pairs. While hovering, this object holds one with the controller input
            // service.
            private set
            {
                if (m_isHovering == value)
                    return;

                m_isHovering = value;

                if (m_isHovering)
                    m_controllerInputService.AddPointerRequirement(this);
                else
                    m_controllerInputService.RemovePointerRequirement(this);
            }
        }

        private bool m_isPinned;
        private Transform m_originalParent;
        private CancellationTokenSource m_tokenSource;
        /// <summary>
        /// Keyed by display text: the pin-to-calculate and calculating placeholders are drawn in
        /// the blue from color settings.
        /// </summary>
        private Dictionary<string, Color> m_valueColorOverwrites;

        private ProbeHoverTarget m_currentHoverTarget;

        public ProbeHoverTarget CurrentPinnedProbeHoverTarget
        {
            get
            {
                return m_currentHoverTarget;
            }
            // The update subscription moves with the value, so only the pinned target can refresh
            // the tooltip. Setting null detaches it.
            set
            {
                if (m_currentHoverTarget != null)
                {
                    m_currentHoverTarget.HoverTargetUpdated -= OnHoverTargetUpdated;
                }

                m_currentHoverTarget = value;

                if (m_currentHoverTarget != null)
                {
                    m_currentHoverTarget.HoverTargetUpdated += OnHoverTargetUpdated;
                }
            }
        }

        /// <summary>
        /// Holds the last probe target hovered by each hand. Entries are overwritten and never
        /// removed.
        /// </summary>
        private Dictionary<BaselineZHandedness, ProbeHoverTarget> m_pointerTargets = new();

        [Inject]
        public void Construct
        (
            IProbeService probeService,
            ITooltipService tooltipService,
            ISelectHoverService selectHoverService,
            IPointerService pointerService,
            IControllerInputService controllerInputService,
            IDisplayStringSettings displayStringSettings,
            IProjectOpenAndCloseService projectOpenAndCloseService,
            ColorSettings colorSettings
        )
        {
            m_probeService = probeService;
            m_tooltipService = tooltipService;
            m_selectHoverService = selectHoverService;
            m_pointerService = pointerService;
            m_controllerInputService = controllerInputService;
            m_displayStringSettings = displayStringSettings;
            m_projectOpenAndCloseService = projectOpenAndCloseService;
            m_colorSettings = colorSettings;
        }

        void Awake()
        {
            // Remembered so Unpin can return the tooltip here after pinning reparents it.
            m_originalParent = transform.parent;
            unpinButton.gameObject.SetActive(false);

            m_valueColorOverwrites = new Dictionary<string, Color>()
            {
                { m_displayStringSettings.DisplayNames.PinToCalculate, m_colorSettings.BaselineZBlue },
                { m_displayStringSettings.DisplayNames.Calculating, m_colorSettings.BaselineZBlue }
            };
            m_tooltip.ValueColorOverwrites = m_valueColorOverwrites;

            // Subscribed in Awake and released in OnDestroy, unlike the OnEnable handlers, so
            // project closing unpins even while this component is disabled.
            m_projectOpenAndCloseService.OnStartProjectClosing += OnStartProjectClosing;
        }


        void OnEnable()
        {
            m_probeService.OnProbeEnabled += OnProbeEnabled;
            m_selectHoverService.OnObjectHoverEnter += HoverEnter;
            m_tooltipService.OnShowTooltipOnPointer += OnShowOtherTooltip;
            m_controllerInputService.ClickAndHoldTypeChanged += OnClickAndHoldAchieved;
            unpinButton.onClick.AddListener(Unpin);
        }

        void OnDisable()
        {
            m_probeService.OnProbeEnabled -= OnProbeEnabled;
            m_selectHoverService.OnObjectHoverEnter -= HoverEnter;
            m_tooltipService.OnShowTooltipOnPointer -= OnShowOtherTooltip;
            m_controllerInputService.ClickAndHoldTypeChanged -= OnClickAndHoldAchieved;
            unpinButton.onClick.RemoveListener(Unpin);
        }

        private void Update()
        {
            // Each guard ends the frame early: probe off, another pointer tooltip showing, not
            // hovering, or no interactor recorded yet.
            if (!m_probeService.ProbeEnabled)
                return;

            if (m_tooltipService.IsTooltipOnPointerShowing)
                return;

            if (!IsHovering)
                return;

            if (m_currentInteractor == null)
                return;

            if (!m_isPinned)
            {
                SetPointerPosition();
            }

            // Only an unpinned, showing tooltip is refreshed with instant values from the current
            // hand's target. A pinned one keeps its long-calculation values.
            if (m_pointerTargets.TryGetValue(m_currentInteractor.BaselineZHandedness, out var probeHoverTarget))
            {
                if (m_tooltip.IsShowing)
                {
                    if (!m_isPinned)
                        m_tooltip.CheckKeysAndUpdateValues(probeHoverTarget.GetInfoFields_Instant());
                }
            }
        }

        private void OnHoverTargetUpdated()
        {
            m_tooltip.Text = CurrentPinnedProbeHoverTarget.GetTooltipTitle();

            // The callback applies results only while still pinned. The token belongs to the
            // latest pin, and its source is cancelled when another pin replaces it. The token
            // source always exists here, because a pinned target is bound only after a pin has
            // created it.
            m_tooltip.SetInfoFields(CurrentPinnedProbeHoverTarget.GetInfoFields_LongCalculation(dict =>
            {
                if (m_isPinned)
                {
                    m_tooltip.UpdateValues(dict);
                }
            }, m_tokenSource.Token));
        }

        private void OnDestroy()
        {
            m_projectOpenAndCloseService.OnStartProjectClosing -= OnStartProjectClosing;
        }

        private void OnClickAndHoldAchieved(object sender, ClickAndHoldEventArgs clickAndHoldEventArgs)
        {
            // Reacts only to the achieved stage of a click-and-hold, and only while hovering.
            if (!IsHovering)
                return;
            if (clickAndHoldEventArgs.ClickAndHoldType != ClickAndHoldType.achieved)
                return;

            clickAndHoldEventArgs.BaselineZInteractor.TryGetTargetGameObject(out var targetGameObject);

            var projectCollection =
                targetGameObject == null ? null : targetGameObject.GetComponentInParent<ProjectCollection>();

            // Pinning needs a ProjectCollection above the hit object. Otherwise nothing changes.
            if (projectCollection == null)
                return;

            // When the tooltip is already pinned, a new click-and-hold moves it to the new hit
            // point over 0.5 s with an ease-out and reports that point to the probe service. A
            // first pin stays where the pointer left it.
            if (m_isPinned && clickAndHoldEventArgs.BaselineZInteractor.TryGetPointerPositionOnObject(out var result))
            {
                transform.DOMove(result, 0.5f).SetEase(Ease.OutExpo);
                m_probeService.PointerProbePosition = result;
                m_probeService.PointerStartPoint = clickAndHoldEventArgs.BaselineZInteractor.GetRaycastOrigin();
            }

            m_isPinned = true;
            m_tooltip.SetTooltipInteractivity(true);

            // Parenting to the collection makes the pinned tooltip move with the project.
            transform.SetParent(projectCollection.transform);
            unpinButton.gameObject.SetActive(true);

            // Cancels the previous pin's calculation before creating the token for this one.
            m_tokenSource?.Cancel();
            m_tokenSource = new CancellationTokenSource();

            // Binds the target last hovered by the hand that pinned. If that hand has none, no
            // target is bound.
            if (m_pointerTargets.TryGetValue(clickAndHoldEventArgs.BaselineZInteractor.BaselineZHandedness,
                    out var currentProbeHoverTarget))
            {
                CurrentPinnedProbeHoverTarget = currentProbeHoverTarget;
                OnHoverTargetUpdated();
            }

            m_fixedScale.enabled = true;
        }

        #region Unpin

        /// <summary>
        /// Reverses pinning. Clearing the pinned target also unsubscribes from its updates, so late
        /// results stop refreshing the tooltip.
        /// </summary>
        private void Unpin()
        {
            m_isPinned = false;
            m_tooltip.SetTooltipInteractivity(false);
            transform.SetParent(m_originalParent);
            m_tooltip.HideTooltip();
            unpinButton.gameObject.SetActive(false);
            CurrentPinnedProbeHoverTarget = null;
            m_fixedScale.enabled = false;
        }

        #endregion

        #region Move Tooltip

        private void SetPointerPosition()
        {
            if (m_currentInteractor.TryGetPointerPositionOnObject(out var targetPosition))
            {
                // The Lerp factor is deltaTime × followSpeed. At 30 and a 1/60 s frame it is 0.5,
                // so the tooltip covers half the remaining gap each frame. Lerp clamps factors
                // above 1, which snaps the tooltip to the target.
                var interpolatedPosition =
                    Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * m_followSpeed);
                transform.position = interpolatedPosition;
                // The probe service gets the smoothed position, not the raw hit point.
                m_probeService.PointerProbePosition = interpolatedPosition;
                m_probeService.PointerStartPoint = m_currentInteractor.GetRaycastOrigin();
            }
        }

        #endregion

        #region Show Tooltip

        private void HoverEnter(HitEventData eventData)
        {
            // While an unpinned tooltip shows, a hover from the same hand hides it and ends
            // hovering before the new target is checked. Another hand's hover is ignored, so it
            // cannot take over the tooltip.
            if (m_tooltip.IsShowing && !m_isPinned)
            {
                if (m_currentInteractor?.BaselineZHandedness == eventData?.BaselineZInteractor.BaselineZHandedness)
                {
                    IsHovering = false;
                    m_tooltip.HideTooltip();
                }
                else
                {
                    return;
                }
            }

            // A tooltip hidden meanwhile (by another tooltip, an unpin or the probe turned off)
            // ends the hover, which a probe target below starts again.
            if (!m_tooltip.IsShowing)
                IsHovering = false;

            if (!m_probeService.ProbeEnabled)
                return;

            if (m_tooltipService.IsTooltipOnPointerShowing)
                return;

            var target = eventData.TargetObject;

            // Objects under an AttachedObjectsParent are ignored, as in IsGameObjectSuitable.
            if (target.TryGetParentComponent<AttachedObjectsParent>(out _))
                return;

            if (target.TryGetParentComponent(out ProbeHoverTarget probeHoverTarget))
            {
                // TryAdd fails for a hand already recorded, so the indexer overwrites that entry.
                if (!m_pointerTargets.TryAdd(eventData.BaselineZInteractor.BaselineZHandedness, probeHoverTarget))
                {
                    m_pointerTargets[eventData.BaselineZInteractor.BaselineZHandedness] = probeHoverTarget;
                }


                IsHovering = true;

                // While pinned, a hover only updates the per-hand map and the hover state. The
                // pinned tooltip's content and interactor stay.
                if (!m_isPinned)
                {
                    m_currentInteractor = eventData.BaselineZInteractor;
                    m_tooltip.Text = probeHoverTarget.GetTooltipTitle();
                    m_tooltip.SetInfoFields(probeHoverTarget.GetInfoFields_Instant());
                    m_tooltip.ShowTooltip();
                }
            }
        }

        #endregion

        /// <summary>
        /// Turning the probe back on reshows the tooltip only when pinned. An unpinned one waits
        /// for the next hover.
        /// </summary>
        private void OnProbeEnabled(bool enabled)
        {
            if (!enabled)
                m_tooltip.HideTooltip();
            else if (enabled && m_isPinned)
                m_tooltip.ShowTooltip();
        }

        /// <summary>
        /// Another pointer tooltip takes precedence, so this one hides.
        /// </summary>
        private void OnShowOtherTooltip(string value)
        {
            if (m_tooltip.IsShowing)
                m_tooltip.HideTooltip();
        }

        /// <summary>
        /// Accepts an object only when it belongs to a probe target and the tooltip is showing.
        /// Anything under an AttachedObjectsParent is rejected first.
        /// </summary>
        public bool IsGameObjectSuitable(GameObject gameObject)
        {
            var isContextMenu = gameObject.TryGetParentComponent<AttachedObjectsParent>(out _);

            if (isContextMenu)
                return false;

            var isProbeHoverTarget = gameObject.TryGetParentComponent(out ProbeHoverTarget probeHoverTarget);
            return isProbeHoverTarget && m_tooltip.IsShowing;
        }

        private void OnStartProjectClosing()
        {
            // Unpinning moves the tooltip out of the closing project's collection and back to its
            // original parent.
            Unpin();
        }
    }
}
