/*
 * Relays teleport start and end to subscribers by raising the matching event; it keeps no state,
 * so the calls need not be paired.
 */
using System;

namespace Talneto.BaselineZPlatform.Systems.MenuPanels.Teleportation
{
    public class TeleportationService : ITeleportationService
    {
        public event Action TeleportationStarted;
        public event Action TeleportationEnded;

        public void StartTeleportation()
        {
            TeleportationStarted?.Invoke();
        }

        public void EndTeleportation()
        {
            TeleportationEnded?.Invoke();
        }
    }
}
