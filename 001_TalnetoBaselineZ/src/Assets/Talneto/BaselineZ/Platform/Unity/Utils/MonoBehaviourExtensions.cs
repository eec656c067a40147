using System;
using System.Collections;
using UnityEngine;

namespace Assets.Talneto.BaselineZ.Platform.Unity.Utils
{
    /// <summary>
    /// Helpers for MonoBehaviours.
    /// </summary>
    public static class MonoBehaviourExtensions
    {
        /// <summary>
        /// Runs the action after the given seconds, as a coroutine of the behaviour, so it does not
        /// run once the behaviour's object is gone or inactive.
        /// </summary>
        public static Coroutine InvokeAfterTime(this MonoBehaviour behaviour, float seconds, Action action)
        {
            return behaviour.StartCoroutine(InvokeAfter(seconds, action));
        }

        private static IEnumerator InvokeAfter(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }
    }
}
