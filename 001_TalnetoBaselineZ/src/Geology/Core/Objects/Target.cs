using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A target point for a well, and the design of the well planned to it.
    /// </summary>
    public class Target : Item
    {
        public Target(ItemId id) : base(id) { }

        public WellDesign WellDesign { get; set; } = new WellDesign();
    }
}
