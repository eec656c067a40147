using System;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Utils
{
    /// <summary>
    /// Tells others when its game object is destroyed.
    /// </summary>
    public class MonoBehaviourMessages : MonoBehaviour
    {
        public event Action _OnDestroy;

        private void OnDestroy()
        {
            _OnDestroy?.Invoke();
        }
    }
}
