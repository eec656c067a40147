using System;
using System.Collections.Generic;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts;

namespace Talneto.BaselineZ.Platform.Core.Cloud.Projects.RoomPresentation
{
    /// <summary>
    /// A presentation of a room: its steps, in order, and the features it has.
    /// </summary>
    [Serializable]
    public class RoomPresentation
    {
        public PresentationFeatures Features { get; set; }

        public List<PresentationRoomState> RoomStates { get; set; } = new List<PresentationRoomState>();
    }
}
