using System;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Utils
{
    /// <summary>
    /// Tells others when its game object is enabled, disabled or destroyed.
    /// </summary>
    public class MonoBehaviourMessages : MonoBehaviour
    {
        public event Action _OnEnable;
        public event Action _OnDisable;
        public event Action _OnDestroy;

        private void OnEnable()
        {
            _OnEnable?.Invoke();
        }

        private void OnDisable()
        {
            _OnDisable?.Invoke();
        }

        private void OnDestroy()
        {
            _OnDestroy?.Invoke();
        }
    }
}
