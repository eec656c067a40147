/*
 * One button of a fan-shaped hand menu, positioned and styled by the HandMenuButtonCollection
 * above it. ToggleButton records the new active flag and then fades the background and content
 * with DOTween. It snaps to final values instead when not playing or when the object is inactive
 * in the hierarchy, which matters because ExecuteAlways also runs this in edit mode.
 * SetButtonActive switches the content object and asks the collection to re-layout. The collection
 * in turn calls SetButtonCharacteristics and DoRotate on every active child. Each frame, Update
 * counter-rotates the listed objects so they stay upright whatever angle the button was rotated
 * to.
 */
using DG.Tweening;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;
using Talneto.BaselineZPlatform.Platform.Unity.MainMenu;

namespace Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts
{
    [ExecuteAlways]
    public class HandMenuButton: MainMenuButton
    {
        #region Editor variables

        #pragma warning disable 649, 169

        [InfoBox("DO NOT ENABLE OR DISABLE this gameobject! Use the DoToggle button to activate or deactivate buttons.", EInfoBoxType.Warning)]
        [Header("UIReferences")]
        [SerializeField] private HandMenuButtonCollection m_handMenuButtonCollection;
        [SerializeField] private GameObject m_gameObjectToDisable;
        [SerializeField] private GameObject m_divider;
        [SerializeField] private Image m_backGroundImage;
        [SerializeField] private CanvasGroup m_canvasGroup;
        [SerializeField] private Transform m_parentUsedForRotationOffset;
        [TooltipAttribute("The buttons are rotated depending on sibling index. Use this if objects should stay upright")]
        [SerializeField] private List<Transform> m_objectsToCounterRotate = new List<Transform>();
        /// <summary>
        /// Set by SetButtonCharacteristics. Only first and last buttons fade their background over
        /// the animation time; middle buttons fade it with zero duration.
        /// </summary>
        private bool m_isFirstOrLast;
        /// <summary>
        /// Backing field for IsActive. The collection counts a child as present only when this flag
        /// is true, regardless of whether the GameObject is active.
        /// </summary>
        [SerializeField] [ReadOnly] private bool m_isActive;

        #pragma warning restore 649

        #endregion

        #region Member variables

        /// <summary>
        /// Current fade sequence, kept so that a new toggle can kill an unfinished one before
        /// building its own.
        /// </summary>
        private Sequence m_sequence;
        /// <summary>
        /// Current rotation tween, killed by DoRotate before a new one starts so two rotations
        /// never run at once.
        /// </summary>
        private Tween m_rotationTween;

        #endregion

        #region Properties

        public bool IsActive => m_isActive;

        #endregion

        #region Monobehaviour
        
        private void Awake()
        {
            // Falls back to searching parents, including inactive ones, when no collection was
            // assigned in the inspector.
            if (m_handMenuButtonCollection == null)
            {
                m_handMenuButtonCollection = GetComponentInParent<HandMenuButtonCollection>(true);
            }
        }

        private void Update()
        {
            foreach (var objectToCounterRotate in m_objectsToCounterRotate)
            {
                // Counter-rotation is the negative of this button's z angle plus the negative of
                // the optional parent's z angle. For example, a button at 30 with a parent at 0
                // gives -30, and with a parent at 90 it gives -120.
                var parentRotation = m_parentUsedForRotationOffset != null ? -m_parentUsedForRotationOffset.localEulerAngles.z : 0;
                if (objectToCounterRotate.localEulerAngles.z != -transform.localEulerAngles.z + parentRotation)
                {
                    objectToCounterRotate.localEulerAngles = new Vector3(0, 0, -transform.localEulerAngles.z + parentRotation);
                }
            }
        }

        #endregion

        #region Public methods
        
        /// <summary>
        /// The divider is hidden only for the first button. The sprite is chosen by the collection
        /// according to the button's position.
        /// </summary>
        public void SetButtonCharacteristics(bool isFirst, bool isLast, Sprite backgroundImage)
        {
            m_isFirstOrLast = isFirst || isLast;
            m_divider.SetActive(!isFirst);
            m_backGroundImage.sprite = backgroundImage;
        }

