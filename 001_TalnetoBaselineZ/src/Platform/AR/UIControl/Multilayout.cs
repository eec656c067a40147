using System;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.AR.UIControl
{
    /// <summary>
    /// A widget that a screen holds twice, once in its portrait layout and once in its landscape
    /// layout; either copy may be missing.
    /// </summary>
    [Serializable]
    public class Multilayout<T> where T : Component
    {
        public T Portrait;
        public T Landscape;

        /// <summary>
        /// The copy of the layout that fits the screen, or the other one when that copy is missing.
        /// </summary>
        public T GetActive()
        {
            var preferred = MultilayoutController.IsPortrait ? Portrait : Landscape;
            return preferred != null ? preferred : (MultilayoutController.IsPortrait ? Landscape : Portrait);
        }

        /// <summary>
        /// Applies the action to both copies, or only to the active one.
        /// </summary>
        public void SetOnBoth(Action<T> action, bool activeOnly)
        {
            if (activeOnly)
            {
                var active = GetActive();
                if (active != null)
                {
                    action(active);
                }

                return;
            }

            if (Portrait != null)
            {
                action(Portrait);
            }

            if (Landscape != null)
            {
                action(Landscape);
            }
        }

        public void SetActive(bool active)
        {
            SetOnBoth(widget => widget.gameObject.SetActive(active), false);
        }
    }
}
