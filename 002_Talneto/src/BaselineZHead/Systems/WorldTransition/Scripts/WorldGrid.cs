/*
 * Fades a grid image in and out in response to world transition events, and keeps the grid under
 * the camera. Start sets the alpha instantly: visible only when a current world exists, has no
 * floor, and the grid is active. GridToggled and the mid-transition event both go through
 * ToggleGrid, which tweens the material alpha over the panel animation duration.
 */
using Talneto.BaselineZ.Geology.Unity.Application;
using Talneto.BaselineZ.HEAD.WorldTransition;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Talneto.BaselineZHead.Systems.WorldTransition.Scripts {
    public class WorldGrid : MonoBehaviour {
        [SerializeField] private Image m_gridImage;
        [SerializeField] private float m_endAlphaValue = 0.5f;
        
        private IWorldTransitionService m_worldTransitionService;
        private AnimationSettings m_animationSettings;
        private Camera m_mainCamera;
        
        [Inject] 
        private void Construct(IWorldTransitionService worldTransitionService, AnimationSettings animationSettings) {
            this.m_worldTransitionService = worldTransitionService;
            m_animationSettings = animationSettings;
        }

        private void Awake() {
            m_worldTransitionService.GridToggled += OnGridToggled;
            m_worldTransitionService.OnMiddleTransition += OnMiddleWorldTransition;
            m_mainCamera = Camera.main;
        }

        private void Start() {
            bool isRenderActive = m_worldTransitionService.CurrentWorld != null && !m_worldTransitionService.CurrentWorld.HasFloor && m_worldTransitionService.IsGridActive;
            m_gridImage.material.SetAlpha(isRenderActive ? m_endAlphaValue : 0);
        }

        private void Update() {
            Vector3 cameraPosition = m_mainCamera.transform.position;
            // Snaps X and Z to whole units and keeps Y: a camera at (3.6, 1.7, -2.4) puts the grid
            // at (4, y, -2), so it moves in unit steps rather than continuously.
            transform.position = new Vector3(Mathf.RoundToInt(cameraPosition.x), transform.position.y, Mathf.RoundToInt(cameraPosition.z));
        }
        
        private void OnDestroy() {
            m_worldTransitionService.GridToggled -= OnGridToggled;
            m_worldTransitionService.OnMiddleTransition -= OnMiddleWorldTransition;
        }

        private void OnGridToggled(bool isOn) {
            ToggleGrid(isOn, m_worldTransitionService.CurrentWorld);
        }
        
        private void ToggleGrid(bool isOn, WorldContainer worldContainer) {
            // Turning the grid on is ignored without a world, over floored worlds and in
            // passthrough, but turning it off always fades it out.
            if (isOn && (worldContainer == null || worldContainer.HasFloor || m_worldTransitionService.IsInPassthroughMode)) {
                return;
            }

            // Even when turning on passes the guard, an inactive grid setting yields alpha 0, so
            // the grid fades out instead.
            float alpha = isOn && m_worldTransitionService.IsGridActive ? m_endAlphaValue : 0;
            m_gridImage.material.DOFade(alpha, m_animationSettings.PanelAnimDuration);
        } 
        
        /// <summary>
        /// At the midpoint the destination decides: a floored world fades the grid out, while a
        /// floorless one requests it on, subject to the passthrough and grid-active checks.
        /// </summary>
        private void OnMiddleWorldTransition(TransitionParameters parameters) {
            ToggleGrid(!parameters.ContainerTo.HasFloor, parameters.ContainerTo);
        }
    }
}