        public void DoRotate(float angle, float animationTime)
        {
            m_rotationTween?.Kill();
            // OutBack eases with a slight overshoot past the target angle before settling on it.
            m_rotationTween = transform.DOLocalRotate(new Vector3(0, 0, angle), animationTime).SetEase(Ease.OutBack);

            // With zero duration the angle is also written directly, so it applies at once instead
            // of waiting for the tween to update.
            if (animationTime == 0)
            {
                transform.localEulerAngles = new Vector3(0, 0, angle);
            }
        }

        #endregion

        #region Private methods

        [Button()]
        private void DoToggle()
        {
            ToggleButton(!IsActive);
        }

        public override void ToggleButton(bool doEnable)
        {
            // Returns early when the button is already in the requested state, so repeated calls
            // do not restart the fade.
            if (IsActive == doEnable)
            {
                return;
            }
            // The flag is set before any animation starts, so IsActive reports the target state at
            // once. While fading out, the collection already leaves this button out of its layout.
            m_isActive = doEnable;
            
            
            m_sequence?.Kill();
            m_sequence = DOTween.Sequence();
            var fadeValue = doEnable ? 1 : 0;
            
            // No animation when not playing or inactive
            if(!Application.isPlaying || !gameObject.activeInHierarchy)
            {
                // Snap path: content and background alpha go straight to 0 or 1, and the content
                // object is switched immediately.
                m_canvasGroup.alpha = fadeValue;
                m_backGroundImage.SetAlpha(fadeValue);
                SetButtonActive(doEnable);
                return;
            }
            
            // Enable sequence: content alpha starts at 0 and the object is activated, which
            // triggers a re-layout. The background fades in, then there is a wait of one animation
            // time while the collection's rotation runs, then the content fades in. With the
            // default 0.5 s, a middle button takes 1.0 s (background instant) and a first or last
            // button takes 1.5 s.
            if (doEnable)
            {
                m_canvasGroup.alpha = 0;
                SetButtonActive(true);    
                m_sequence.Append(m_backGroundImage.DOFade(1, m_isFirstOrLast ? m_handMenuButtonCollection.HandMenuAnimationTime : 0))
                    .AppendInterval(m_handMenuButtonCollection.HandMenuAnimationTime)
                    .Append(m_canvasGroup.DOFade(fadeValue, m_handMenuButtonCollection.HandMenuAnimationTime));
            }
            else
            {
                // Disable sequence: content fades out first. The remaining buttons are then
                // re-laid out without this one, since m_isActive is already false. After one
                // interval the background fades, and only on completion is the object deactivated
                // and the background alpha forced to 0.
                m_sequence
                .Append(m_canvasGroup.DOFade(fadeValue, m_handMenuButtonCollection.HandMenuAnimationTime))
                .AppendCallback(() => { m_handMenuButtonCollection.UpdateChildren(); })
                .AppendInterval(m_handMenuButtonCollection.HandMenuAnimationTime)
                .Append(m_backGroundImage.DOFade(0, m_isFirstOrLast ? m_handMenuButtonCollection.HandMenuAnimationTime : 0))
                .OnComplete(() =>
                {
                    SetButtonActive(false);
                    m_backGroundImage.SetAlpha(0);
                    
                });
            }
        }

        /// <summary>
        /// Re-asserts m_isActive and calls UpdateChildren, so every enable or disable also re-lays
        /// out siblings. The null check covers buttons without a collection parent.
        /// </summary>
        private void SetButtonActive(bool setActive)
        {
            m_isActive = setActive;
            m_gameObjectToDisable.SetActive(setActive);
            if (m_handMenuButtonCollection != null)
            {
                m_handMenuButtonCollection.UpdateChildren();
            }
        }
        #endregion
    }
}
