using System;
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Selection
{
    /// <summary>
    /// Locks its object in place: while locked, the hands and the mouse cannot move, turn or scale it.
    /// </summary>
    public class LockSelectableHandler : MonoBehaviour
    {
        public event Action<bool> OnLockChanged;

        public bool IsLocked { get; private set; }

        /// <summary>
        /// The user's lock or unlock, which applies at once.
        /// </summary>
        public void RequestLock(bool isLocked)
        {
            SetIsLocked(isLocked);
        }

        public void SetIsLocked(bool isLocked)
        {
            IsLocked = isLocked;
            foreach (var manipulator in GetComponents<IObjectManipulator>())
            {
                manipulator.ToggleInteraction(!isLocked);
            }

            OnLockChanged?.Invoke(isLocked);
        }
    }
}
