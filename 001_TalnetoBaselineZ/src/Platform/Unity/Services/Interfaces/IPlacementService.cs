using System;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Places the shared 3D space in the room.
    /// </summary>
    public interface IPlacementService
    {
        event Action OnRoomPlaced;

        event Action OnRepositionRoom;

        Vector3 Position { get; set; }

        /// <summary>
        /// Puts the open project's model back where it started.
        /// </summary>
        void ResetProjectCollection();
    }
}
