/*
 * Each public method returns a DOTween tweener that animates the scroll rect's normalized position
 * on one axis through the shared Scroll helper, so callers can chain, ease or kill it. Unity puts
 * vertical 1 at the top and horizontal 0 at the left, so the end methods pass fixed targets, while
 * GoToSelection works its target out from where the child sits in the content.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Talneto.BaselineZ.Platform.HEAD.Systems.Presentation.Scripts
{
    /// <summary>
    /// Scrolls a scroll view to an end or to a child of its content, animated.
    /// </summary>
    public static class ScrollRectExtensions
    {
        public static Tweener GoToTop(this ScrollRect scrollRect, float duration, Ease ease)
            => Scroll(scrollRect, false, 1f, duration, ease);

        public static Tweener GoToBottom(this ScrollRect scrollRect, float duration, Ease ease)
            => Scroll(scrollRect, false, 0f, duration, ease);

        public static Tweener GoToLeft(this ScrollRect scrollRect, float duration, Ease ease)
            => Scroll(scrollRect, true, 0f, duration, ease);

        public static Tweener GoToRight(this ScrollRect scrollRect, float duration, Ease ease)
            => Scroll(scrollRect, true, 1f, duration, ease);

        /// <summary>
        /// Brings the child to the start of the view, the padding before it; a view whose content
        /// fits stays where it is.
        /// </summary>
        public static Tweener GoToSelection(this ScrollRect scrollRect, RectTransform selection, float padding, float duration, Ease ease)
        {
            // Without an assigned viewport, the scroll rect's own rect is taken as the visible
            // area.
            var view = scrollRect.viewport != null ? scrollRect.viewport : (RectTransform)scrollRect.transform;
            var content = scrollRect.content;
            bool horizontal = scrollRect.horizontal;
            // Range is how far the content can travel on the axis; horizontal wins when both are
            // on. Content 1000 tall in a 400 view gives 600.
            float range = horizontal ? content.rect.width - view.rect.width : content.rect.height - view.rect.height;
            if (range <= 0f)
            {
                // Callers get null rather than a tweener here, so they must check before chaining.
                return null;
            }

            float offset = horizontal ? selection.localPosition.x - content.rect.xMin : content.rect.yMax - selection.localPosition.y;
            // With offset 170, padding 50 and range 600 this gives 0.2; the clamp keeps children
            // near either end inside 0 to 1.
            float position = Mathf.Clamp01((offset - padding) / range);
            // Vertical positions count from the bottom, so 0.2 from the top becomes 0.8.
            return Scroll(scrollRect, horizontal, horizontal ? position : 1f - position, duration, ease);
        }

        private static Tweener Scroll(ScrollRect scrollRect, bool horizontal, float position, float duration, Ease ease)
        {
            // The getter reads the current position when the tween starts, so it always runs from
            // wherever the view is now.
            return horizontal
                ? DOTween.To(() => scrollRect.horizontalNormalizedPosition, value => scrollRect.horizontalNormalizedPosition = value, position, duration).SetEase(ease)
                : DOTween.To(() => scrollRect.verticalNormalizedPosition, value => scrollRect.verticalNormalizedPosition = value, position, duration).SetEase(ease);
        }
    }
}
