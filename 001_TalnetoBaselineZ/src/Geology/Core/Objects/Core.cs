using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A rock sample taken from a well between two depths.
    /// </summary>
    public class Core : Item
    {
        public Core(ItemId id) : base(id) { }
    }
}
