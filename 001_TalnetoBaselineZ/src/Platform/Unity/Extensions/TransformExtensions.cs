using DG.Tweening;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Extensions
{
    /// <summary>
    /// Helpers for transforms.
    /// </summary>
    public static class TransformExtensions
    {
        /// <summary>
        /// The world position seen from above: (x, z).
        /// </summary>
        public static Vector2 HorizontalPosition(this Transform transform)
        {
            var position = transform.position;
            return new Vector2(position.x, position.z);
        }

        /// <summary>
        /// Destroys every child of the transform (at the end of the frame, as Destroy does).
        /// </summary>
        public static void DestroyChildren(this Transform transform)
        {
            foreach (Transform child in transform)
            {
                Object.Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// Animates the local position, rotation and scale together, or sets them at once when
        /// instant, after moving the transform under newParent when one is given.
        /// </summary>
        public static void MoveLocalTransform(this Transform transform, Vector3 localPosition, Quaternion localRotation, Vector3 localScale,
            Transform newParent, bool instant, float duration, Ease ease)
        {
            if (newParent != null)
            {
                transform.SetParent(newParent, false);
            }

            if (instant)
            {
                transform.SetLocalPositionAndRotation(localPosition, localRotation);
                transform.localScale = localScale;
                return;
            }

            var sequence = DOTween.Sequence();
            sequence.Append(transform.DOLocalMove(localPosition, duration).SetEase(ease));
            sequence.Join(transform.DOLocalRotate(localRotation.eulerAngles, duration).SetEase(ease));
            sequence.Join(transform.DOScale(localScale, duration).SetEase(ease));
        }

        public static void SetScaleX(this Transform transform, float x)
        {
            transform.localScale = new Vector3(x, transform.localScale.y, transform.localScale.z);
        }

        public static void SetScaleY(this Transform transform, float y)
        {
            transform.localScale = new Vector3(transform.localScale.x, y, transform.localScale.z);
        }
    }
}
