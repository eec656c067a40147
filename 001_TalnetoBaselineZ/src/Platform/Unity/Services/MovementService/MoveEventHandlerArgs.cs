/*
 * Immutable event data holding the world-space point of a move start, step or end.
 */
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Services.MovementService
{
    public class MoveEventHandlerArgs
    {
        public Vector3 Point { get; }

        public MoveEventHandlerArgs(Vector3 point)
        {
            this.Point = point;
        }
    }
}
