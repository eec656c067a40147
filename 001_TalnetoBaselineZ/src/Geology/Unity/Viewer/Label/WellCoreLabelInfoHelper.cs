/*
 * Animates a core label between a collapsed pose, with zero local position and scale, and the pose
 * passed to GroupLabel, and redraws a connector line while it moves. GroupLabel has to come first:
 * it records the target pose and collapses the label, and until then both targets are zero, so
 * opening would shrink the label to nothing. ToggleLabel chooses open or close. Each of these
 * kills the previous DOTween sequence before starting a new one, so the latest call wins.
 * ReturnLabel undoes grouping by reparenting and restoring the pose captured on the first
 * Initialize. Clicking the toggle asks the pop-up service for a pop-up about Core.
 */
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.UIControl.Buttons;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Geology.Unity.Viewer.Label
{
    public class WellCoreLabelInfoHelper : MonoBehaviour
    {
        public GameObject DefaultPos;
        public GameObject LabelPos;
        [SerializeField] private Transform m_originalParent;
        public LineRenderer Line;
        [SerializeField] public WellCoreLabelHelper m_wellCoreLabelHelper;
        public Talneto.BaselineZ.Geology.Core.Objects.Core Core { get; set; }

        [SerializeField] private ToggleButtonHelper m_toggle;
        [SerializeField] private float m_animationTime = 0.1f;
        [SerializeField] private Transform m_popUpSpawnLocation;
   
        private Vector3 m_endPosition;
        private Vector3 m_endScale;

        private Vector3 m_initialPosition;
        private Vector3 m_initialScale;
        /// <summary>
        /// Guards the first captured pose, so later Initialize calls keep it.
        /// </summary>
        private bool m_isInitialized;

        private Sequence m_sequence;

        private IWellCorePopUpService m_popupService;

        [Inject]
        private void Construct(IWellCorePopUpService wellCorePopUpService)
        {
            m_popupService = wellCorePopUpService;
        }

        private void Awake()
        {
            m_toggle.OnClick += OnButtonClick;
            Initialize();
        }

        private void Initialize()
        {
            if (!m_isInitialized)
            {
                m_initialPosition = transform.localPosition;
                m_initialScale = transform.localScale;
                m_isInitialized = true;
            }
        }

        private void OnDestroy()
        {
            m_toggle.OnClick -= OnButtonClick;
        }

        internal void ToggleLabel(bool toggle)
        {
            if (toggle)
            {
                ActivateLabel();
            }
            else
            {
                DeactivateLabel();
            }
        }

        public void ActivateLabel()
        {
            m_sequence?.Kill();
            gameObject.SetActive(true);

            m_sequence = DOTween.Sequence();

            // Both tweens are inserted at time 0, so the move and the scale run side by side over
            // m_animationTime (0.1 s by default).
            m_sequence.Insert(0,
                transform.DOLocalMove(m_endPosition, m_animationTime));

            // Insert returns the sequence, so this OnUpdate redraws the line on every frame of the
            // whole animation, not just of the scale tween.
            m_sequence.Insert(0,
                transform.DOScale(m_endScale, m_animationTime))
                .OnUpdate(() => { ToggelLineRenderer(true); });
        }

        public void DeactivateLabel()
        {
            // The object stays active when closed; only its position and scale shrink to zero, and
            // the line is switched off once the sequence completes.
            m_sequence?.Kill();

            m_sequence = DOTween.Sequence();

            m_sequence.Insert(0, transform.DOLocalMove(Vector3.zero, m_animationTime));
            m_sequence.Insert(0, transform.DOScale(Vector3.zero, m_animationTime))
                .OnUpdate(() => { ToggelLineRenderer(true); })
                .OnComplete(() => { ToggelLineRenderer(false); });
        }

        private void ToggelLineRenderer(bool toggle)
        {
            Line.enabled = toggle;
            // The first point is DefaultPos's world position in this label's local space. The
            // second is LabelPos's local position with x clamped to at least 0, e.g. (-0.2, 0.1,
            // 0) becomes (0, 0.1, 0).
            Vector3[] lineR_positions = {
                transform.InverseTransformPoint(DefaultPos.transform.position),
                new Vector3( Mathf.Max(LabelPos.transform.localPosition.x,0), LabelPos.transform.localPosition.y, LabelPos.transform.localPosition.z)
            };
            Line.SetPositions(lineR_positions);
        }

        public void ReturnLabel()
        {
            // A running open or close tween would otherwise overwrite the pose restored below.
            m_sequence?.Kill();
            // With worldPositionStays false the local values are kept, so the pose restored below
            // is relative to the original parent.
            transform.SetParent(m_originalParent, false);
            gameObject.SetActive(false);
            Line.enabled = false;

            m_wellCoreLabelHelper.IsGrouped = false;

            transform.localPosition = m_initialPosition;
            transform.localScale = m_initialScale;
        }

        public void GroupLabel(Vector3 finalPosition, Vector3 finalScale)
        {
            // Captures the starting pose before the next lines zero it, even if Awake has not run
            // yet, as happens while the object has never been active.
            Initialize();

            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.zero;

            m_endPosition = finalPosition;
            m_endScale = finalScale;
        }

        public void OnButtonClick()
        {
            // The pop-up appears at the spawn location's current world position.
            m_popupService.CreatePopUp(m_popUpSpawnLocation.position, Core);
        }

        public void SetToggle(bool isToggled)
        {
            // Only forwards the state to the toggle; WellCoreLabelHelper.ToggleSelected reaches
            // the label through this method.
            m_toggle.SetToggle(isToggled);
        }
    }
}
