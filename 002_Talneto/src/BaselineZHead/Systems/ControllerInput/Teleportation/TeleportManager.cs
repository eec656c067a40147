/*
 * Relays the begin and end locomotion events of an XR Interaction Toolkit teleportation provider
 * to an injected teleportation service. The provider handlers are added in Awake and removed in
 * OnDestroy, while the service is only reached from those handlers.
 */
using Talneto.BaselineZPlatform.Systems.MenuPanels.Teleportation;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;
using Zenject;

namespace Talneto.BaselineZHead.Systems.ControllerInput.Teleportation
{
    public class TeleportManager : MonoBehaviour
    {
        [SerializeField] private TeleportationProvider m_teleportationProvider;

        private ITeleportationService m_teleportationService;

        /// <summary>
        /// Zenject calls this to supply the service that the two handlers forward to.
        /// </summary>
        [Inject]
        private void Construct(ITeleportationService teleportationService)
        {
            m_teleportationService = teleportationService;
        }

        private void Awake()
        {
            m_teleportationProvider.beginLocomotion += StartTeleport;
            m_teleportationProvider.endLocomotion += StopTeleport;
        }

        /// <summary>
        /// Detaching here stops the provider, which may outlive this object, from calling into a
        /// destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            m_teleportationProvider.beginLocomotion -= StartTeleport;
            m_teleportationProvider.endLocomotion -= StopTeleport;
        }


        private void StartTeleport(LocomotionSystem system)
        {
            m_teleportationService.StartTeleportation();
        }

        private void StopTeleport(LocomotionSystem system)
        {
            m_teleportationService.EndTeleportation();
        }
    }
}
