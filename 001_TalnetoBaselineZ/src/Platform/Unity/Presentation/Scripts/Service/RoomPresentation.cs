using System;

namespace Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service
{
    /// <summary>
    /// A presentation of a room, with the features it has.
    /// </summary>
    [Serializable]
    public class RoomPresentation
    {
        [Flags]
        public enum PresentationFeatures
        {
            None = 0,
            Published = 1
        }

        public PresentationFeatures Features { get; set; }
    }
}
