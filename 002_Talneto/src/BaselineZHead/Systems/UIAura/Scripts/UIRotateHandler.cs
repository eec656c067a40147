/*
 * Keeps the aura's yaw fixed relative to the user's view across teleports and colocation switches.
 * Before the change it stores the yaw difference between camera and aura in m_deltaAuraRotation,
 * and after the change it sets the aura's yaw to the camera's new yaw minus that difference. Both
 * event pairs share that one field, so each start must come before its matching end. When the
 * camera follower reports an instant move, the aura yaw is set from the camera yaw at once and the
 * handle copies its rotation. All subscriptions made in Awake are removed in OnDestroy.
 */
using Talneto.BaselineZPlatform.Systems.Colocation;
using Talneto.BaselineZPlatform.Systems.MenuPanels.Teleportation;
using System.Threading.Tasks;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.UIAura.Scripts
{
    public class UIRotateHandler : MonoBehaviour
    {
        [SerializeField] private UIAuraCameraFollower m_cameraFollower;
        [SerializeField] private UIHandle m_uiHandle;

        private float m_deltaAuraRotation;

        private ITeleportationService m_teleportationService;
        private IColocationService m_colocationService;

        [Inject]
        private void Construct(ITeleportationService teleportationService, IColocationService colocationService)
        {
            m_teleportationService = teleportationService;
            m_colocationService = colocationService;
        }

        private void Awake()
        {
            m_teleportationService.TeleportationStarted += OnTeleportationStarted;
            m_teleportationService.TeleportationEnded += OnTeleportedEnded;

            m_colocationService.BeforeColocationActiveChanged += OnBeforeColocationActiveChanged;
            m_colocationService.AfterColocationActiveChanged += OnAfterColocationActiveChanged;

            m_cameraFollower.UITranslatedInstant += RotateUIInstant;
        }

        private void OnDestroy()
        {
            m_teleportationService.TeleportationStarted -= OnTeleportationStarted;
            m_teleportationService.TeleportationEnded -= OnTeleportedEnded;
            
            m_colocationService.BeforeColocationActiveChanged -= OnBeforeColocationActiveChanged;
            m_colocationService.AfterColocationActiveChanged -= OnAfterColocationActiveChanged;

            m_cameraFollower.UITranslatedInstant -= RotateUIInstant;
        }

        private void RotateUIInstant()
        {
            transform.rotation = Quaternion.Euler(
                new Vector3(0, transform.rotation.z + Camera.main.transform.eulerAngles.y, 0));
            m_uiHandle.transform.rotation = transform.rotation;
        }
        
        #region Teleportation/Recentering observing methods

        public void OnTeleportationStarted()
        {
            // Example: a camera yaw of 90 and an aura yaw of 60 store 30; if the camera faces 180
            // after the teleport, the aura is set to 150.
            m_deltaAuraRotation = Camera.main.transform.eulerAngles.y - transform.eulerAngles.y;
        }

        private void RotateUIOnTeleport()
        {
            // Only the yaw is kept; the aura's pitch and roll are set to 0.
            transform.rotation = Quaternion.Euler(new Vector3(0, Camera.main.transform.eulerAngles.y - m_deltaAuraRotation, 0));
        }

        public void OnTeleportedEnded()
        {
            RotateUIOnTeleport();
        }

        #endregion;

        #region Colocation observing methods
        
        private void OnBeforeColocationActiveChanged(bool wasActive)
        {
            m_deltaAuraRotation = Camera.main.transform.eulerAngles.y - transform.eulerAngles.y;
        }

        private async void OnAfterColocationActiveChanged(bool isActive)
        {
            // The rotation uses the camera yaw read 100 ms after the event, not the yaw at the
            // moment the event is raised.
            await Task.Delay(100);
            RotateUIOnTeleport();
        }

        #endregion;
    }
}
