using System;

namespace Talneto.BaselineZPlatform.Systems.MenuPanels.Teleportation
{
    /// <summary>
    /// Tells when the user's teleport starts and ends.
    /// </summary>
    public interface ITeleportationService
    {
        event Action TeleportationStarted;

        event Action TeleportationEnded;

        void StartTeleportation();

        void EndTeleportation();
    }
}
