using System;

namespace Talneto.BaselineZ.Platform.Unity.Commands.CommandDtos
{
    /// <summary>
    /// Shows or hides every item of the kind an admin view model groups, for every participant.
    /// </summary>
    [Serializable]
    public class AdminVisibleCommandDto
    {
        public Guid Guid { get; set; }

        public bool Visible { get; set; }
    }
}
