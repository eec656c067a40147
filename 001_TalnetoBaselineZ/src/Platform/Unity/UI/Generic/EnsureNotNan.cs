/*
 * Keeps a RectTransform free of NaN values. Every frame, any NaN component of its anchored
 * position or size delta is replaced by the matching fallback stored on this component. The
 * fallbacks are set in the inspector or copied from the rect with the "Copy values" button.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.UI.Generic
{
    public class EnsureNotNan : MonoBehaviour
    {
        public Vector2 sizeDelta = Vector2.zero;
        public Vector2 anchorPos = Vector2.zero;

        private RectTransform rect;

        [Button("Copy values")]
        void CopyActive()
        {
            rect = GetComponent<RectTransform>();

            sizeDelta = rect.sizeDelta;
            anchorPos = rect.anchoredPosition;
        }

        private void Awake()
        {
            rect = GetComponent<RectTransform>();
        }

        public void Update()
        {
            if (rect == null)
            {
                return;
            }

            CheckNanValues();
        }

        private void CheckNanValues()
        {
            var anchoredPos = rect.anchoredPosition;
            var sizeDelta = rect.sizeDelta;

            if (float.IsNaN(anchoredPos.x))
            {
                // Example: an anchored position of (NaN, 12) with an anchorPos fallback of (5, 0)
                // becomes (5, 12); valid components stay as they are.
                anchoredPos.x = anchorPos.x;
            }

            if (float.IsNaN(anchoredPos.y))
            {
                anchoredPos.y = anchorPos.y;
            }

            if (float.IsNaN(sizeDelta.x))
            {
                // this.sizeDelta is the fallback field, because the local sizeDelta declared above
                // shadows it.
                sizeDelta.x = this.sizeDelta.x;
            }

            if (float.IsNaN(sizeDelta.y))
            {
                sizeDelta.y = this.sizeDelta.y;
            }

            rect.sizeDelta = sizeDelta;
            rect.anchoredPosition = anchoredPos;
        }
    }
}
