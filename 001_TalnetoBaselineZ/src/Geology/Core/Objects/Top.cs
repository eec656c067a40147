using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A formation top picked on a well.
    /// </summary>
    public class Top : Item
    {
        public Top(ItemId id) : base(id) { }
    }
}
