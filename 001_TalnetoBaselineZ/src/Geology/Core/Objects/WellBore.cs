using System.Collections.Generic;
using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A drilled well path.
    /// </summary>
    public class WellBore : Item
    {
        public WellBore(ItemId id) : base(id) { }

        public List<Station> Stations { get; set; } = new List<Station>();
    }
}
