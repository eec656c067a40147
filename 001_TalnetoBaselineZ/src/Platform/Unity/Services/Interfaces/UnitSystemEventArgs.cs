using System;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Unit system event args.
    /// </summary>
    public class UnitSystemEventArgs : EventArgs
    {
        /// <summary>
        /// Name of the unit system the event refers to; null unless set.
        /// </summary>
        public string UnitSystemName { get; set; }
    }
}
