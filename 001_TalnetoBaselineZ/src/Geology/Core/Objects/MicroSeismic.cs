/*
 * An item type for micro-seismic events that adds nothing to the base Item.
 */
using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// Micro-seismic events.
    /// </summary>
    public class MicroSeismic : Item
    {
        public MicroSeismic(ItemId id) : base(id) { }
    }
}
