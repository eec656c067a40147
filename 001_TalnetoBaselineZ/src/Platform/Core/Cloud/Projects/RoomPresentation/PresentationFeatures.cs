using System;

namespace Talneto.BaselineZ.Platform.Core.Cloud.Projects.RoomPresentation
{
    /// <summary>
    /// What a room's presentation lets its audience do.
    /// </summary>
    [Flags]
    public enum PresentationFeatures
    {
        None = 0,
        Published = 1,

        /// <summary>
        /// The audience may use the controls when the presentation ends.
        /// </summary>
        AllowAnchorGesture = 2
    }
}
