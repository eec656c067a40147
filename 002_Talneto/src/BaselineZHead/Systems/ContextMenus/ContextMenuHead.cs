/*
 * Holds the shared behaviour of the head-mounted context menus that the other files build on. When
 * the object is enabled, it plays an open animation through the injected AnimationSettings. When a
 * target is set, it places the menu through the UIAuraMenuConnection, either attached to the
 * target's transform or at a fixed point. When closed, it detaches from the target, plays a
 * closing tween and then destroys its own GameObject.
 */
using Talneto.BaselineZ.Geology.Unity.Application;
using Talneto.BaselineZ.Platform.Systems.ContextMenus;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZHead.Systems.UIAura.Scripts;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    public class ContextMenuHead : ContextMenuBase
    {
        [SerializeField] protected UIAuraMenuConnection m_auraMenuConnection;
        [SerializeField] protected CanvasGroup m_canvasGroup;
        /// <summary>
        /// When true, the menu stays attached to the selected object's transform; when false, it is
        /// placed once at a world point and stays there.
        /// </summary>
        [SerializeField] private bool m_followTarget = true;
        [SerializeField] protected float tweenDuration = 0.2f;
        [SerializeField] protected float hiddenScale = 0.8f;
        
        private ISelectHoverService m_selectHoverService;
        private AnimationSettings m_animationSettings;
        private ApplicationType m_applicationType;

        [Inject]
        public void Construct(ISelectHoverService selectHoverService, 
            AnimationSettings animationSettings,
            ApplicationType applicationType)
        {
            m_selectHoverService = selectHoverService;
            m_animationSettings = animationSettings;
            m_applicationType = applicationType;
        }

        protected virtual void OnEnable()
        {
            m_animationSettings.OpenPanelAnimation(transform, m_canvasGroup, true);
        }

        /// <summary>
        /// Runs the base selection logic first, so TargetSelectable is already set before the
        /// follow branch reads its transform.
        /// </summary>
        protected override void SetTarget(Selectable selectable)
        {
            base.SetTarget(selectable);

            if (m_followTarget)
            { 
                m_auraMenuConnection.TargetTransform = TargetSelectable.transform;
                m_auraMenuConnection.SetCalculatedDefaultPosition();
            }
            else
            {
                // If the last click hit an object, the menu goes to the exact click position;
                // otherwise it falls back to the current selection's transform position.
                var targetPosition = m_selectHoverService.LastObjectClick.TargetObject != null 
                    ? m_selectHoverService.LastObjectClick.Position 
                    : m_selectHoverService.CurrentSelection.transform.position;
                
                m_auraMenuConnection.SetCalculatedDefaultPositionPointer(targetPosition);
            }
        }

        public override void CloseMenu()
        {
            base.CloseMenu();
            // Clears the aura target before the close tween starts, so the connection no longer
            // tracks the selectable while the menu animates out.
            m_auraMenuConnection.TargetTransform = null;

            // Run tween and then destroy this menu afterwards.
            m_animationSettings.ClosePanelAnimation(transform, m_canvasGroup, false)
                .OnComplete(() => Destroy(gameObject));
        }
    }
}
