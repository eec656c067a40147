using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Unity.Factories
{
    /// <summary>
    /// A well core shown as a 3D model.
    /// </summary>
    public class WellCoreItem : Item
    {
        public WellCoreItem(ItemId id) : base(id) { }
    }
}
