/*
 * Turns this object's box collider, mesh renderer and mesh collider on or off around teleports.
 * Start sets the state used between teleports, and the teleportation service's start and end
 * events switch to the teleport state and back. Zenject injects the service before Awake
 * subscribes, and OnDestroy unsubscribes.
 */
using Talneto.BaselineZPlatform.Systems.MenuPanels.Teleportation;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.HEAD.WorldTransition
{
    public class EnableHitBoxDuringTeleport : MonoBehaviour
    {
        /// <summary>
        /// True means the components are on only while a teleport runs. False reverses this, so
        /// they are hidden during it.
        /// </summary>
        [SerializeField] bool m_isActiveDuringTeleport = true;

        ITeleportationService m_teleportationService;

        [Inject]
        private void Construct(ITeleportationService teleportationService)
        {
            m_teleportationService = teleportationService;
        }

        void Awake()
        {
            m_teleportationService.TeleportationStarted += OnTeleportStarted;
            m_teleportationService.TeleportationEnded += OnTeleportEnded;
        }

        void Start()
        {
            EnableObject(!m_isActiveDuringTeleport);
        }

        void OnDestroy()
        {
            m_teleportationService.TeleportationStarted -= OnTeleportStarted;
            m_teleportationService.TeleportationEnded -= OnTeleportEnded;
        }

        public void OnTeleportStarted()
        {
            EnableObject(m_isActiveDuringTeleport);
        }

        public void OnTeleportEnded()
        {
            EnableObject(!m_isActiveDuringTeleport);
        }

        /// <summary>
        /// Each of the three components is optional. A missing one is skipped.
        /// </summary>
        void EnableObject(bool isEnable)
        {
            if (TryGetComponent(out BoxCollider boxCollider))
            {
                boxCollider.enabled = isEnable;
            }

            if (TryGetComponent(out MeshRenderer meshRenderer))
            {
                meshRenderer.enabled = isEnable;
            }

            if (TryGetComponent(out MeshCollider meshCollider))
            {
                meshCollider.enabled = isEnable;
            }
        }
    }
}
