using System;

namespace Talneto.BaselineZ.Platform.Unity.Commands.CommandDtos
{
    /// <summary>
    /// Shows or hides the kind of the admin view model with the Guid.
    /// </summary>
    public class AdminVisibleCommandDto
    {
        public Guid Guid { get; set; }

        public bool Visible { get; set; }
    }
}
