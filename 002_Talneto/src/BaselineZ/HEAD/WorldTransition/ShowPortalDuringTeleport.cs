/*
 * Fades a portal material's _Opacity up to maxOpacity while a teleport runs and back to zero when
 * it ends, driven by the teleportation service's events. Subscriptions follow the component's
 * enabled state. Each event stops any running fade before starting the opposite one, so the fade
 * reverses from whatever opacity the material holds and does not jump.
 */
using System;
using System.Collections;
using Talneto.BaselineZPlatform.Systems.MenuPanels.Teleportation;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.HEAD.WorldTransition
{
    public class ShowPortalDuringTeleport : MonoBehaviour
    {
        [SerializeField] private Material material;
        [SerializeField] private float maxOpacity;
        [SerializeField] private float showSpeed;
        [SerializeField] private float hideSpeed;
        
        ITeleportationService m_teleportationService;
        
        [Inject]
        private void Construct(ITeleportationService teleportationService)
        {
            m_teleportationService = teleportationService;
        }
        
        void OnEnable()
        {
            m_teleportationService.TeleportationStarted += OnTeleportationStarted;
            m_teleportationService.TeleportationEnded += OnTeleportationEnded;
        }

        void OnDisable()
        {
            m_teleportationService.TeleportationStarted -= OnTeleportationStarted;
            m_teleportationService.TeleportationEnded -= OnTeleportationEnded;
        }
        
        public void OnTeleportationStarted()
        {
            Show();
        }

        public void OnTeleportationEnded()
        {
            Hide();
        }
        
        private void Show()
        {
            // Stopping first keeps a show and a hide from writing _Opacity in the same frames.
            StopAllCoroutines();
            StartCoroutine(AnimateToShowPortal());
        }

        private void Hide()
        {
            StopAllCoroutines();
            StartCoroutine(AnimateToHidePortal());
        }
        
        private IEnumerator AnimateToShowPortal(Action OnEnd = null) {
            // Reading the stored value lets an interrupted fade continue from where it stopped.
            // Example: at 0.4 with maxOpacity 1 and showSpeed 2, each 0.1 s frame adds 0.2, so
            // opacity reaches 1 after three frames and the clamp removes float drift.
            float opacity = material.GetFloat("_Opacity");
            while (opacity < maxOpacity)
            {
                opacity +=  showSpeed * Time.deltaTime;
                // Clamping to exactly maxOpacity is what makes the loop condition false, so the
                // coroutine ends there.
                opacity = opacity > maxOpacity ? maxOpacity : opacity;
                material.SetFloat("_Opacity", opacity);
                yield return null;
            }
            // OnEnd is optional, and Show and Hide pass none.
            OnEnd?.Invoke();
        }
        
        private IEnumerator AnimateToHidePortal(Action OnEnd = null) {
            float opacity = material.GetFloat("_Opacity");
            while (opacity > 0)
            {
                opacity -=  hideSpeed * Time.deltaTime;
                // Clamping to exactly 0 ends the loop and keeps opacity from going negative.
                opacity = opacity < 0 ? 0 : opacity;
                material.SetFloat("_Opacity", opacity);
                yield return null;
            }
            OnEnd?.Invoke();
        }
    }
}
