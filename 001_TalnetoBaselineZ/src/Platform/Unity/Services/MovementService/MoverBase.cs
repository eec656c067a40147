/*
 * Turns IMover calls into StartMove, Moving and EndMove events that carry a world point. The
 * screen-position overloads raycast from the main camera first and then forward to the
 * world-position overloads, so each call raises exactly one event. Subclasses can change this
 * behavior by overriding the On methods or GetIntersection.
 */
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Services.MovementService
{
    /// <summary>
    /// 3D Interface for manipulation of a variable.
    /// </summary>
    public class MoverBase : MonoBehaviour, IMover
    {
        #region Public Methods

        public void MoveStart(Vector3 worldPosition)
        {
            OnMoveStart(worldPosition);
        }

        /// <summary>
        /// An override that skips the base call raises no StartMove event.
        /// </summary>
        protected virtual void OnMoveStart(Vector3 worldPosition)
        {
            StartMove?.Invoke(this, new MoveEventHandlerArgs(worldPosition));
        }

        public void Move(Vector2 mousePosition)
        {
            Move(GetIntersection(mousePosition));
        }

        public void Move(Vector3 worldPosition)
        {
            OnMoving(worldPosition);
        }

        protected virtual void OnMoving(Vector3 worldPosition)
        {
            Moving?.Invoke(this, new MoveEventHandlerArgs(worldPosition));
        }

        public void MoveEnd(Vector2 position)
        {
            MoveEnd(GetIntersection(position));
        }

        public void MoveEnd(Vector3 worldPosition)
        {
            OnMoveEnd(worldPosition);
        }

        protected virtual void OnMoveEnd(Vector3 worldPosition)
        {
            EndMove?.Invoke(this, new MoveEventHandlerArgs(worldPosition));
        }

        /// <summary>
        /// Returns the raycast hit point under the screen position, or Vector3.negativeInfinity
        /// when the ray hits nothing; the Move and MoveEnd overloads pass that value on to their
        /// events unchanged.
        /// </summary>
        public virtual Vector3 GetIntersection(Vector2 position)
        {
            var screenPointToRay = Camera.main.ScreenPointToRay(position);
            if (Physics.Raycast(screenPointToRay, out RaycastHit hit))
            {
                return hit.point;
            }
            return Vector3.negativeInfinity;
        }

        #endregion

        #region Public Events

        public event MoveEventHandler StartMove;
        public event MoveEventHandler Moving;
        public event MoveEventHandler EndMove;

        #endregion

        public GameObject GameObject => gameObject;
    }
}
