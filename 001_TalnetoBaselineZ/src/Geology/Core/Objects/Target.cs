using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A target point for a well.
    /// </summary>
    public class Target : Item
    {
        public Target(ItemId id) : base(id) { }
    }
}
