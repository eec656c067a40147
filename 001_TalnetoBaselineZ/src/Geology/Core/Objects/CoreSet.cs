using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// The cores taken from a well.
    /// </summary>
    public class CoreSet : Item
    {
        public CoreSet(ItemId id) : base(id) { }
    }
}
