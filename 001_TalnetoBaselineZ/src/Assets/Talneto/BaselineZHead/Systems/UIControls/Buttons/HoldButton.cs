/*
 * Tracks the press start in m_heldSince, where -1 means no press in progress. Update fires
 * OnHoldComplete once the hold reaches HoldDuration. Releasing the pointer or leaving the button
 * first cancels the hold.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Talneto.BaselineZHead.Systems.UIControls.Buttons
{
    /// <summary>
    /// A button that acts only when it is held down for HoldDuration seconds.
    /// </summary>
    public class HoldButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        public float HoldDuration = 1.5f;

        /// <summary>
        /// Time.time is never negative, so -1 can't be mistaken for a real press time.
        /// </summary>
        private float m_heldSince = -1f;

        public event Action OnHoldComplete;

        public void OnPointerDown(PointerEventData eventData)
        {
            m_heldSince = Time.time;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            m_heldSince = -1f;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            m_heldSince = -1f;
        }

        private void Update()
        {
            if (m_heldSince >= 0f && Time.time - m_heldSince >= HoldDuration)
            {
                // The hold is reset before invoking, so one press fires only once. For example, a
                // press at 10.0 with 1.5 fires on the first frame at or after 11.5.
                m_heldSince = -1f;
                OnHoldComplete?.Invoke();
            }
        }
    }
}
