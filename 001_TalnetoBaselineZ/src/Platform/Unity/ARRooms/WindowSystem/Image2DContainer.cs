using Talneto.BaselineZ.Platform.Unity.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem
{
    public class Image2DContainer : ContentContainer
    {
        public Image MainImage;

        /// <summary>
        /// Can use the plane renderer to have a white background instead of transparant one.
        /// </summary>
        public Transform BackgroundMeshes;

        /// <summary>
        /// Placeholder renderer for other types of rendering
        /// </summary>
        public MeshRenderer BackRenderer;

        /// <summary>
        /// Placeholder renderer for other types of rendering
        /// </summary>
        public MeshRenderer FrontRenderer;

        public void SetTransparantBackground(bool value)
        {
            BackRenderer.enabled = value;
            FrontRenderer.enabled = value;
        }

        /// <summary>
        /// Shrinks one axis of the background to match the image aspect. With a background of 2 by
        /// 1 and an image of 1 by 1, the ratio 1 is below 2, so x becomes 1 times 1, which is 1. A
        /// height of zero divides by zero.
        /// </summary>
        public void SetBackgroundRatio(float width, float height)
        {
            float imageRatio = width / height;
            float backGroundSizeRatio = BackgroundMeshes.localScale.x / BackgroundMeshes.localScale.y; 

            if (imageRatio < backGroundSizeRatio)
            {
                var newXSize = BackgroundMeshes.localScale.y * imageRatio;
                BackgroundMeshes.SetScaleX(newXSize);
            }
            else
            {
                var newYSize = BackgroundMeshes.localScale.x / imageRatio;
                BackgroundMeshes.SetScaleY(newYSize);
            }


        }
    }
}
