/*
 * Each frame this picks which of two hand models, two controller models and a head ray are shown.
 * It uses a public toggle and whether the XR hand subsystem reports either hand as tracked. With
 * the toggle on, the hand models replace the controllers while any hand is tracked. With the
 * toggle off, only the head ray is shown.
 */
using Talneto.BaselineZHead.Systems.HandTracking;
using Talneto.BaselineZPlatform.Systems.InputSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.XR;
using UnityEngine.XR.Hands;
using Zenject;
using InputDevice = Talneto.BaselineZPlatform.Systems.InputSystem.InputDevice;

namespace Talneto.BaselineZHead.Systems.ControllerInput
{
    public class ControllerHandManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_leftHand, m_rightHand, m_leftController, m_rightController;

        [SerializeField]
        private GameObject m_headRay;

        public bool ShowControllersOrHands { get; set; } = true;

        private void Update()
        {
            bool handsAreTracked = false;

            // If no hand subsystem has been found yet, hands count as untracked, so the
            // controllers are shown.
            if (HandTrackingSubsystemProvider.HandSubsystem != null)
            {
                handsAreTracked = HandTrackingSubsystemProvider.HandSubsystem.leftHand.isTracked ||
                                  HandTrackingSubsystemProvider.HandSubsystem.rightHand.isTracked;
            }
            

            m_leftHand.SetActive(handsAreTracked && ShowControllersOrHands);
            m_rightHand.SetActive(handsAreTracked && ShowControllersOrHands);
            m_leftController.SetActive(!handsAreTracked && ShowControllersOrHands);
            m_rightController.SetActive(!handsAreTracked && ShowControllersOrHands);
            // The head ray is the inverse of the toggle, so it never shows alongside hands or
            // controllers.
            m_headRay.SetActive(!ShowControllersOrHands);
        }
    }
}
