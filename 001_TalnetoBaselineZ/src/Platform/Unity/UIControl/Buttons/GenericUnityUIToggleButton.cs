using System;
using UnityEngine;
using UnityEngine.UI;

namespace Talneto.BaselineZ.Platform.Unity.UIControl.Buttons
{
    /// <summary>
    /// A Unity UI toggle that reports the user's changes; SetState changes it without a report.
    /// </summary>
    public class GenericUnityUIToggleButton : MonoBehaviour
    {
        [SerializeField] private Toggle m_toggle;

        public event Action<bool> OnToggled;

        private void Awake()
        {
            m_toggle.onValueChanged.AddListener(isOn => OnToggled?.Invoke(isOn));
        }

        public void SetState(bool isOn)
        {
            m_toggle.SetIsOnWithoutNotify(isOn);
        }
    }
}
