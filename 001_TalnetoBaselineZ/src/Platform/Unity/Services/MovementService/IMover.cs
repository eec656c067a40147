using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Services.MovementService
{
    /// <summary>
    /// 3D Interface for manipulation of a variable.
    /// </summary>
    public interface IMover
    {
        /// <summary>
        /// Invoked when the mover is about to start
        /// </summary>
        void MoveStart(Vector3 worldPosition);

        /// <summary>
        /// Updates the position and, if necessary,
        /// the value of the 3D interface, providing means for dynamic change of the slider
        /// during movement.
        /// </summary>
        void Move(Vector2 mousePosition);

        /// <summary>
        /// Updates the position and, if necessary,
        /// the value of the 3D interface, providing means for dynamic change of the slider
        /// during movement.
        /// </summary>
        void Move(Vector3 worldPosition);

        /// <summary>
        /// Updates the position and, if necessary,
        /// the value of the 3D interface, providing means for dynamic change of the slider
        /// during movement END.
        /// </summary>
        void MoveEnd(Vector2 position);

        /// <summary>
        /// Updates the position and, if necessary,
        /// the value of the 3D interface, providing means for dynamic change of the slider
        /// during movement END.
        /// </summary>
        void MoveEnd(Vector3 worldPosition);

        /// <summary>
        /// The object the mover sits on, so callers holding only the interface can reach it.
        /// </summary>
        GameObject GameObject { get; }

    }
}
