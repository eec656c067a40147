using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service
{
    /// <summary>
    /// The images of the presentation's steps.
    /// </summary>
    public interface IPresentationImageService
    {
        /// <summary>
        /// The step's image, or null when it has none.
        /// </summary>
        Texture2D GetStepImage(PresentationRoomState roomState);
    }
}
