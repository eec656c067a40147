using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// The formation tops picked along wells.
    /// </summary>
    public class TopSet : Item
    {
        public TopSet(ItemId id) : base(id) { }
    }
}
